using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace TechnicianTool.Mobile.Api.Common.Core
{
    /// <summary>
    /// This class handles the baseline Http operations that our talsatix service clients use to talk to the API
    /// </summary>
    public class TalsaTixHttpClient : HttpApiClientBase
    {
        /// <summary>
        /// The token is sent under both header names; x-auth is the same value as
        /// RequestpHeaderKeys.PriratorAuthTokenKey.
        /// </summary>
        const string AuthHeader1 = "auth";
        const string AuthHeader2 = "x-auth";
        
        readonly string _authToken;

        /// <summary>
        /// Calls the base constructor with no client, so each instance creates its own HttpClient.
        /// </summary>
        public TalsaTixHttpClient(string authToken)
        {
            _authToken = authToken;
        }
        
        public IDictionary<string, string> Headers
        {
            // Every read resets both auth entries to the current token; a blank token never adds
            // them.
            get
            {
                if (_headers == null)
                {
                    _headers = new ConcurrentDictionary<string, string>();
                }

                if (string.IsNullOrWhiteSpace(_authToken))
                {
                    return _headers;
                }

                if (!_headers.ContainsKey(AuthHeader1))
                {
                    _headers.Add(AuthHeader1, _authToken);
                }
                else
                {
                    _headers[AuthHeader1] = _authToken;
                }

                if (!_headers.ContainsKey(AuthHeader2))
                {
                    _headers.Add(AuthHeader2, _authToken);
                }
                else
                {
                    _headers[AuthHeader2] = _authToken;
                }

                return _headers;
            }
        }

        private IDictionary<string, string> _headers;
    }
}
