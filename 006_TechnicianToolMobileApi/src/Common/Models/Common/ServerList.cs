/*
 * Deserialisable shape of a server list. Each environment has a name, a friendly name, meta text
 * and an EnvironmentInstance holding its TechnicianToolMobile address string.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System.Collections.Generic;

    public class ServerList
    {
        public List<Environment> Servers { get; set; }
    }

    public class Environment
    {
        public string Name { get; set; }

        public string FriendlyName { get; set; }

        public string Meta { get; set; }

        public EnvironmentInstance Uri { get; set; }
    }

    public class EnvironmentInstance
    {
        public string TechnicianToolMobile { get; set; }
    }
}
