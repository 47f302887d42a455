namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Contains constants of cache expiry times
    /// </summary>
    public static class RedisTimeouts
    {
        #region Contants

        /// <summary>
        /// The group permissions
        /// </summary>
        public const int GroupPermissions = 60;

        /// <summary>
        /// The user name
        /// </summary>
        public const int UserName = 60;

        /// <summary>
        /// The site identifier
        /// </summary>
        public const int SiteId = 60;

        #endregion
    }
}
