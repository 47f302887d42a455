/*
 * Implements IStaticUserObject with a single settable flag and no other logic.
 */
namespace TechnicianTool.Core
{
    public class StaticUSerObject:IStaticUserObject
    {
        public bool IsPriratorUser { get; set; }
    }
}
