/*
 * Subclasses ModelInventoryItem, adding only a public parameterless constructor.
 */
using TalsaTix.SalesForce.Api.Client.Core.Models;


namespace TechnicianTool.Common
{
    public class MI_MobileDevice : ModelInventoryItem
    {      
        public MI_MobileDevice()
        {
        }
    }
}
