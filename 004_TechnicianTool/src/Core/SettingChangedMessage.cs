/*
 * Messenger message pairing a SettingUpdateType with the changed setting value, which is held as
 * an untyped object.
 */
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class SettingChangedMessage : MvxMessage
    {
        public object SettingValue { get; set; }
        public SettingUpdateType SettingUpdateType { get; set; }

        public SettingChangedMessage(object sender, SettingUpdateType settingType,object setting) : base(sender)
        {
            SettingValue = setting;
            SettingUpdateType = settingType;
        }
    }
}
