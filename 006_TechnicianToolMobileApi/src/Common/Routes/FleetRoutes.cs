/*
 * Route table for the Fleet controller, covering sign-in and sign-out, organisation and site
 * lookup, asset summaries, trips, events, diagnostics and mobile unit configuration. Each endpoint
 * is a RouteDefinition field whose ParamKeys list its {placeholder} names in template order,
 * paired with a string constant holding the same template text. Routes with no placeholder, such
 * as Authenticate or GetAssetSearch, have an empty ParamKeys. Fields and constants are not linked
 * and are listed in different orders, so a template changed in one spot has to be found and
 * changed in the other by hand.
 */
namespace TechnicianTool.Mobile.Api.Common.Routes
{
    public static class FleetRoutes
    {
        /// <summary>
        /// Keyed by groupId rather than orgId, like the configuration and event-range routes
        /// further down.
        /// </summary>
        public static readonly RouteDefinition GetPreDiagnosticsInfoRoute = new WebApiRouteDefinition("GET", "Fleet", "GetPreDiagnosticsInfo/groupId/{groupId}/assetId/{assetId}");
        /// <summary>
        /// Both authentication routes are POST with no path placeholder, so ParamKeys is empty for
        /// them.
        /// </summary>
        public static readonly RouteDefinition PostAuthenticateRoute = new WebApiRouteDefinition("POST", "Fleet", "Authenticate");
        public static readonly RouteDefinition PostAuthenticateByHashRoute = new WebApiRouteDefinition("POST", "Fleet", "AuthenticateByHash");
        /// <summary>
        /// Three placeholders in this order: assetId, imageWith and imageHeight. ParamKeys holds
        /// them with exactly this spelling.
        /// </summary>
        public static readonly RouteDefinition GetAssetSummaryRoute = new WebApiRouteDefinition("GET", "Fleet", "GetAssetSummary/assetId/{assetId}/imageWith/{imageWith}/imageHeight/{imageHeight}");
        public static readonly RouteDefinition PostUploadImageRoute = new WebApiRouteDefinition("POST", "Fleet", "UploadAssetImage");
        public static readonly RouteDefinition PostUpdateDetailsRoute = new WebApiRouteDefinition("POST", "Fleet", "UpdateAssetDetails");
        public static readonly RouteDefinition GetDriverDetailsRoute = new WebApiRouteDefinition("GET", "Fleet", "GetDriverDetails/orgId/{orgId}/driverId/{driverId}");
        public static readonly RouteDefinition GetAssetPositionSummaryRoute = new WebApiRouteDefinition("GET", "Fleet", "GetAssetPositionSummary/orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetLastTripForAssetRoute = new WebApiRouteDefinition("GET", "Fleet", "GetLastTripForAsset/orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetLastActiveEventRoute = new WebApiRouteDefinition("GET", "Fleet", "GetLastActiveEvent/orgId/{orgId}/assetId/{assetId}");
        /// <summary>
        /// Same keys as GetLastTripForAsset plus quantity, so ParamKeys is orgId, assetId and
        /// quantity.
        /// </summary>
        public static readonly RouteDefinition GetLastTripsForAssetRoute = new WebApiRouteDefinition("GET", "Fleet", "GetLastTripsForAsset/orgId/{orgId}/assetId/{assetId}/quantity/{quantity}");
        /// <summary>
        /// Sent as POST with no placeholder, even though its name starts with Get.
        /// </summary>
        public static readonly RouteDefinition GetAssetDiagnosticInfoRoute = new WebApiRouteDefinition("POST", "Fleet", "GetAssetDiagnosticInfo");
        public static readonly RouteDefinition GetUserPermissionsRoute = new WebApiRouteDefinition("GET", "Fleet", "GetUserPermissions/userType/{userType}/siteId/{siteId}");
        public static readonly RouteDefinition IsAuthorisedRoute = new WebApiRouteDefinition("GET", "Fleet", "IsAuthorised/siteId/{siteId}/permissionId/{permissionId}");
        /// <summary>
        /// The only DELETE route in this table.
        /// </summary>
        public static readonly RouteDefinition DeleteLogoutRoute = new WebApiRouteDefinition("DELETE", "Fleet", "Logout");
        public static readonly RouteDefinition GetOrganisationsRoute = new WebApiRouteDefinition("GET", "Fleet", "GetOrganisations");
        public static readonly RouteDefinition GetOrganisationsAndSitesRoute = new WebApiRouteDefinition("GET", "Fleet", "GetOrganisationsAndSites");
        public static readonly RouteDefinition GetAuthorisedSubGroupsByParentGroupIdRoute = new WebApiRouteDefinition("GET", "Fleet", "GetAuthorisedSubGroupsByParentGroupId/groupId/{groupId}");
        public static readonly RouteDefinition GetAssetSearchRoute = new WebApiRouteDefinition("POST", "Fleet", "GetAssetSearch");
        public static readonly RouteDefinition PostUpdateMobileUnitConfigurationRoute = new WebApiRouteDefinition("POST", "Fleet", "UpdateMobileUnitConfiguration/groupId/{groupId}/assetId/{assetId}");
        /// <summary>
        /// A POST like the update route above it, with groupId and assetId in the path.
        /// </summary>
        public static readonly RouteDefinition GetMobileUnitConfigurationRoute = new WebApiRouteDefinition("POST", "Fleet", "GetMobileUnitConfiguration/groupId/{groupId}/assetId/{assetId}");
        /// <summary>
        /// from and to are plain path values that follow assetId.
        /// </summary>
        public static readonly RouteDefinition GetTripSummaryTextRoute = new WebApiRouteDefinition("GET", "Fleet", "GetTripSummaryText/assetId/{assetId}/from/{from}/to/{to}");
        /// <summary>
        /// The two range values sit back to back after events/range, so ParamKeys is groupId,
        /// assetId, from and to.
        /// </summary>
        public static readonly RouteDefinition GetEventsFromRange = new WebApiRouteDefinition("GET", "Fleet", "GetEventsFromRange/groupId/{groupId}/assetId/{assetId}/events/range/{from}/{to}");
        public static readonly RouteDefinition GetActiveEventsFromRange = new WebApiRouteDefinition("GET", "Fleet", "GetActiveEventsFromRange/groupId/{groupId}/assetId/{assetId}/events/range/{from}/{to}");
        /// <summary>
        /// The fields above spell this controller name as a literal rather than using the constant,
        /// so a rename must change both.
        /// </summary>
        public const string CONTROLLER_NAME = "Fleet";
        public const string AUTHENTICATE = "Authenticate";
        public const string AUTHENTICATE_BY_HASH = "AuthenticateByHash";
        public const string GET_ASSET_SUMMARY = "GetAssetSummary/assetId/{assetId}/imageWith/{imageWith}/imageHeight/{imageHeight}";
        public const string UPLOAD_ASSET_IMAGE = "UploadAssetImage";
        public const string UPDATE_ASSET_DETAILS = "UpdateAssetDetails";
        public const string GET_DRIVER_DETAILS = "GetDriverDetails/orgId/{orgId}/driverId/{driverId}";
        public const string GET_ASSET_POSITION_SUMMARY = "GetAssetPositionSummary/orgId/{orgId}/assetId/{assetId}";
        public const string GET_LAST_TRIP_FOR_ASSET = "GetLastTripForAsset/orgId/{orgId}/assetId/{assetId}";
        public const string GET_LAST_TRIPS_FOR_ASSET = "GetLastTripsForAsset/orgId/{orgId}/assetId/{assetId}/quantity/{quantity}";
        /// <summary>
        /// Constant form of the POST diagnostic route. GetAssetDiagnosticInfo in
        /// PriratorServicesApiRoutes is a separate GET route with placeholders.
        /// </summary>
        public const string GET_ASSET_DIAGNOSTIC_INFO = "GetAssetDiagnosticInfo";
        public const string GET_USER_PERMISSIONS = "GetUserPermissions/userType/{userType}/siteId/{siteId}";
        public const string IS_AUTHORISED = "IsAuthorised/siteId/{siteId}/permissionId/{permissionId}";
        public const string LOGOUT = "Logout";
        public const string GET_ORGANISATIONS = "GetOrganisations";
        public const string GET_ORGANISATIONS_AND_SITES = "GetOrganisationsAndSites";
        public const string GET_SUB_GROUPS_BY_PARENT = "GetAuthorisedSubGroupsByParentGroupId/groupId/{groupId}";
        public const string GET_ASSET_SEARCH = "GetAssetSearch";
        public const string UPDATE_MOBILE_UNIT_CONFIGURATION = "UpdateMobileUnitConfiguration/groupId/{groupId}/assetId/{assetId}";
        public const string GET_MOBILE_UNIT_CONFIGURATION = "GetMobileUnitConfiguration/groupId/{groupId}/assetId/{assetId}";
        public const string GET_TRIP_SUMMARY_TEXT = "GetTripSummaryText/assetId/{assetId}/from/{from}/to/{to}";
        public const string GET_EVENTS_FROM_RANGE = "GetEventsFromRange/groupId/{groupId}/assetId/{assetId}/events/range/{from}/{to}";
        public const string GET_ACTIVE_EVENTS_FROM_RANGE = "GetActiveEventsFromRange/groupId/{groupId}/assetId/{assetId}/events/range/{from}/{to}";
        /// <summary>
        /// Listed near the end here but declared among the trip routes above, so only the names
        /// pair the two up.
        /// </summary>
        public const string GET_LAST_ACTIVE_EVENT = "GetLastActiveEvent/orgId/{orgId}/assetId/{assetId}";
        public const string GET_PRE_DIAGNOSTICS_INFO = "GetPreDiagnosticsInfo/groupId/{groupId}/assetId/{assetId}";
    }
}
