/*
 * Declares a delegate that takes one object state and returns nothing. It has the same signature
 * as System.Threading.TimerCallback but is a distinct type, so the two don't convert implicitly.
 */
namespace TechnicianTool.Core
{
    public delegate void TimerCallback(object state);
}
