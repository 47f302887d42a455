/*
 * System user record made of public fields rather than properties. With no constructor, Active
 * defaults to false and every other field defaults to null.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelSystemUser
    {
        public string Id;

        public string UserId;

        public string Username;
        public string NickName;
        public string DisplayName;
        public string Email;
        public string FirstName;
        public string LastName;
        public string AddressCity;
        public string AddressState;
        public string AddressCountry;
        public string MobilePhone;
        public bool Active;
        public string UserType;
        public string Language;
        public string Locale;
        public string UtcOffset;
    }
}
