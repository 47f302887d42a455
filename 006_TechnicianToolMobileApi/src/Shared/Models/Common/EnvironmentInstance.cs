/*
 * Holds the mobile API and SalesForce base URL strings for one environment in a ServerList.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class EnvironmentInstance
    {
        public string TechnicianToolMobile { get; set; }
        public string SalesForce { get; set; }
    }
}
