/*
 * A site with string ids, a name, a selection flag and breadcrumb text.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class SiteModel
	{
		public string Id { get; set; }
		public string OrgId { get; set; }
		public string Name { get; set; }
		public bool Selected { get; set; }
		public string BreadCrumb { get; set; }
	}
}
