/*
 * Builds the URLs the client calls on Salesforce: the OAuth token and SOAP login endpoints, REST
 * and Apex REST resource URIs under an instance URL, the OAuth authorize URL and the refresh-token
 * URL. Each method is a static string formatter. Most check their required inputs first and throw
 * ArgumentNullException on null or empty values, while FormatRefreshTokenUrl rejects only null.
 * Values are placed into the text as given; only FormatUrl adjusts its input, by adding a leading
 * slash.
 */
using System;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal static class SalesForceUrlUtils
    {
        /// <summary>
        /// OAuth token endpoint under the login base URL. baseUrl is joined with a slash, so it
        /// should not end in one.
        /// </summary>
        internal static string LoginUrl(string baseUrl)
        {
            return string.Format("{0}/services/oauth2/token", baseUrl);
        }

        /// <summary>
        /// SOAP login endpoint with a fixed 43.0 version segment, independent of any apiVersion
        /// passed to FormatUrl.
        /// </summary>
        internal static string LoginSoapUrl(string baseUrl)
        {
            return string.Format("{0}/services/Soap/u/{1}", baseUrl, "43.0");
        }

        internal static Uri FormatUrl(string resourceName, string instanceUrl,
            string apiVersion)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentNullException("resourceName");
            }

            if (string.IsNullOrEmpty(instanceUrl))
            {
                throw new ArgumentNullException("instanceUrl");
            }

            if (string.IsNullOrEmpty(apiVersion))
            {
                throw new ArgumentNullException("apiVersion");
            }

            // Check if resource name starts with '/services/apexrest' or '/services/data'
            if (resourceName.StartsWith("/services/apexrest", StringComparison.CurrentCultureIgnoreCase) 
                || resourceName.StartsWith("services/apexrest", StringComparison.CurrentCultureIgnoreCase) 
                || resourceName.StartsWith("/services/data", StringComparison.CurrentCultureIgnoreCase) 
                || resourceName.StartsWith("services/data", StringComparison.CurrentCultureIgnoreCase))
            {
                // Adds the missing leading slash, so services/data/x and /services/data/x both
                // give I/services/data/x.
                if (!resourceName.StartsWith("/", StringComparison.CurrentCultureIgnoreCase))
                    resourceName = string.Format("/{0}", resourceName);

                return new Uri(string.Format("{0}{1}", instanceUrl, resourceName));
            }

            // append '/services/data' to the instance url by default
            return new Uri(string.Format("{0}/services/data/{1}/{2}", instanceUrl, apiVersion,
                resourceName));
        }

        /// <summary>
        /// Apex REST URI where parameters is appended directly after customApi with no separator,
        /// so it must carry its own leading ? or /. An empty parameters string throws;
        /// FormatRestApiUrl covers the no-parameter case.
        /// </summary>
        internal static Uri FormatCustomUrl(string customApi, string parameters, string instanceUrl)
        {
            if (string.IsNullOrEmpty(customApi))
            {
                throw new ArgumentNullException("customApi");
            }

            if (string.IsNullOrEmpty(parameters))
            {
                throw new ArgumentNullException("parameters");
            }

            if (string.IsNullOrEmpty(instanceUrl))
            {
                throw new ArgumentNullException("instanceUrl");
            }

            return new Uri(string.Format("{0}/services/apexrest/{1}{2}", instanceUrl, customApi,
                parameters));
        }

        internal static Uri FormatRestApiUrl(string customApi, string instanceUrl)
        {
            if (string.IsNullOrEmpty(customApi))
            {
                throw new ArgumentNullException("customApi");
            }

            if (string.IsNullOrEmpty(instanceUrl))
            {
                throw new ArgumentNullException("instanceUrl");
            }

            return new Uri(string.Format("{0}/services/apexrest/{1}", instanceUrl, customApi));
        }


        /// <summary>
        /// Builds the OAuth authorize URL. Enum values are written as their lowercased names and
        /// immediate as True or False from bool.ToString. state and scope default to empty, so
        /// those keys appear with no value.
        /// </summary>
        internal static string FormatAuthUrl(string loginUrl,
            SalesForceEnums.AuthResponseType responseType,
            string clientId,
            string redirectUrl,
            SalesForceEnums.AuthDeviceType display = SalesForceEnums.AuthDeviceType.Page,
            bool immediate = false, string state = "", string scope = "")
        {
            if (string.IsNullOrEmpty(loginUrl))
            {
                throw new ArgumentNullException("loginUrl");
            }

            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException("clientId");
            }

            if (string.IsNullOrEmpty(redirectUrl))
            {
                throw new ArgumentNullException("redirectUrl");
            }

            return string.Format("{0}?response_type={1}&client_id={2}&redirect_uri={3}&display={4}&immediate={5}&state={6}&scope={7}",
                loginUrl,
                responseType.ToString().ToLower(),
                clientId,
                redirectUrl,
                display.ToString().ToLower(),
                immediate,
                state,
                scope);
        }

        /// <summary>
        /// Builds the refresh token request URL. Unlike the other methods, only null is rejected
        /// here, so empty strings pass through into the query string.
        /// </summary>
        internal static string FormatRefreshTokenUrl(string tokenRefreshUrl,
            string clientId, string refreshToken, string clientSecret = "")
        {
            if (tokenRefreshUrl == null)
            {
                throw new ArgumentNullException("tokenRefreshUrl");
            }

            if (clientId == null)
            {
                throw new ArgumentNullException("clientId");
            }

            if (refreshToken == null)
            {
                throw new ArgumentNullException("refreshToken");
            }

            string clientSecretString = "";

            // client_secret is left out entirely when none is given; the URL then carries only
            // grant_type, client_id and refresh_token.
            if (!string.IsNullOrEmpty(clientSecret))
            {
                clientSecretString = string.Format("&client_secret={0}", clientSecret);
            }

            return string.Format("{0}?grant_type=refresh_token&client_id={1}{2}&refresh_token={3}", tokenRefreshUrl, clientId,
                clientSecretString,
                refreshToken);
        }

    }
}
