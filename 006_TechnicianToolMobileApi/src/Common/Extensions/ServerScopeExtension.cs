/*
 * Turns a ServerList into a dictionary keyed by each server's Name. Each value is a new
 * ServerScope that wraps that server's TechnicianToolMobile address in a ServerDetail.
 */
namespace TechnicianTool.Mobile.Api.Common.Extensions
{
    using System.Collections.Generic;

    using TechnicianTool.Mobile.Api.Common.Models;
    using TechnicianTool.Mobile.Api.Common.Models.Common;

    public static class ServerScopeExtension
    {
        public static Dictionary<string, ServerScope> ToServerScope(this ServerList serverList)
        {
            var serverScope = new Dictionary<string, ServerScope>();

            foreach (var server in serverList.Servers)
            {
                // Dictionary.Add throws if two servers share a Name or if a Name is null, so every
                // name must be set and unique.
                serverScope.Add(
                    server.Name,
                    new ServerScope
                        {
                            TechnicianToolMobile = new ServerDetail(server.Uri.TechnicianToolMobile)
                        });
            }

            return serverScope;
        }
    }
}
