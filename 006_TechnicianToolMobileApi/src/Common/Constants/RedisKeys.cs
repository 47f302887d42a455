namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Contains all the redis keys which are needed to access api service
    /// </summary>
    public static class RedisKeys
    {
        /// <summary>
        /// The service account
        /// </summary>
        public const string ServiceAccount = "PriratorServiceAccount";

        /// <summary>
        /// The group permissions
        /// </summary>
        public const string RolePermissions = "RolePermissions";

        /// <summary>
        /// The site identifier
        /// </summary>
        public const string SiteId = "siteId";

        /// <summary>
        /// The username cache key format
        /// </summary>
        private const string Username = "Username[AccountId={0}]";

        /// <summary>
        /// The group permissions cache key format.
        /// </summary>
        private const string GroupPermissions = "GroupPermissions[AccountId={0},Auth={1}]";

        /// <summary>
        /// Usernames the get.
        /// </summary>
        /// <param name="accountId">The account unique.</param>
        public static string UsernameGet(string accountId) => string.Format(Username, accountId);

        /// <summary>
        /// Groups the permissions get.
        /// </summary>
        /// <param name="accountId">The account unique.</param>
        /// <param name="auth">The authentication.</param>
        public static string GroupPermissionsGet(string accountId, string auth) =>
            string.Format(GroupPermissions, accountId, auth);
    }
}
