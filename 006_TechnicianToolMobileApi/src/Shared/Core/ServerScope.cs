/*
 * Groups the server details for the two back ends a client can call.
 */
namespace TechnicianTool.Mobile.Api.Shared.Core
{
    public class ServerScope
    {
        public ServerDetail TechnicianToolMobile { get; set; }
        public ServerDetail SalesForce { get; set; }


        public ServerScope()
        { }

        /// <summary>
        /// Builds a ServerDetail for the SalesForce URL and for the mobile URL, each with an empty
        /// header set.
        /// </summary>
        public ServerScope(string salesForce, string mobile, string fleet, string deviceConfig, string priratorServices)
        {
            SalesForce = new ServerDetail(salesForce);
            TechnicianToolMobile = new ServerDetail(mobile);
        }
    }
}
