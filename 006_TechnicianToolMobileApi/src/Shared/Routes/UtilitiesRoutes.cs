/*
 * Defines the Utilities controller's GET routes: an app version check and the lists of measurement
 * and consumption types.
 */
namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public static class UtilitiesRoutes
    {
        public const string Controller = "Utilities";

        /// <summary>
        /// The extra argument carries an {expiryDate} placeholder of the form that ToUri fills from
        /// its parameter dictionary.
        /// </summary>
        public static readonly WebApiRouteDefinition IsAppVersionActive
            = new WebApiRouteDefinition("GET", Controller, "IsAppVersionActive", "expiryDate/{expiryDate}");

        public static readonly WebApiRouteDefinition GetMeasurementTypes =
            new WebApiRouteDefinition("GET", Controller, "GetMeasurementTypes");

        public static readonly WebApiRouteDefinition GetConsumptionTypes =
           new WebApiRouteDefinition("GET", Controller, "GetConsumptionTypes");
    }
}
