/*
 * Shapes of a server list: named environments, each with a display name, a Meta string and a pair
 * of URLs, which ToServerScope turns into server details.
 */
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class ServerList
    {
        public List<Environment> Servers { get; set; }
    }

    /// <summary>
    /// This Environment is the model type, not System.Environment, inside this namespace.
    /// </summary>
    public class Environment
    {
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string Meta { get; set; }
        public EnvironmentInstance Uri { get; set; }
    }
}
