using TechnicianTool.Mobile.Api.Common.Constants;

namespace TechnicianTool.Core
{
    /// <summary>
    /// The kinds of message sent to a mobile device whose last statuses the comms log shows: the
    /// request flags of the Mobile API's command types.
    /// </summary>
    public enum CommsType
    {
        Firmware = BitMaskFlags.BitMask_CommandIdType_SendFirmware,
        Config = BitMaskFlags.BitMask_CommandIdType_SendConfig,
        MobileCommands = BitMaskFlags.BitMask_CommandIdType_SendSettings,
        Odometer = BitMaskFlags.BitMask_CommandIdType_SetOdometerOffset,
        EngineHours = BitMaskFlags.BitMask_CommandIdType_SetEngineHoursOffset
    }
}
