/*
 * Exposes the login, logout, SOAP login and logout, and user lookup operations of
 * ISalesForceApiAuthClient by forwarding each call to the same-named SalesForceApiClientBase
 * method. The arguments go on in the order received and the result is returned as is. The class
 * adds no fields, checks or error handling. Any state, including the HttpClient passed in at
 * construction, lives in the base and is shared by every call on one instance.
 */
using TalsaTix.SalesForce.Api.Client.Core.Contracts;
using TalsaTix.SalesForce.Api.Client.Core.Impl;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalsaTix.SalesForce.Api.Client.Mobile
{
    /// <summary>
    /// Every member is an explicit interface implementation, so these forwarders are reachable only
    /// through an ISalesForceApiAuthClient reference.
    /// </summary>
    public sealed class SalesForceApiAuthClient : SalesForceApiClientBase, ISalesForceApiAuthClient
    {
        /// <summary>
        /// Hands both arguments to the base constructor unchanged; whether the HttpClient is
        /// disposed along with this client is left entirely to the base.
        /// </summary>
        public SalesForceApiAuthClient(HttpClient httpClient, bool disposeHttpClient)
            : base(httpClient, disposeHttpClient)
        { }

        /// <summary>
        /// The base task is returned without await, so no extra state machine is added here and
        /// configureAwait is only passed on for the base to use.
        /// </summary>
        Task<ModelBasicAuthorisation> ISalesForceApiAuthClient.LoginAsync(
            string serverBaseUrl, string username, string password, string clientId, string clientSecret, bool configureAwait)
        {
            return base.LoginAsync(serverBaseUrl, username, password, clientId, clientSecret, configureAwait);
        }
        ModelBasicAuthorisation ISalesForceApiAuthClient.Login(string serverBaseUrl, string username, string password, string clientId, string clientSecret)
        {
            return base.Login(serverBaseUrl, username, password, clientId, clientSecret);
        }

        Task<bool> ISalesForceApiAuthClient.LogoutAsync(string instanceUrl, string authToken, bool configureAwait)
        {
            return base.LogoutAsync(instanceUrl, authToken, configureAwait);
        }
        bool ISalesForceApiAuthClient.Logout(string instanceUrl, string authToken)
        {
            return base.Logout(instanceUrl, authToken);
        }

        /// <summary>
        /// Takes an organisationId where LoginAsync takes a clientSecret; the leading server URL,
        /// username, password and client id are the same for both login paths.
        /// </summary>
        Task<ModelBasicAuthorisation> ISalesForceApiAuthClient.SoapLoginAsync(
            string serverBaseUrl, string username, string password, string clientId, string organisationId, bool configureAwait)
        {
            return base.SoapLoginAsync(serverBaseUrl, username, password, clientId, organisationId, configureAwait);
        }

        Task<bool> ISalesForceApiAuthClient.SoapLogoutAsync(string serverBaseUrl, string authToken, bool configureAwait)
        {
            return base.SoapLogoutAsync(serverBaseUrl, authToken, configureAwait);
        }

        ModelBasicAuthorisation ISalesForceApiAuthClient.SoapLogin(
            string serverBaseUrl, string username, string password, string clientId, string organisationId)
        {
            return base.SoapLogin(serverBaseUrl, username, password, clientId, organisationId);
        }

        bool ISalesForceApiAuthClient.SoapLogout(string serverBaseUrl, string authToken)
        {
            return base.SoapLogout(serverBaseUrl, authToken);
        }

        /// <summary>
        /// Takes userId before authToken and no instance URL, unlike GetUserProfileAsync below,
        /// which takes instanceUrl first and userId last; swapping the two strings still compiles
        /// but sends the wrong values.
        /// </summary>
        Task<ModelSystemUser> ISalesForceApiAuthClient.GetSystemUserAsync(string userId, string authToken)
        {
            return base.GetSystemUserAsync(userId, authToken);
        }
        ModelSystemUser ISalesForceApiAuthClient.GetSystemUser(string userId, string authToken)
        {
            return base.GetSystemUser(userId, authToken);
        }

        Task<ModelUserProfile> ISalesForceApiAuthClient.GetUserProfileAsync(string instanceUrl, string authToken, string userId)
        {
            return base.GetUserProfileAsync(instanceUrl, authToken, userId);
        }
    }
}
