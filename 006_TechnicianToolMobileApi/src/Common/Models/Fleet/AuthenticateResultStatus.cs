namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
    /// <summary>
    /// Authentication Response states
    /// </summary>
    public enum AuthenticateResultStatus
    {
        /// <summary>
        /// The success
        /// </summary>
        Success = 1,
        /// <summary>
        /// The temporary password expired
        /// </summary>
        TemporyPasswordExpired,
        /// <summary>
        /// The invalid credentials
        /// </summary>
        InvalidCredentials,
        /// <summary>
        /// The locked
        /// </summary>
        Locked,
        /// <summary>
        /// The disabled
        /// </summary>
        Disabled,
        /// <summary>
        /// The unauthorised
        /// </summary>
        Unauthorised,
        /// <summary>
        /// The unverified
        /// </summary>
        Unverified,
        /// <summary>
        /// The inactive
        /// </summary>
        Inactive,
        /// <summary>
        /// The success with temporary password
        /// </summary>
        SuccessWithTemporaryPassword
    }

}
