/*
 * Shared base for authorisation results, holding user, technician, instance and token details. Two
 * checks build on each other: IsAuthenticated needs a session id and a token, and IsTechnicianUser
 * adds a technician id on top of that.
 */
using System;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public abstract class ModelAuthBase
    {
        public string Id { get; set; }

        public string UserId { get; set; }

        public string TechnicianId { get; set; }

        public string Username { get; set; }

        public string ApiVersion { get; set; }

        public string InstanceUrl { get; set; }

        public string AuthToken { get; set; }


        /// <summary>
        /// Picks the environment from case-insensitive markers in InstanceUrl, testing them in
        /// order poc, uat, int, prod; for example "abc--UAT.xyz" lowercases to contain "--uat." and
        /// gives UatTesting. A blank URL or one with no marker gives Production.
        /// </summary>
        private SalesForceEnums.EnvironmentType Environment
        {
            get
            {
                if (string.IsNullOrWhiteSpace(InstanceUrl))
                {
                    return SalesForceEnums.EnvironmentType.Production;
                }

                string instanceUrl = InstanceUrl.ToLower();
                return
                    //Development Instance
                    instanceUrl.Contains("--poc.")
                        ? SalesForceEnums.EnvironmentType.Development
                    //UAT Instance
                     : instanceUrl.Contains("--uat.")
                            ? SalesForceEnums.EnvironmentType.UatTesting
                    //Integration Instance
                     : instanceUrl.Contains("--int.")
                            ? SalesForceEnums.EnvironmentType.Integration
                    //Prod Instance
                     : instanceUrl.Contains("--prod.")
                            ? SalesForceEnums.EnvironmentType.Production
                    //Default to Prod in this instance
                     : SalesForceEnums.EnvironmentType.Production;
            }
        }

        public bool IsAuthenticated()
        {
            // Both Id and AuthToken must be non-blank; a token alone is not enough.
            return !string.IsNullOrWhiteSpace(Id) && !string.IsNullOrWhiteSpace(AuthToken);
        }

        public bool IsTechnicianUser()
        {
            return IsAuthenticated() && !string.IsNullOrWhiteSpace(TechnicianId);
        }



        /// <summary>
        /// Protected because the class is abstract and is only built through a subclass.
        /// </summary>
        protected ModelAuthBase()
        {
        }
    }
}
