/*
 * An organisation's id, parent id and name, with a selection flag.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class OrganisationModel
	{
		public long Id { get; set; }

		public long ParentId { get; set; }

		public string Name { get; set; }

		public bool Selected { get; set; }


	}
}
