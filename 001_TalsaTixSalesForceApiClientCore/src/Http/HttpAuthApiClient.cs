/*
 * Authenticates against the SalesForce service in one of two ways and keeps the resulting session
 * details on the client. ApiLoginAsync posts an OAuth password-grant form, deserialises the JSON
 * reply, and on success stores the token, user id, user name and the returned instance URL.
 * SoapLoginAsync posts a hand-built SOAP login envelope and reads the session and user ids out of
 * the raw XML reply by string search, raising an auth exception when a fault string is present.
 * Both post to whatever InstanceUrl holds at call time, so it must be the login endpoint before
 * either method is called.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Dtos;
using TalsaTix.SalesForce.Api.Client.Core.Exceptions;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Http
{
    internal sealed class HttpAuthApiClient : HttpBaseApiClient, IHttpAuthApiClient
    {
        public HttpAuthApiClient(string instanceUrl, HttpClient httpClient, bool disposeHttpClient)
            : base(instanceUrl, httpClient, disposeHttpClient)
        {
            // Starts every session field as null so callers can tell that no login has succeeded
            // yet.
            Initialise();
        }

        #region Initialise
        private void Initialise()
        {
            Username = null;
            AuthToken = null;
            UserId = null;
        }
        #endregion

        ~HttpAuthApiClient()
        {
            Dispose(false);
        }

        #region Public Properties
        public string Username { get; set; }
        public string AuthToken { get; set; }
        public string UserId { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// When configureAwait is false, the awaits below do not resume on the caller's
        /// synchronisation context.
        /// </summary>
        public async Task<DtoRespAuth> ApiLoginAsync(string username, string password, string clientId,
            string clientSecret, bool configureAwait)
        {
            #region Validate Input
            if (string.IsNullOrWhiteSpace(InstanceUrl)) throw new ArgumentNullException("InstanceUrl");
            // Only absolute URLs pass, because the request below builds its Uri straight from
            // InstanceUrl.
            if (!Uri.IsWellFormedUriString(InstanceUrl, UriKind.Absolute)) throw new FormatException("InstanceUrl");
            if (string.IsNullOrWhiteSpace(username)) throw new ArgumentNullException("username");
            if (string.IsNullOrWhiteSpace(password)) throw new ArgumentNullException("password");
            if (string.IsNullOrWhiteSpace(clientId)) throw new ArgumentNullException("clientId");
            if (string.IsNullOrWhiteSpace(clientSecret)) throw new ArgumentNullException("clientSecret");
            #endregion

            #region Configure Request
            // The password grant sends all five values as an application/x-www-form-urlencoded
            // body.
            var httpContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string,string>("grant_type","password"),
                new KeyValuePair<string,string>("client_id",clientId),
                new KeyValuePair<string,string>("client_secret",clientSecret),
                new KeyValuePair<string,string>("username",username),
                new KeyValuePair<string,string>("password",password)
            });

            var postRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(InstanceUrl),
                Content = httpContent
            };
            postRequest.Headers.UserAgent.ParseAdd("TalsaTix.SalesForce.Api.Client" + "/" + ApiVersion);
            #endregion

            #region Send Request
            var httpResponseTask = await HttpApiClient.SendAsync(postRequest).ConfigureAwait(configureAwait);

            var httpResponse = httpResponseTask;
            var content = await httpResponseTask.Content.ReadAsStringAsync().ConfigureAwait(configureAwait);
            #endregion

            #region Handle Response
            // Any non-2xx status takes the error branch, which expects a JSON error body rather
            // than a token.
            if (httpResponse.IsSuccessStatusCode)
            {
                var respAuthDto = JsonConvert.DeserializeObject<DtoRespAuth>(content);

                // Replaces the login endpoint with the instance URL from the reply, so a later
                // login on this client posts to that address instead.
                InstanceUrl = respAuthDto.InstanceUrl;
                Username = username;
                AuthToken = respAuthDto.AccessToken;
                UserId = respAuthDto.Id;

                return respAuthDto;
            }
            else
            {
                var errorDto = JsonConvert.DeserializeObject<DtoRespAuthError>(content);

                // The error code, its description and the HTTP status travel together in the
                // exception.
                throw new SalesForceAuthException(errorDto.Error, errorDto.ErrorDescription, httpResponse.StatusCode);
            }
            #endregion
        }

        public async Task<DtoRespAuth> SoapLoginAsync(string username, string password, string clientId,
            string organizationId, bool configureAwait)
        {
            #region Validate request
            if (string.IsNullOrWhiteSpace(InstanceUrl)) throw new ArgumentNullException("InstanceUrl");
            if (!Uri.IsWellFormedUriString(InstanceUrl, UriKind.Absolute)) throw new FormatException("InstanceUrl");
            if (string.IsNullOrWhiteSpace(username)) throw new ArgumentNullException("username");
            if (string.IsNullOrWhiteSpace(password)) throw new ArgumentNullException("password");
            if (string.IsNullOrWhiteSpace(clientId)) throw new ArgumentNullException("clientId");
            if (string.IsNullOrWhiteSpace(organizationId)) throw new ArgumentNullException("organizationId");
            #endregion

            #region Configure Request
            // These go on the shared HttpClient's defaults, so they are also sent with every later
            // request made through it.
            HttpApiClient.DefaultRequestHeaders.UserAgent.ParseAdd("TalsaTix.SalesForce.Api.Client" + "/" + ApiVersion);
            HttpApiClient.DefaultRequestHeaders.Add("SOAPAction", "");

            var httpContent = new StringContent(GetLoginMessageBody(username, password, clientId, organizationId),
                Encoding.UTF8, "text/xml");

            var postRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(InstanceUrl),
                Content = httpContent,
            };
            postRequest.Headers.UserAgent.ParseAdd("TalsaTix.SalesForce.Api.Client" + "/" + ApiVersion);
            #endregion

            #region Send Request
            var httpResponseTask = await HttpApiClient.SendAsync(postRequest).ConfigureAwait(configureAwait);
            var httpResponse = httpResponseTask;
            var content = await httpResponseTask.Content.ReadAsStringAsync().ConfigureAwait(configureAwait);
            #endregion

            // No status check happens here; a SOAP fault is detected from the body, and unlike
            // ApiLoginAsync the session properties are left unchanged.
            return GetUserAuthResponse(content, httpResponse.StatusCode);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each caller-supplied value passes through EscapeXml before being placed between tags, so
        /// markup characters in a password or name stay text inside the envelope.
        /// </summary>
        private string GetLoginMessageBody(string username, string password, string clientId, string organizationId)
        {
            var sb = new StringBuilder();

            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            sb.Append("<x:Envelope xmlns:x=\"http://schemas.xmlsoap.org/soap/envelope/\" ");
            sb.Append(" xmlns:urn1=\"urn:partner.soap.sforce.com\">");
            sb.Append("<x:Header>");
            sb.Append("<urn1:LoginScopeHeader>");
            sb.AppendFormat("<urn1:organizationId>{0}</urn1:organizationId>", EscapeXml(organizationId));
            sb.Append("</urn1:LoginScopeHeader>");
            sb.Append("<urn1:CallOptions>");
            sb.AppendFormat("<urn1:client>{0}</urn1:client>", EscapeXml(clientId));
            sb.Append("<urn1:defaultNamespace >?</urn1:defaultNamespace>");
            sb.Append("</urn1:CallOptions>");
            sb.Append("</x:Header>");
            sb.Append("<x:Body>");
            sb.Append("<urn1:login>");
            sb.AppendFormat("<urn1:username>{0}</urn1:username>", EscapeXml(username));
            sb.AppendFormat("<urn1:password>{0}</urn1:password>", EscapeXml(password));
            sb.Append("</urn1:login>");
            sb.Append("</x:Body>");
            sb.Append("</x:Envelope>");

            return sb.ToString();
        }

        private static string EscapeXml(string value)
        {
            // Null and empty strings come back unchanged.
            if (string.IsNullOrEmpty(value)) return value;

            // Ampersand is replaced first so the entities added by the later replacements are not
            // escaped again; for example "a&<b" becomes "a&amp;&lt;b".
            return value.Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&apos;");
        }

        /// <summary>
        /// Returns silently when no fault tag exists; otherwise it extracts the text between the
        /// opening and closing faultstring tags and throws InvalidLogin with the HTTP status.
        /// </summary>
        private void CheckForErrorResponse(string xml, HttpStatusCode statusCode)
        {
            var tagsToSearch = new[] {"<faultstring>"};
            string faultstring = null;

            if (!xml.ContainsIgnoreCase(tagsToSearch[0])) return;

            foreach (var tag in tagsToSearch)
            {
                var startElementIndex = xml.IndexOf(tag, StringComparison.OrdinalIgnoreCase);
                faultstring = xml.Substring(
                    startElementIndex + tag.Length,
                    xml.IndexOf(tag.Insert(1, "/"), StringComparison.OrdinalIgnoreCase) - (startElementIndex + tag.Length));
            }

            if (!string.IsNullOrWhiteSpace(faultstring))
                throw new SalesForceAuthException(SalesForceEnums.ErrorType.InvalidLogin, faultstring, statusCode);
        }

        private DtoRespAuth GetUserAuthResponse(string xml, HttpStatusCode statusCode)
        {
            // Runs first so a fault reply throws before any id parsing is attempted.
            CheckForErrorResponse(xml, statusCode);

            var tagsToSearch = new[] {"<sessionId>", "<userId>"};
            var respAuthDto = new DtoRespAuth();

            foreach (var tag in tagsToSearch)
            {
                var startElementIndex = xml.IndexOf(tag, StringComparison.OrdinalIgnoreCase);
                // For "<sessionId>abc</sessionId>" the value starts at 11, the closing tag sits at
                // 14, so the length is 3 and the value is "abc".
                var value = xml.Substring(
                    startElementIndex + tag.Length,
                    xml.IndexOf(tag.Insert(1, "/"), StringComparison.OrdinalIgnoreCase) - (startElementIndex + tag.Length));

                // Each tag contains only itself among the two, so the session id goes to
                // AccessToken and the user id to Id.
                if (tag.ContainsIgnoreCase(tagsToSearch[0]))
                    respAuthDto.AccessToken = value;

                if (tag.ContainsIgnoreCase(tagsToSearch[1]))
                    respAuthDto.Id = value;
            }

            return respAuthDto;
        }
        #endregion
    }
}
