/*
 * Defines the SalesForceApi controller's login route on POST and its logout route on DELETE.
 */
namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public static class SalesForceApiRoutes
    {
        public const string Controller = "SalesForceApi";

        /// <summary>
        /// Declared as RouteDefinition while holding a WebApiRouteDefinition.
        /// </summary>
        public static readonly RouteDefinition PostLogin
            = new WebApiRouteDefinition("POST", Controller, "SalesForceLogin");
        public static readonly RouteDefinition DeleteLogout
            = new WebApiRouteDefinition("DELETE", Controller, "SalesForceLogout");
        
    }
}
