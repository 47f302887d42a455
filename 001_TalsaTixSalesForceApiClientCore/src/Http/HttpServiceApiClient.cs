/*
 * Sends authenticated REST requests for one instance and turns the response bodies into DTOs with
 * Newtonsoft.Json. Each public call builds a url suffix and passes it to SendAsync, which reads
 * the body as text. GetImageBodyAsync instead calls SendRequestAsync directly so it can read
 * bytes. SendRequestAsync alone builds the request message, adds the headers and turns a
 * non-success status into a SalesForceException, so no public method has to check status codes.
 * Record writes use DtoJsonContent with a create or update contract resolver, and Apex REST posts
 * use ServiceJsonContent. The sObject and query helpers are thin wrappers that only format paths.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Dtos;
using TalsaTix.SalesForce.Api.Client.Core.Exceptions;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalsaTix.SalesForce.Api.Client.Core.Http
{
    /// <summary>
    /// REST calls against one signed-in instance: the members of IHttpServiceApiClient that the
    /// client base uses. Every request carries the session token as a bearer token; relative url
    /// suffixes resolve against InstanceUrl through SalesForceUrlUtils.FormatUrl.
    /// </summary>
    internal sealed class HttpServiceApiClient : HttpBaseApiClient
    {
        public HttpServiceApiClient(string instanceUrl, string authToken, HttpClient httpClient, bool disposeHttpClient)
            : base(instanceUrl, httpClient, disposeHttpClient)
        {
            // The token is settable and is read each time a request is built, so a new value
            // applies to every later call on this instance.
            AuthToken = authToken;
        }

        public string AuthToken { get; set; }

        #region Public Methods
        public async Task<T> HttpGetAsync<T>(string urlSuffix, bool configureAwait = true)
        {
            // Null content means the GET carries no body. The text is deserialized straight into
            // T, so an unexpected shape surfaces as default values or a JsonException, not as an
            // HTTP error.
            var content = await SendAsync(HttpMethod.Get, urlSuffix, null, configureAwait).ConfigureAwait(configureAwait);
            return JsonConvert.DeserializeObject<T>(content);
        }

        public async Task<T> HttpPostRestApiAsync<T>(string apiName, object inputObject, bool configureAwait = true)
        {
            // apiName is appended unescaped; for example TechnicianCheckIn becomes
            // services/apexrest/TechnicianCheckIn before FormatUrl resolves it against the
            // instance.
            var content = await SendAsync(HttpMethod.Post, "services/apexrest/" + apiName,
                new ServiceJsonContent(inputObject), configureAwait).ConfigureAwait(configureAwait);
            return JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>
        /// An update answers 204 with no body, which reads as a success for the record in the url.
        /// </summary>
        public async Task<DtoRespSuccess> HttpPatchAsync(object inputObject, string urlSuffix, bool configureAwait = true)
        {
            // The verb is built from its name string. The body goes through the updateable
            // resolver, so only the fields that resolver admits are sent.
            var content = await SendAsync(new HttpMethod("PATCH"), urlSuffix,
                new DtoJsonContent(inputObject, new DtoUpdateableContractResolver()), configureAwait).ConfigureAwait(configureAwait);
            // Example: a blank body for sobjects/Case/5001 yields a success whose Id is 5001, the
            // text after the last slash. If the suffix has no slash, LastIndexOf gives -1 and the
            // whole suffix becomes the Id.
            return string.IsNullOrWhiteSpace(content)
                ? new DtoRespSuccess(true) { Id = urlSuffix.Substring(urlSuffix.LastIndexOf('/') + 1) }
                : JsonConvert.DeserializeObject<DtoRespSuccess>(content);
        }

        public async Task<bool> HttpDeleteAsync(string urlSuffix, bool configureAwait = true)
        {
            // The body is read and discarded. Returning true is sound because any failure status
            // has already thrown inside SendRequestAsync.
            await SendAsync(HttpMethod.Delete, urlSuffix, null, configureAwait).ConfigureAwait(configureAwait);
            return true;
        }

        public Task<DtoQueryResult<T>> QueryAsync<T>(string query, bool configureAwait = true)
        {
            // The SOQL is percent-encoded with EscapeDataString so spaces and quotes survive in
            // the q parameter; for example SELECT Id FROM Case becomes SELECT%20Id%20FROM%20Case.
            return HttpGetAsync<DtoQueryResult<T>>("query?q=" + Uri.EscapeDataString(query), configureAwait);
        }

        public Task<DtoQueryResult<T>> QueryContinuationAsync<T>(string nextRecordsUrl, bool configureAwait = true)
        {
            // Unlike QueryAsync, the url is not prefixed with query?q=; it goes to FormatUrl
            // unchanged.
            return HttpGetAsync<DtoQueryResult<T>>(nextRecordsUrl, configureAwait);
        }

        /// <summary>
        /// Every page of a query, following nextRecordsUrl until the result says it is done.
        /// </summary>
        public async Task<List<T>> QueryAllPagesAsync<T>(string query, bool configureAwait = true)
        {
            var result = await QueryAsync<T>(query, configureAwait).ConfigureAwait(configureAwait);
            // Copies the first page. A null Records list is treated as empty, so the loop always
            // has a list to extend.
            var records = new List<T>(result.Records ?? new List<T>());
            // Both checks are needed: a page not marked Done but carrying no next url would
            // otherwise request a blank suffix. A result spread over three pages makes one initial
            // query and two continuation calls.
            while (!result.Done && !string.IsNullOrWhiteSpace(result.NextRecordsUrl))
            {
                result = await QueryContinuationAsync<T>(result.NextRecordsUrl, configureAwait).ConfigureAwait(configureAwait);
                records.AddRange(result.Records ?? new List<T>());
            }
            return records;
        }

        public Task<T> QueryByIdAsync<T>(string objectName, string recordId, bool configureAwait = true)
        {
            // objectName and recordId are inserted without escaping, giving for example
            // sobjects/Account/001A.
            return HttpGetAsync<T>(string.Format("sobjects/{0}/{1}", objectName, recordId), configureAwait);
        }

        public async Task<DtoRespSuccess> CreateAsync(string objectName, object record, bool configureAwait = true)
        {
            // The createable resolver drops fields that cannot be set on insert. The reply's Id is
            // the new record's id, which SaveRecordAsync in the client base relies on.
            var content = await SendAsync(HttpMethod.Post, string.Format("sobjects/{0}", objectName),
                new DtoJsonContent(record, new DtoCreateableContractResolver()), configureAwait).ConfigureAwait(configureAwait);
            return JsonConvert.DeserializeObject<DtoRespSuccess>(content);
        }

        public Task<DtoRespSuccess> UpdateAsync(string objectName, string recordId, object record, bool configureAwait = true)
        {
            return HttpPatchAsync(record, string.Format("sobjects/{0}/{1}", objectName, recordId), configureAwait);
        }

        public Task<bool> DeleteAsync(string objectName, string recordId, bool configureAwait = true)
        {
            return HttpDeleteAsync(string.Format("sobjects/{0}/{1}", objectName, recordId), configureAwait);
        }

        public Task<byte[]> GetAttachmentImageAsync(string recordId, bool configureAwait = true)
        {
            // Reads the Body of an Attachment by id and returns its raw bytes through the same
            // path as a queried Body url.
            return GetImageBodyAsync(string.Format("sobjects/Attachment/{0}/Body", recordId), configureAwait);
        }

        /// <summary>
        /// imageBody is the Body value a query returns: a url under /services/data.
        /// </summary>
        public async Task<byte[]> GetImageBodyAsync(string imageBody, bool configureAwait = true)
        {
            // Calls SendRequestAsync directly so the content can be read as bytes rather than
            // text; error statuses still throw there.
            var response = await SendRequestAsync(HttpMethod.Get, imageBody, null, configureAwait).ConfigureAwait(configureAwait);
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(configureAwait);
        }
        #endregion

        #region Private Methods
        private async Task<string> SendAsync(HttpMethod method, string urlSuffix, HttpContent content, bool configureAwait)
        {
            var response = await SendRequestAsync(method, urlSuffix, content, configureAwait).ConfigureAwait(configureAwait);
            return await response.Content.ReadAsStringAsync().ConfigureAwait(configureAwait);
        }

        /// <summary>
        /// A failed request throws a SalesForceException built from the first entry of the error
        /// array the service sends back.
        /// </summary>
        private async Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string urlSuffix, HttpContent content, bool configureAwait)
        {
            // FormatUrl combines the suffix with InstanceUrl and ApiVersion. Content is null for
            // GET and DELETE.
            var request = new HttpRequestMessage(method, SalesForceUrlUtils.FormatUrl(urlSuffix, InstanceUrl, ApiVersion)) { Content = content };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AuthToken);
            // The user agent is the library constant followed by a slash and ApiVersion.
            request.Headers.UserAgent.ParseAdd(Constants.SalesForce.UserAgent + "/" + ApiVersion);

            // The response is returned without being disposed so that callers can still read its
            // content.
            var response = await HttpApiClient.SendAsync(request).ConfigureAwait(configureAwait);
            if (response.IsSuccessStatusCode) return response;

            // On failure the body is read as text so it can feed the exception message.
            var error = await response.Content.ReadAsStringAsync().ConfigureAwait(configureAwait);
            DtoRespErrors errors = null;
            try
            {
                // A body that does not parse as DtoRespErrors, such as an HTML error page, throws
                // a JsonException. That exception is swallowed so the raw text can still be
                // reported below.
                errors = JsonConvert.DeserializeObject<DtoRespErrors>(error);
            }
            catch (JsonException)
            {
            }
            // Falls back to ErrorType.Unknown with the raw body, or with the reason phrase when
            // the body is blank. Only this path leaves out the status code.
            if (errors == null || errors.Count == 0)
                throw new SalesForceException(SalesForceEnums.ErrorType.Unknown, string.IsNullOrWhiteSpace(error) ? response.ReasonPhrase : error);
            // Only the first error is kept, even when the service returns several.
            throw new SalesForceException(errors[0].ErrorCode, errors[0].Message, response.StatusCode);
        }

        /// <summary>
        /// A record body written through one of the Dto contract resolvers, so only the fields
        /// marked createable (or updateable) are sent.
        /// </summary>
        private sealed class DtoJsonContent : ServiceJsonContent
        {
            /// <summary>
            /// Serializes with the given resolver up front and passes the finished JSON string to
            /// the ServiceJsonContent constructor.
            /// </summary>
            public DtoJsonContent(object value, IContractResolver resolver)
                : base(JsonConvert.SerializeObject(value, new JsonSerializerSettings { ContractResolver = resolver }))
            {
            }
        }
        #endregion
    }
}
