/*
 * Messenger message whose sender string is also copied into HexStringsSerialized as its payload.
 */
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class BluetoothDataMessage : MvxMessage
    {
        public string HexStringsSerialized = string.Empty;

        public BluetoothDataMessage(string sender) : base(sender)
        {
            HexStringsSerialized = sender;
        }
    }
}
