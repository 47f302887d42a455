/*
 * User profile with its id, user name, contact id and numeric role list.
 */
using System.Collections.Generic;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelUserProfile
    {
        public string Id;
        public string UserName;
        public string ContactId;
        public List<long> Roles;
    }
}
