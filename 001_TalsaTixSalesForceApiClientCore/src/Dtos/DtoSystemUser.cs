/*
 * Maps a user record's JSON fields onto C# properties for Newtonsoft.Json. Because the class uses
 * opt-in member serialization, only properties that carry a JsonProperty attribute are read or
 * written. Each property takes its value from the field named in its attribute, not from its own
 * name, so renaming a property does not change the wire format.
 */
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    /// <summary>
    /// User record read as a system user.
    /// </summary>
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoSystemUser
    {
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// This is the only snake_case field name here. The JSON must carry user_id, not UserId; if
        /// the field is absent, this property stays null.
        /// </summary>
        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "CommunityNickname")]
        public string NickName { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "FirstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "LastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "City")]
        public string AddressCity { get; set; }

        [JsonProperty(PropertyName = "State")]
        public string AddressState { get; set; }

        [JsonProperty(PropertyName = "Country")]
        public string AddressCountry { get; set; }

        [JsonProperty(PropertyName = "MobilePhone")]
        public string MobilePhone { get; set; }

        /// <summary>
        /// This is a bool, not a nullable bool, so a record without IsActive reads as false rather
        /// than null.
        /// </summary>
        [JsonProperty(PropertyName = "IsActive")]
        public bool Active { get; set; }

        [JsonProperty(PropertyName = "UserType")]
        public string UserType { get; set; }

        [JsonProperty(PropertyName = "LanguageLocaleKey")]
        public string Language { get; set; }

        [JsonProperty(PropertyName = "LocaleSidKey")]
        public string Locale { get; set; }

        /// <summary>
        /// Holds the TimeZoneSidKey text exactly as the service sends it; nothing in this class
        /// parses or converts it.
        /// </summary>
        [JsonProperty(PropertyName = "TimeZoneSidKey")]
        public string UtcOffset { get; set; }
    }
}
