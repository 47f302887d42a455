/*
 * Carries a server and a client timestamp, each with its offset, plus a route and an argument
 * string.
 */
using System;

namespace TechnicianTool.Mobile.Api.Shared.Models.HelloWorld
{
    public class Alive
    {
        public DateTimeOffset ServerTimestamp { get; set; }

        public DateTimeOffset ClientTimestamp { get; set; }

        public string Args { get; set; }

        public string Route { get; set; }
    }
}
