/*
 * Sends JSON requests to a server over a RouteDefinition and reads the reply. SetupRequest builds
 * the HttpRequestMessage: it joins the URL, serializes the body and merges the headers. The
 * message then goes through the shared _httpClient. When processErrors is true,
 * CheckForErrorResponse turns failing statuses into exceptions, and the body is then deserialized
 * into TOut. The single-type overloads forward to the two-type ones with TIn = TOut. The overloads
 * named SubmitRequest add ConfigureAwait(false) to their awaits, while the SubmitRequestAsync
 * overloads do not on the send.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TechnicianTool.Mobile.Api.Common.Exceptions;
using TechnicianTool.Mobile.Api.Common.Models;
using TechnicianTool.Mobile.Api.Common.Routes;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace TechnicianTool.Mobile.Api.Common.Core
{
    /// <summary>
    /// This class handles the baseline Http operations that our service clients use to talk to the API
    /// </summary>
    public abstract class HttpApiClientBase
    {
        public static HttpMessageHandler Handler;

        /// <summary>
        /// Every request from this instance goes through this client; it is either injected or
        /// created once in the constructor.
        /// </summary>
        protected HttpClient _httpClient;
        /// <summary>
        /// Parsed once and added as the Accept header of every request SetupRequest builds, with or
        /// without a body.
        /// </summary>
        readonly MediaTypeWithQualityHeaderValue _mediaTypeWithQualityHeaderValue;
        protected HttpMessageHandler _httpMessageHandler;

        /// <summary>
        /// Chains with null, so a fresh HttpClient is created; derived classes that call no other
        /// constructor land here.
        /// </summary>
        protected HttpApiClientBase() : this(null)
        { }

        protected HttpApiClientBase(HttpClient httpClient)
        {
            _mediaTypeWithQualityHeaderValue = MediaTypeWithQualityHeaderValue.Parse("application/json");
            _httpClient = httpClient ?? new HttpClient();
        }

        /// <summary>
        /// Submits a request for download to the API endpoint identified by the route and sever
        /// </summary>
        public async Task<T> SubmitRequestAsync<T>(ServerDetail sever, RouteDefinition route, T data = null, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken)) where T : class
        {
            // Uses one type for both the body sent and the object read back.
            return await SubmitRequestAsync<T, T>(sever, route, data, parameters, processErrors, headers, cancellationToken);
        }

        /// <summary>
        /// Submits a request for download to the API endpoint identified by the route and sever and returns the converted data type
        /// </summary>
        public async Task<TOut> SubmitRequestAsync<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken)) where TIn : class where TOut : class
        {
            // Building the request first means a missing server URL or an unsupported verb throws
            // before any network call.
            HttpRequestMessage request = SetupRequest(sever, route, data, parameters, headers);
            HttpResponseMessage response;
            // Both handlers rethrow the caught exception, so send failures and cancellations reach
            // the caller without being wrapped.
            try
            {
                response = await _httpClient.SendAsync(request, cancellationToken);
            }
            catch (InvalidOperationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
            // With processErrors false, a failing response's body is still deserialized as if it
            // were a TOut.
            if (processErrors)
            {
                await CheckForErrorResponse(response);
            }
            string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // An empty body gives null without calling the deserializer, so a 204-style reply
            // yields null rather than an exception.
            return !string.IsNullOrEmpty(json) ? JsonConvert.DeserializeObject<TOut>(json) : null;
        }

        /// <summary>
        /// Submits a request for download to the API endpoint identified by the route and sever and does not return any data from the API call
        /// </summary>
        public async Task SubmitRequest(ServerDetail sever, RouteDefinition route, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No data is passed, so the request has no body, and the response content is only read
            // when processErrors is true.
            HttpRequestMessage request = SetupRequest(sever, route, null, parameters, headers);
            HttpResponseMessage response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (processErrors)
                await CheckForErrorResponse(response).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Submits a request for download to the API endpoint identified by the route and sever and does not return any data from the API call
        /// </summary>
        public async Task SubmitRequestAsync(ServerDetail sever, RouteDefinition route, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same as SubmitRequest without a result, but the awaits resume on the captured
            // context.
            HttpRequestMessage request = SetupRequest(sever, route, null, parameters, headers);
            HttpResponseMessage response = await _httpClient.SendAsync(request, cancellationToken);
            if (processErrors)
            {
                await CheckForErrorResponse(response);
            }
        }

        /// <summary>
        /// Submits a request for download to the API endpoint identified by the route and sever
        /// </summary>
        public async Task<T> SubmitRequest<T>(ServerDetail sever, RouteDefinition route, T data = null, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken)) where T : class
        {
            return await SubmitRequest<T, T>(sever, route, data, parameters, processErrors, headers, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Submits a request for download to the API endpoint identified by the route and sever and returns the converted data type
        /// </summary>
        public async Task<TOut> SubmitRequest<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken)) where TIn : class where TOut : class
        {
            // Same steps as SubmitRequestAsync<TIn, TOut>, with ConfigureAwait(false) on every
            // await.
            HttpRequestMessage request = SetupRequest(sever, route, data, parameters, headers);
            HttpResponseMessage response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (processErrors)
                await CheckForErrorResponse(response).ConfigureAwait(false);
            string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return !string.IsNullOrEmpty(json) ? JsonConvert.DeserializeObject<TOut>(json) : null;
        }

        /// <summary>
        /// Joins the server Url and the route path with exactly one slash, trimming the '/' at each
        /// side. For example, 'base/' and '/items' give 'base/items'. When the route yields an
        /// empty string, the server Url is used alone.
        /// </summary>
        internal HttpRequestMessage SetupRequest(ServerDetail sever, RouteDefinition route, object data = null, IDictionary<string, string> parameters = null, IDictionary<string, string> headers = null)
        {
            //set up the base uri
            if (sever == null || string.IsNullOrEmpty(sever.Url))
            {
                // A plain Exception, not one of the mobile API exception types.
                throw new Exception("API host not set");
            }

            //Get the route
            string uri = route.ToUri(parameters, true);

            //If the uri has no route data, we treat just the uri as having the route data we need
            string fullUri = !string.IsNullOrEmpty(uri) ? string.Format("{0}/{1}", sever.Url.TrimEnd('/'), uri.TrimStart('/')) : sever.Url;
            //Create the http request message
            HttpRequestMessage message = new HttpRequestMessage(ToHttpMethod(route.Verb), fullUri);
            // Null properties are left out of the JSON body. The content is sent as UTF-8 with
            // type application/json.
            if (data != null)
            {
                message.Headers.Accept.Add(_mediaTypeWithQualityHeaderValue);
                HttpContent content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None,
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore}), System.Text.Encoding.UTF8, "application/json");
                message.Content = content;
            }
            else
            {
                message.Headers.Accept.Add(_mediaTypeWithQualityHeaderValue);
            }
            // The caller's dictionary is copied before merging, so the caller's instance is never
            // modified.
            if (sever.Headers != null )
            {
                headers = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
                foreach (var serverHeader in sever.Headers.Keys)
                {
                    if (headers == null)
                    {
                        headers = new Dictionary<string, string>();
                    }

                    // Caller headers win over server headers with the same key. For example,
                    // caller {auth: A} merged with server {auth: B, k: v} gives {auth: A, k: v}.
                    if (!headers.ContainsKey(serverHeader))
                    {
                        headers.Add(serverHeader, sever.Headers[serverHeader]);
                    }
                }
            }

            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // These go on the request headers, not the content headers, so a content
                    // header name such as Content-Type makes Headers.Add throw.
                    message.Headers.Add(header.Key, header.Value);
                }
            }
            return message;
        }

        /// <summary>
        /// Reads the body before checking the status, so the caller reads the same content a second
        /// time. This works because SendAsync buffers the response content by default.
        /// </summary>
        async Task CheckForErrorResponse(HttpResponseMessage response)
        {
            // Only used as the message of the generic exception below.
            var restError = string.Format("A \"{0}\" request to \"{1}\" failed. ",
                response.RequestMessage.Method, response.RequestMessage.RequestUri);
            var c = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // A plain substring test on the raw body. It only affects the type given to
            // GenericMobileApiException, because 401 and 403 are handled first.
            MobileExeceptionType errorType = c.Contains("Validation Error")
                ? MobileExeceptionType.ValidationException
                : MobileExeceptionType.GeneralException;

            if (!response.IsSuccessStatusCode)
            {
                // 401 maps to UnauthenticatedException and 403 to UnauthorisedException, each
                // carrying the raw body. Any other non-success status falls through to the generic
                // exception, and a success status returns without throwing.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new UnauthenticatedException(c);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new UnauthorisedException(c);
                }

                throw new GenericMobileApiException(errorType, restError, new Exception(c), restError, response.ReasonPhrase);
            }
        }
        
        /// <summary>
        /// The match is exact and case-sensitive against the HttpVerbs constants, so a verb such as
        /// "get" or "PATCH" reaches the default branch.
        /// </summary>
        static HttpMethod ToHttpMethod(string method)
        {
            switch (method)
            {
                case Constants.HttpVerbs.GET:
                    return HttpMethod.Get;
                
                case Constants.HttpVerbs.POST:
                    return HttpMethod.Post;
                
                case Constants.HttpVerbs.PUT:
                    return HttpMethod.Put;

                case Constants.HttpVerbs.DELETE:
                    return HttpMethod.Delete;

                default:
                    throw new Exception("Http method not supported");
            }
        }

    }
}
