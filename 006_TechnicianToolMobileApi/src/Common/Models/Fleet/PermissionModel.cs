/*
 * A permission's numeric id and its name.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class PermissionModel
	{
		public long Id { get; set; }

		public string Name { get; set; }
	}
}
