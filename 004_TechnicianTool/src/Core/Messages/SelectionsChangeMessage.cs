namespace TechnicianTool.Core.Messages
{
    using MvvmCross.Plugins.Messenger;

    // Can be used to communicate with sydelin its current selections. 
    public class SelectionsChangeMessage : MvxMessage
    {
        /// <summary>
        /// The sender is passed on to the messenger base; the name is carried as OrgTitle.
        /// </summary>
        public SelectionsChangeMessage(object sender, string orgName) : base(sender)
        {
            OrgTitle = orgName;
        }

        public string OrgTitle { get; private set; }
    }
}
