/*
 * Converts a ServerList into ServerScope objects keyed by environment name, creating a
 * ServerDetail for each of the two URLs with empty default headers.
 */
using System;
using System.Collections.Generic;
using TechnicianTool.Mobile.Api.Shared.Core;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common.Extensions
{
    public static class ServerScopeExtensions
    {
        public static Dictionary<string, ServerScope> ToServerScope(this ServerList serverList)
        {
            Dictionary<string, ServerScope> scopes = new Dictionary<string, ServerScope>();
            foreach(Environment scope in serverList.Servers)
            {
                // Dictionary.Add throws ArgumentException on a repeated name or a null name, and a
                // null Uri throws NullReferenceException.
                scopes.Add(scope.Name, new ServerScope 
                {
                    SalesForce = new ServerDetail(scope.Uri.SalesForce),
                    TechnicianToolMobile = new ServerDetail(scope.Uri.TechnicianToolMobile)
                });
            }
            return scopes;
        }
    }
}
