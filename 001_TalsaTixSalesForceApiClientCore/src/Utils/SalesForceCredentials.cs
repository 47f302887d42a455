/*
 * Holds the values needed to authenticate (server URL, client id and secret, organisation id,
 * username and password) and picks one of three built-in sets from the nested Development,
 * UatTesting and Production classes. GetSalesForceCredentials(string) classifies a URL with
 * GetEnvironment and returns a new copy without the login pair, while GetSalesForceTestCredentials
 * returns the shared static instance with it. An unmatched URL or environment raises a plain
 * Exception carrying ErrorUnknownEnvironment.
 */
using System;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    public class SalesForceCredentials
    {
        private const string ErrorUnknownEnvironment = "Please provide a valid SalesForce Server URL for your environment";

        public SalesForceCredentials(string serverUrl, string clientId, string clientSecret, string organisationId, string username,
            string password)
        {
            ServerUrl = serverUrl;
            ClientId = clientId;
            ClientSecret = clientSecret;
            OrganisationId = organisationId;
            Username = username;
            Password = password;
        }
        
        public string ServerUrl { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string OrganisationId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public static SalesForceCredentials GetSalesForceCredentials(string serverUrl)
        {
            return GetSalesForceCredentials(GetEnvironment(serverUrl), false);
        }

        /// <summary>
        /// The returned object is the static instance itself, so setting a property on it changes
        /// what every later call in the process gets.
        /// </summary>
        public static SalesForceCredentials GetSalesForceTestCredentials(SalesForceEnums.EnvironmentType environment)
        {
            return GetSalesForceCredentials(environment, true);
        }

        private static SalesForceCredentials GetSalesForceCredentials(SalesForceEnums.EnvironmentType environment, bool withLoginInfo)
        {
            SalesForceCredentials returnCredentials = null;
            // Integration has no case, so it leaves returnCredentials null and reaches the
            // exception below; GetEnvironment never yields it.
            switch (environment)
            {
                case SalesForceEnums.EnvironmentType.Development:
                    returnCredentials = Development.Credentials;
                    break;
                case SalesForceEnums.EnvironmentType.UatTesting:
                    returnCredentials = UatTesting.Credentials;
                    break;
                case SalesForceEnums.EnvironmentType.Production:
                    returnCredentials = Production.Credentials;
                    break;
            }
            if (returnCredentials == null)
            {
                throw new Exception(ErrorUnknownEnvironment);
            }
            // A copy is built so the static instance keeps its Username and Password; for
            // Production this gives the same URL, client and organisation values with both login
            // fields null.
            if (!withLoginInfo)
            {
                returnCredentials = new SalesForceCredentials(returnCredentials.ServerUrl, returnCredentials.ClientId,
                    returnCredentials.ClientSecret, returnCredentials.OrganisationId, null, null);
            }
            return returnCredentials;
        }

        private static SalesForceEnums.EnvironmentType GetEnvironment(string serverUrl)
        {
            if (string.IsNullOrWhiteSpace(serverUrl))
            {
                throw new Exception(ErrorUnknownEnvironment);
            }
            // Lower-casing and trimming make the checks case-insensitive and ignore surrounding
            // spaces; Contains lets a marker match anywhere, path included.
            var serverUrlInfo = serverUrl.ToLower().Trim();
            // test for dev and uat environments
            if (serverUrlInfo.Contains("force.com"))
            {
                // --poc is tested before uat, so a URL carrying both resolves to Development; a
                // URL passing the outer check with neither marker falls through to the later
                // checks.
                if (serverUrlInfo.Contains("--poc"))
                {
                    return SalesForceEnums.EnvironmentType.Development;
                }
                if (serverUrlInfo.Contains("uat"))
                {
                    return SalesForceEnums.EnvironmentType.UatTesting;
                }
            }
            // test for production environment
            if (serverUrlInfo.Contains("fleetcrm.my.salesforce.com.example"))
            {
                // Reached only if the first branch returned nothing; the production marker itself
                // contains the substring tested there, so a production URL that also held uat or
                // --poc would be classed above instead.
                return SalesForceEnums.EnvironmentType.Production;
            }
            // A server on this machine (the stand-in of a run or test) takes the development settings.
            if (Uri.TryCreate(serverUrlInfo, UriKind.Absolute, out var localUri) && localUri.IsLoopback)
            {
                // Reached only for an absolute URI whose host is loopback; a string that does not
                // parse as absolute falls to the exception below.
                return SalesForceEnums.EnvironmentType.Development;
            }

            throw new Exception(ErrorUnknownEnvironment);
        }

        /// <summary>
        /// Each nested class builds its Credentials from its constants no later than first use;
        /// being private, they are reachable only through the methods above.
        /// </summary>
        private static class Development
        {
            // overturn credentials
            private const string ServerUrl = "https://fleetcrm--poc.force.com.example";
            private const string ClientId = "<client-id>";
            private const string ClientSecret = "<client-secret>";
            private const string OrganisationId = "<organisation-id>";
            private const string Username = "dev.user@fleetcrm.example";
            private const string Password = "<password>";

            public static readonly SalesForceCredentials Credentials = new SalesForceCredentials(ServerUrl, ClientId, ClientSecret,
                OrganisationId, Username, Password);
        }

        private static class UatTesting
        {
            // app credentials
            private const string ServerUrl = "https://uat-fleetcrm.force.com.example/fleet";
            private const string ClientId = "<client-id>";
            private const string ClientSecret = "<client-secret>";
            private const string OrganisationId = "<organisation-id>";
            private const string Username = "uat.user@fleetcrm.example";
            private const string Password = "<password>";

            public static readonly SalesForceCredentials Credentials = new SalesForceCredentials(ServerUrl, ClientId, ClientSecret,
                OrganisationId, Username, Password);
        }

        private static class Production
        {
            // api user credentials
            private const string ServerUrl = "https://fleetcrm.my.salesforce.com.example";
            private const string ClientId = "<client-id>"; // Consumer Key
            private const string ClientSecret = "<client-secret>"; // Consumer Secret
            private const string OrganisationId = "<organisation-id>";
            private const string Username = "api.user@fleetcrm.example";
            private const string Password = "<password>"; // pass word&token eg: pass123xToken567

            /// <summary>
            /// Internal rather than public here, which changes nothing outside, since the enclosing
            /// class is private.
            /// </summary>
            internal static readonly SalesForceCredentials Credentials = new SalesForceCredentials(ServerUrl, ClientId, ClientSecret,
                OrganisationId, Username, Password);
        }
    }
}
