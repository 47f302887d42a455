/*
 * Lists the Fleet controller's routes as shared static definitions. Each is built once from a
 * verb, the controller name, a method segment and, for some, an args template whose {names} become
 * ParamKeys. TechnicianToolMobileRepo picks these by field and fills the placeholders from its
 * parameter dictionaries.
 */
namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public static class FleetRoutes
    {
        public const string Controller = "Fleet";

        /// <summary>
        /// Authenticate and AuthenticateByHash take their credentials in the POST body, so they
        /// carry no args template.
        /// </summary>
        public static readonly RouteDefinition PostAuthenticate =               new WebApiRouteDefinition("POST", Controller, "Authenticate");
        public static readonly RouteDefinition PostAuthenticateByHash =         new WebApiRouteDefinition("POST", Controller, "AuthenticateByHash");
        /// <summary>
        /// The three placeholders give the ParamKeys assetId, imageWith and imageHeight, which
        /// match the keys that GetAssetSummary sends.
        /// </summary>
        public static readonly RouteDefinition GetAssetSummary =                new WebApiRouteDefinition("GET", Controller, "GetAssetSummary", "assetId/{assetId}/imageWith/{imageWith}/imageHeight/{imageHeight}");
        public static readonly RouteDefinition PostUploadImage =                new WebApiRouteDefinition("POST", Controller, "UploadAssetImage");
        public static readonly RouteDefinition PostUpdateDetails =              new WebApiRouteDefinition("POST", Controller, "UpdateAssetDetails");
        public static readonly RouteDefinition GetDriverDetails =               new WebApiRouteDefinition("GET", Controller, "GetDriverDetails", "orgId/{orgId}/driverId/{driverId}");
        public static readonly RouteDefinition GetAssetPositionSummary =        new WebApiRouteDefinition("GET", Controller, "GetAssetPositionSummary", "orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetLastTripForAsset =            new WebApiRouteDefinition("GET", Controller, "GetLastTripForAsset", "orgId/{orgId}/assetId/{assetId}");
        /// <summary>
        /// Despite the Get prefix this route is POST, since the settings model travels in the body;
        /// nameof sets the method segment to the field name.
        /// </summary>
        public static readonly RouteDefinition GetAssetDiagnosticInfo =         new WebApiRouteDefinition("POST", Controller, nameof(GetAssetDiagnosticInfo));
        public static readonly RouteDefinition GetUserPermissions =             new WebApiRouteDefinition("GET", Controller, "GetUserPermissions", "userType/{userType}/siteId/{siteId}");
        public static readonly RouteDefinition DeleteLogout =                   new WebApiRouteDefinition("DELETE", Controller, "Logout");
        public static readonly RouteDefinition GetOrganisationsAndSites =       new WebApiRouteDefinition("GET", Controller, "GetOrganisationsAndSites");
        /// <summary>
        /// Also POST, because the search model goes in the body.
        /// </summary>
        public static readonly RouteDefinition GetAssetSearch =                 new WebApiRouteDefinition("POST", Controller, "GetAssetSearch");
        /// <summary>
        /// Combines a body with groupId and assetId placeholders in the template.
        /// </summary>
        public static readonly RouteDefinition PostUpdateMobileUnitConfiguration = new WebApiRouteDefinition("POST", Controller, "UpdateMobileUnitConfiguration", "groupId/{groupId}/assetId/{assetId}");
        /// <summary>
        /// POST like its update partner: the shared settings model is the body, while groupId and
        /// assetId fill the template.
        /// </summary>
        public static readonly RouteDefinition GetMobileUnitConfiguration =     new WebApiRouteDefinition("POST", Controller, nameof(GetMobileUnitConfiguration), "groupId/{groupId}/assetId/{assetId}");
    }
}
