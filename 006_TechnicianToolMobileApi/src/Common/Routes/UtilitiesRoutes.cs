/*
 * Route constants for the Utilities controller, each wrapped in a GET WebApiRouteDefinition that
 * is built once as a static readonly field.
 */
using WebMethodRequestType = TechnicianTool.Mobile.Api.Common.Constants.HttpVerbs;

namespace TechnicianTool.Mobile.Api.Common.Routes
{
    public static class UtilitiesRoutes
    {
        public const string CONTROLLER_NAME = "Utilities";
        /// <summary>
        /// The {expiryDate} segment is a placeholder that must be given a value when a concrete URI
        /// is built.
        /// </summary>
        public const string IS_APP_VERSION_ACTIVE = "IsAppVersionActive/expiryDate/{expiryDate}";
        public const string GET_MEASUREMENT_TYPES = "GetMeasurementTypes";
        public const string GET_CONSUMPTION_TYPES = "GetConsumptionTypes";
        public static readonly WebApiRouteDefinition IsAppVersionActive = new WebApiRouteDefinition(WebMethodRequestType.GET, CONTROLLER_NAME, IS_APP_VERSION_ACTIVE);
        public static readonly WebApiRouteDefinition GetMeasurementTypes = new WebApiRouteDefinition(WebMethodRequestType.GET, CONTROLLER_NAME, GET_MEASUREMENT_TYPES);
        public static readonly WebApiRouteDefinition GetConsumptionTypes = new WebApiRouteDefinition(WebMethodRequestType.GET, CONTROLLER_NAME, GET_CONSUMPTION_TYPES);

       
    }
}
