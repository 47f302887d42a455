/*
 * Routes for the authentication, asset and mobile device endpoints, built from controller-name
 * constants. DeleteAuthentication is a plain RouteDefinition taking a verb, a uri and args, while
 * the others are WebApiRouteDefinition taking a controller and a method. The controller names are
 * constants, so fields declared earlier can still use them.
 */
namespace TechnicianTool.Mobile.Api.Common.Routes
{
    public static class PriratorServicesApiRoutes
    {
        public static readonly WebApiRouteDefinition PostAuthentication = new WebApiRouteDefinition("POST", AuthenticationController, "token");
        public static readonly RouteDefinition DeleteAuthentication = new RouteDefinition("DELETE", AuthenticationController, "/token");
        public static readonly WebApiRouteDefinition PostAuthenticationTechTool = new WebApiRouteDefinition("POST", AuthenticationController, "techtool/token");

        public static readonly WebApiRouteDefinition GetAssetDiagnosticInfo = new WebApiRouteDefinition("GET", AssetsController, "/organisations/{orgId}/assets/{assetId}/diagnostics");

        public static readonly WebApiRouteDefinition GetAssetConfigGroupLines = new WebApiRouteDefinition("GET", MobileDeviceController, "/organisations/{orgId}/assets/{assetId}/lines");

        private const string AuthenticationController = "authentication";
        public const string AssetsController = "assets";
        public const string MobileDeviceController = "mobiledevice";
    }
}
