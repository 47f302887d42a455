/*
 * Messenger message carrying a navigation-bar-hidden flag along with its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class NavigationBarHiddenMessage : MvxMessage
    {
        public bool NavigationBarHidden;

        public NavigationBarHiddenMessage(object sender, bool navigationBarHidden) : base(sender)
        {
            NavigationBarHidden = navigationBarHidden;
        }
    }
}
