/*
 * Holds single-bit byte values for command types. Each is a distinct power of two, so several can
 * be OR-ed into one byte and tested with AND, e.g. GetStatus | SetOdometerOffset = 8 | 32 = 40.
 */
namespace TechnicianTool.Mobile.Api.Common.Constants
{
    public static class BitMaskFlags
    {
        public const byte BitMask_CommandIdType_SendFirmware = 1;/**< SendFirmware   */
        public const byte BitMask_CommandIdType_SendConfig = 2;/**< SendConfig     */
        public const byte BitMask_CommandIdType_SendSettings = 4;/**< SendSettings   */
        public const byte BitMask_CommandIdType_GetStatus = 8;/**< GetStatus      */
        public const byte BitMask_CommandIdType_SendConfiguration = 16;
        public const byte BitMask_CommandIdType_SetOdometerOffset = 32;
        /// <summary>
        /// After 64, the only bit left free in a byte is 128.
        /// </summary>
        public const byte BitMask_CommandIdType_SetEngineHoursOffset = 64;
    }
}
