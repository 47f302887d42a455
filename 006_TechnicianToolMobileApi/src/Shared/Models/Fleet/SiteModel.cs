/*
 * Site entry whose Id and OrgId are strings, unlike OrganisationModel's long ids, plus a name, a
 * selection flag and BreadCrumb text.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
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
