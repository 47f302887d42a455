/*
 * Routes for health and test endpoints, declared with an empty controller name so each template
 * stands alone. CONTROLLER_NAME and the templates are constants, so the fields above can use them
 * even though they are declared later.
 */
namespace TechnicianTool.Mobile.Api.Common.Routes
{
    public static class HelloWorldRoutes
    {
        public static readonly WebApiRouteDefinition PostPing = new WebApiRouteDefinition("POST", CONTROLLER_NAME, PING);
        public static readonly WebApiRouteDefinition GetPing = new WebApiRouteDefinition("GET", CONTROLLER_NAME, PING);
        public static readonly WebApiRouteDefinition GetPong = new WebApiRouteDefinition("GET", CONTROLLER_NAME, PONG);
        public static readonly WebApiRouteDefinition GetIp = new WebApiRouteDefinition("GET", CONTROLLER_NAME, IP);
        public const string CONTROLLER_NAME = "";
        public const string PING = "/api/home/health";
        public const string PONG = "pong/{arg1}";
        public const string IP = "ip";
    }
}
