/*
 * Permission with a long Id and a display Name.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class PermissionModel
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
