namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Both keys include a leading "#" as part of their value.
    /// </summary>
    public static class ServerListMetaKeys
    {
        /// <summary>
        /// The Dev
        /// </summary>
        public const string Dev = "#dev";

        /// <summary>
        /// The light enabled
        /// </summary>
        public const string LightEnabled = "#lightenabled";
    }
}
