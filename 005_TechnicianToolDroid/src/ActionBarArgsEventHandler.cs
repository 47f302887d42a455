/*
 * Defines a delegate type for handlers that receive a sender and ActionBarDrawerEventArgs.
 */
namespace TechnicianTool.Droid
{
    public delegate void ActionBarDrawerChangedEventHandler(object s, ActionBarDrawerEventArgs e);
}
