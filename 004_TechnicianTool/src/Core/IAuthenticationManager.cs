/*
 * Declares a login contract with two sign-in paths. SalesForceLogin yields only a bool, while the
 * Prirator login and auto-login return an AuthenticateResultStatus. ServerList holds the servers,
 * and InitializeServers returns a bool.
 */
using System.Threading.Tasks;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Core
{
    public interface IAuthenticationManager
    {
        Task Ping();

        /// <summary>
        /// Returns only success or failure, while PriratorUserLogin returns a status value.
        /// </summary>
        Task<bool> SalesForceLogin(string username, string password, string serverAddress);

        void Logout();

        Task<bool> TryAutoLogin();

        Task<bool> IsAppActive();

        /// <summary>
        /// The optional flags default to false, so a call with only three arguments runs with
        /// rememberMe, auto and mustClearData all false.
        /// </summary>
        Task<AuthenticateResultStatus> PriratorUserLogin(string username, string password, string selectedServer, bool rememberMe = false, bool auto = false, bool mustClearData = false);

        Task<AuthenticateResultStatus> TryPriratorAutoLogin();

        ServerList ServerList { get; set; }

        Task<bool> InitializeServers();
    }
}
