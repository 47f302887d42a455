/*
 * A contract for objects that expose a readable and writable IsScrolling flag.
 */
namespace TechnicianTool.Droid
{
    public interface IScrolling
    {
        bool IsScrolling { get; set; }
    }
}
