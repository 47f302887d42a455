/*
 * Names the Config controller's GET routes. Each template's {orgId} and {assetId} placeholders are
 * filled from the parameter dictionaries that TechnicianToolMobileRepo builds with the same keys.
 */
using TechnicianTool.Mobile.Api.Shared.Models.Config;

namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public static class ConfigRoutes
    {
        public const string Controller = "Config";

        public static readonly RouteDefinition GetInstallSummary = new WebApiRouteDefinition("GET", Controller, "GetInstallSummary", "orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetConfigurationGroupSummary = new WebApiRouteDefinition("GET", Controller, "GetConfigurationGroupSummary", "orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetPeripherialStatusInfo = new WebApiRouteDefinition("GET", Controller, "GetPeripherialStatusInfo", "orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetAddionalDeviceDetails = new WebApiRouteDefinition("GET", Controller,"GetAddionalDeviceDetails", "assetId/{assetId}");
        /// <summary>
        /// nameof gives the method segment "IsEngineHoursEnabled". Its args begin with a slash, and
        /// only assetId becomes a parameter key.
        /// </summary>
        public static readonly RouteDefinition IsEngineHoursEnabled = new WebApiRouteDefinition("GET", Controller, nameof(IsEngineHoursEnabled), "/assetId/{assetId}");
    }
}
