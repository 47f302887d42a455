/*
 * Two distinct integer constants, 1001 and 1002, grouped as request codes.
 */
namespace TechnicianTool.Droid.Classes.Constants
{
    public static class RequestCode
    {
        public const int ENABLE_BLUETOOTH = 1001;
        public const int ENABLE_LOCATION_SERVICES = 1002;
    }
}
