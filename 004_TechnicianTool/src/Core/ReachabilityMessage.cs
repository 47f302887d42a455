/*
 * Messenger message without any payload beyond its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class ReachabilityMessage : MvxMessage
    {
        public ReachabilityMessage(object sender) : base(sender)
        {
        }
    }
}
