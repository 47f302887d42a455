/*
 * Organisation entry holding a long Id, a ParentId, a name and a selection flag.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class OrganisationModel
    {
        public long Id { get; set; }

        public long ParentId { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}
