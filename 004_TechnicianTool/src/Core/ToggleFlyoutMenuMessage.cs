/*
 * Payload-free messenger message; only the sender travels with it.
 */
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class ToggleFlyoutMenuMessage : MvxMessage
    {
        public ToggleFlyoutMenuMessage(object sender) : base(sender)
        {
        }
    }
}
