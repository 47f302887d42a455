/*
 * Defines the HelloWorld controller's test routes used by Ping, Pong and Ip.
 */
namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public static class HelloWorldRoutes
    {
        public const string Controller = "HelloWorld";

        public static readonly WebApiRouteDefinition PostPing = new WebApiRouteDefinition("POST", Controller, "ping");
        public static readonly WebApiRouteDefinition GetPing = new WebApiRouteDefinition("GET", Controller, "ping");
        /// <summary>
        /// The only template here; its {arg1} gives the single parameter key arg1.
        /// </summary>
        public static readonly WebApiRouteDefinition GetPong = new WebApiRouteDefinition("GET", Controller, "pong", "{arg1}");
        public static readonly WebApiRouteDefinition GetIp = new WebApiRouteDefinition("GET", Controller, "ip");
    }
}
