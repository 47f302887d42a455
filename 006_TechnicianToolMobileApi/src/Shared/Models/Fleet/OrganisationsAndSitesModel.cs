/*
 * Bundles organisation and site lists in one result; both stay null until assigned.
 */
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class OrganisationsAndSitesModel
    {
        public List<OrganisationModel> Organisations { get; set; }

        public List<SiteModel> Sites { get; set; }
    }
}
