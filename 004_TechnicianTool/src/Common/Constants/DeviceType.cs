/*
 * Names the two supported device models, both as full type strings and as bare model numbers.
 */
namespace TechnicianTool.Common.Constants
{
    public static class DeviceType
    {
        public const string TalsaTix4000 = "TalsaTix4000";
        public const string TalsaTix6000 = "TalsaTix6000";
        public const string FOUR_THOUSAND = "4000";
        public const string SIX_THOUSAND = "6000";
    }
}
