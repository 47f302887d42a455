/*
 * String constants naming the cache entries for the organisation list, the site list, and the
 * selected organisation and site.
 */
namespace TechnicianTool.Cache
{
    public static class CacheKey
    {
        public const string OrganisationList = "OrganisationList";
        public const string SelectedOrganisation = "SelectedOrganisation";
        public const string SiteList = "SiteList";
        public const string SelectedSite = "SelectedSite";
    }
}
