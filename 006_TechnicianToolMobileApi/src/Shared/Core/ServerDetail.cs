/*
 * Holds a server's base URL and the default headers SetupRequest adds to each request sent to it.
 */
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Shared.Core
{
    public class ServerDetail
    {
        public string Url { get; set; }
        /// <summary>
        /// Starts empty, so headers can be added without a null check.
        /// </summary>
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();

        public ServerDetail(string url)
        {
            Url = url;
        }
    }
}
