using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Messenger message carrying only its sender, without extra payload.
    /// </summary>
    public class NavigateToMessage : MvxMessage
    {
        public NavigateToMessage(object sender) : base(sender) { }
    }
}
