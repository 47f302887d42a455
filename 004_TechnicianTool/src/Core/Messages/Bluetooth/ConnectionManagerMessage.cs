namespace TechnicianTool.Core.Messages.Bluetooth
{
    using MvvmCross.Plugins.Messenger;

    // Can be used to communicate with sydelin to notify if last connection attempt was successful. 
    public class ConnectionManagerMessage : MvxMessage
    {
        public bool IsConnected;

        /// <summary>
        /// The bool itself is given as the message sender, as the base class needs a non-null
        /// sender.
        /// </summary>
        public ConnectionManagerMessage(bool isConnected) : base(isConnected)
        {
            IsConnected = isConnected;
        }
    }
}
