/*
 * Carries a Bluetooth ConnectionState through the MvvmCross messenger, using the state value
 * itself as the message sender.
 */
namespace TechnicianTool.Core.Messages.Bluetooth
{
    using MvvmCross.Plugins.Messenger;
    using TechnicianTool.Common.Enums.Bluetooth;

    public class ConnectionStateMessage : MvxMessage
    {
        public ConnectionState State;

        public ConnectionStateMessage(ConnectionState state) : base(state)
        {
            State = state;
        }
    }
}
