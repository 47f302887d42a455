/*
 * Holds the fields of a token response and keeps a process-wide static cache of authenticated
 * users, keyed by server URL, username and password. Callers look a user up with
 * GetAuthenticatedUser, store a new login with AddAuthenticatedUser and drop it with either
 * RemoveAuthenticatedUser overload. Each of these takes the same lock and recreates the list if it
 * is null. UserId, ContactId and the Cache properties have no JsonProperty, so under OptIn they
 * are never read from or written to JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using SalesForceEnums = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;
using Debug = System.Diagnostics.Debug;
using System.Diagnostics;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoRespAuth
    {
        private static List<DtoRespAuth> _authList = new List<DtoRespAuth>(); // Object store for all authenticated users
        private static readonly object SyncObject = new object();

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("instance_url")]
        public string InstanceUrl { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("issued_at")]
        public string IssuedAt { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }

        /// <summary>
        /// Takes the text after the last '/' in Id, so "a/b/c" gives "c"; an Id with no '/' is
        /// returned whole, and a blank Id gives null.
        /// </summary>
        public string UserId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Id))
                {
                    return null;
                }
                var split = Id.Split('/');
                return split.Length > 0 ? split[split.Length - 1] : null;
            }
        }

        /// <summary>
        /// Not mapped from JSON, so it stays null until code sets it.
        /// </summary>
        public string ContactId { get; set; }

        #region CACHE

        internal string CacheUsername { get; set; }
        internal string CachePassword { get; set; }
        internal string CacheServerUrl { get; set; }

        /// <summary>
        /// Returns the stored instance itself rather than a copy, so changes the caller makes to it
        /// are seen by later lookups; returns null when no entry matches all three values.
        /// </summary>
        internal static DtoRespAuth GetAuthenticatedUser(string serverUrl, string username, string password)
        {
            lock (SyncObject) // Lock the collection object. This ensures that only one thing reads/mutates the store at a time
            {
                if (_authList == null)
                {
                    _authList = new List<DtoRespAuth>();
                }
                return _authList.FirstOrDefault(c => c.CacheUsername.IsNotNullAndIsEqualTo(username) && c.CachePassword.IsNotNullAndIsEqualTo(password) && c.CacheServerUrl.IsNotNullAndIsEqualTo(serverUrl));
            }
        }

        internal static void AddAuthenticatedUser(string serverUrl, string username, string password, DtoRespAuth user)
        {
            lock (SyncObject) // Lock the collection object. This ensures that only one thing reads/mutates the store at a time
            {
                if (user == null)
                {
                    return;
                }

                if (_authList == null)
                {
                    _authList = new List<DtoRespAuth>();
                }

                // If an entry already matches, the new user is dropped and the existing one kept,
                // so a second login with the same credentials does not replace the cached token.
                var existingUser = _authList.FirstOrDefault(c => c.CacheUsername.IsNotNullAndIsEqualTo(username) && c.CachePassword.IsNotNullAndIsEqualTo(password) && c.CacheServerUrl.IsNotNullAndIsEqualTo(serverUrl));
                if (existingUser == null)
                {
                    // The passed-in object is changed in place: it gets the lookup keys the other
                    // cache methods match on before being stored.
                    user.CacheUsername = username;
                    user.CachePassword = password;
                    user.CacheServerUrl = serverUrl;
                    if (string.IsNullOrWhiteSpace(user.InstanceUrl))
                    {
                        // When no instance URL is returned, fall back to the server URL
                        user.InstanceUrl = serverUrl;
                    }
                    _authList.Add(user);
                }
            }
        }

        internal static void RemoveAuthenticatedUser(string serverUrl, string username, string password)
        {
            lock (SyncObject) // Lock the collection object. This ensures that only one thing reads/mutates the store at a time
            {
                if (_authList == null)
                {
                    _authList = new List<DtoRespAuth>();
                }

                // Only the first matching entry is removed.
                var user = _authList.FirstOrDefault(c => c.CacheUsername.IsNotNullAndIsEqualTo(username) && c.CachePassword.IsNotNullAndIsEqualTo(password) && c.CacheServerUrl.IsNotNullAndIsEqualTo(serverUrl));
                if (user != null)
                {
                    _authList.Remove(user);
                }
            }
        }

        /// <summary>
        /// Matches on the cached access token and the server URL recorded by AddAuthenticatedUser,
        /// so an entry can be dropped without the username and password.
        /// </summary>
        internal static void RemoveAuthenticatedUser(string accessToken, string serverUrl)
        {
            lock (SyncObject) // Lock the collection object. This ensures that only one thing reads/mutates the store at a time
            {
                if (_authList == null)
                {
                    _authList = new List<DtoRespAuth>();
                }

                var user = _authList.FirstOrDefault(c => c.AccessToken.IsNotNullAndIsEqualTo(accessToken) && c.CacheServerUrl.IsNotNullAndIsEqualTo(serverUrl));
                if (user != null)
                {
                    _authList.Remove(user);
                }
            }
        }

        #endregion
    }
}
