/*
 * Exposes a single settable IsPriratorUser flag and has no other members.
 */
namespace TechnicianTool.Core
{
    public interface IStaticUserObject
    {
        bool IsPriratorUser { get; set; }
    }
}
