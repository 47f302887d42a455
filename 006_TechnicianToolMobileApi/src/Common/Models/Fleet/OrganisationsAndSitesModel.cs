/*
 * Holds the organisation and site lists together; neither list is initialised.
 */
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class OrganisationsAndSitesModel
	{

		public List<OrganisationModel> Organisations { get; set; }
		public List<SiteModel> Sites { get; set; }
	}
}
