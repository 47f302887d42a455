namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    /// <summary>
    /// Numbers are fixed from 1, so a default 0 means no result was set; keep the values stable
    /// since they may be exchanged as numbers with the server.
    /// </summary>
    public enum AuthenticateResultStatus
    {
        /// <summary>
        ///     Success.
        /// </summary>
        Success = 1, 
        /// <summary>
        /// A temporary password has expired, so sign-in is refused until a new password is issued.
        /// </summary>
        TemporyPasswordExpired = 2,

        /// <summary>
        ///     Invalid login credentioals entered.
        /// </summary>
        InvalidCredentials = 3, 

        /// <summary>
        ///     The user account specified in the account is locked (administrative action) or has been locked out (too many invalid login attempts).
        /// </summary>
        Locked = 4, 

        /// <summary>
        ///     The user account specified in the account has been disabled (administrative action).
        /// </summary>
        Disabled = 5, 

        /// <summary>
        ///     The user has activated modem global Product Code Authentication.
        /// </summary>
        Unauthorised = 6, 

        /// <summary>
        ///     Local Account - awaiting verification by user.
        /// </summary>
        Unverified = 7,

        /// <summary>
        ///     Account has been disabled.
        /// </summary>
        Inactive = 8,

        /// <summary>
        ///     sccessfull login with temporary password
        /// </summary>
        SuccessWithTemporaryPassword = 9
    }
}
