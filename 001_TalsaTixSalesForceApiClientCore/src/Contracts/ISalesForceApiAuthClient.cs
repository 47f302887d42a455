using TalsaTix.SalesForce.Api.Client.Core.Models;
using System.Threading.Tasks;

namespace TalsaTix.SalesForce.Api.Client.Core.Contracts
{
    /// <summary>
    /// Each operation comes in a blocking form and a Task form. Keep both in step when changing a
    /// signature.
    /// </summary>
    public interface ISalesForceApiAuthClient
    {
        /// <summary>
        /// Login asynchronously
        /// Use the password option as listed below: 
        /// [MyPassword][SecurityToken]
        /// </summary>
        /// <param name="serverBaseUrl">The url base where we authenticate</param>
        /// <param name="username">The salesforce username</param>
        /// <param name="password">The salesforce password</param>
        /// <param name="clientId">The client id associated with apex site</param>
        /// <param name="clientSecret">The client secret associated with apex site</param>
        /// <param name="configureAwait">Use if a SynchronizationContext may cause a deadlock</param>
        /// <returns>Task {ModelBasicAuthorisation}</returns>
        Task<ModelBasicAuthorisation> LoginAsync(string serverBaseUrl, string username, string password,
            string clientId, string clientSecret, bool configureAwait = true);

        /// <summary>
        /// Login
        /// Use the password option as listed below: 
        /// [MyPassword][SecurityToken]
        /// </summary>
        /// <param name="serverBaseUrl">The url base where we authenticate</param>
        /// <param name="username">The salesforce username</param>
        /// <param name="password">The salesforce password</param>
        /// <param name="clientId">The client id associated with apex site</param>
        /// <param name="clientSecret">The client secret associated with apex site</param>
        /// <returns>ModelBasicAuthorisation</returns>
        ModelBasicAuthorisation Login(string serverBaseUrl, string username, string password,
            string clientId, string clientSecret);



		/// <summary>
		/// API call to log out the user 
		/// </summary>
		/// <param name="instanceUrl">The URL instance for API calls (API uses 'myDomainURL')</param>
		/// <param name="authToken">The sales force token</param>
		/// <param name="configureAwait">Use if a SynchronizationContext may cause a deadlock</param>
		/// <returns>Task{bool}</returns>
		Task<bool> LogoutAsync(string instanceUrl, string authToken, bool configureAwait = true);

		/// <summary>
		/// API call to log out the user
		/// </summary>
		/// <param name="instanceUrl">The URL instance for API calls (API uses 'myDomainURL')</param>
		/// <param name="authToken">The sales force token</param>
		/// <returns>bool</returns>
		bool Logout(string instanceUrl, string authToken);


		/// <summary>
		/// Soap Login
		/// </summary>
		/// <param name="serverBaseUrl">Typically https://login.salesforce.com</param>
		/// <param name="username">The salesforce username</param>
		/// <param name="password">The salesforce password</param>
		/// <param name="clientId">The client id associated with apex site</param>
		/// <param name="organisationId">The organisation id associated with apex site</param>
		/// <param name="configureAwait">Use if a SynchronizationContext may cause a deadlock</param>
		/// <returns>Task{ModelBasicAuthorisation}</returns>
		Task<ModelBasicAuthorisation> SoapLoginAsync(string serverBaseUrl, string username, string password, string clientId, string organisationId, bool configureAwait = true);

		/// <summary>
		/// Soap Logout
		/// </summary>
		/// <param name="serverBaseUrl">Typically https://login.salesforce.com</param>
		/// <param name="authToken">Sales force authentication token</param>
		/// <param name="configureAwait">Use if a SynchronizationContext may cause a deadlock</param>
		/// <returns>Task{bool}</returns>
		Task<bool> SoapLogoutAsync(string serverBaseUrl, string authToken, bool configureAwait = true);

		/// <summary>
		/// Soap Login
		/// </summary>
		/// <param name="serverBaseUrl">Typically https://login.salesforce.com</param>
		/// <param name="username">The salesforce username</param>
		/// <param name="password">The salesforce password</param>
		/// <param name="clientId">The client id associated with apex site</param>
		/// <param name="organisationId">The organisation id associated with apex site</param>
		/// <returns>ModelBasicAuthorisation</returns>
		ModelBasicAuthorisation SoapLogin(string serverBaseUrl, string username, string password, string clientId, string organisationId);

		/// <summary>
		/// Soap Logout
		/// </summary>
		/// <param name="serverBaseUrl">Typically https://login.salesforce.com</param>
		/// <param name="authToken">Sales force authentication token</param>
		/// <returns>bool</returns>
		bool SoapLogout(string serverBaseUrl, string authToken);

		/// <summary>
		/// Returns a salesforce SystemUser given a userId
		/// </summary>
		/// <param name="userId">The user's id</param>
		/// <param name="authToken">The access authentication token</param>
		/// <returns>ModelSystemUser</returns>
		Task<ModelSystemUser> GetSystemUserAsync(string userId, string authToken);

		/// <summary>
		/// Returns a salesforce SystemUser given a userId
		/// </summary>
		/// <param name="userId">The user's id</param>
		/// <param name="authToken">The access authentication token</param>
		/// <returns>ModelSystemUser</returns>
		ModelSystemUser GetSystemUser(string userId, string authToken);

        /// <summary>
        /// Returns a user profile of the authenticated user (GET '/services/oauth2/userinfo')
        /// Available versions: v13.0 to v37.0, v38.0 and later
        /// </summary>
        /// <param name="instanceUrl">The URL instance for API calls</param>
        /// <param name="authToken">The sales force token</param>
        /// <param name="userId">The user's id</param>
        /// <returns>Task{ModelUserProfile}</returns>
        Task<ModelUserProfile> GetUserProfileAsync(string instanceUrl, string authToken, string userId);
	}
}
