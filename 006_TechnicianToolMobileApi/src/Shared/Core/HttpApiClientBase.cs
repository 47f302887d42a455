/*
 * Builds JSON HTTP requests to a configured server and turns the replies into typed objects or
 * exceptions. Every public Submit method follows the same path: SetupRequest builds the request,
 * the shared _httpClient sends it, CheckForErrorResponse runs when processErrors is true, and the
 * generic variants then deserialize the reply body. SetupRequest joins the server URL with the
 * route path, maps the verb, serializes any body and merges the server's default headers. The
 * variants differ in three ways: whether they send a body, whether they return a result, and
 * whether their awaits use ConfigureAwait(false).
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TechnicianTool.Mobile.Api.Shared.Exceptions;
using TechnicianTool.Mobile.Api.Shared.Routes;

namespace TechnicianTool.Mobile.Api.Shared.Core
{
    public abstract class HttpApiClientBase
    {
        public static HttpMessageHandler Handler;
        /// <summary>
        /// Supplied by the caller or created in the constructor, then reused for every request this
        /// instance sends.
        /// </summary>
        protected HttpClient _httpClient;
        /// <summary>
        /// Parsed once and added as the Accept header of every request SetupRequest builds.
        /// </summary>
        readonly MediaTypeWithQualityHeaderValue _mediaTypeWithQualityHeaderValue;
        protected HttpMessageHandler _httpMessageHandler;

        /// <summary>
        /// Passing null makes the other constructor create a new HttpClient.
        /// </summary>
        protected HttpApiClientBase()
            : this(null)
        { }

        protected HttpApiClientBase(HttpClient httpClient)
        {
            _mediaTypeWithQualityHeaderValue =
                MediaTypeWithQualityHeaderValue.Parse("application/json");
            _httpClient = httpClient ?? new HttpClient();
        }

        /// <summary>
        /// Sends and receives the same type by delegating with TIn and TOut both set to T.
        /// </summary>
        public async Task<T> SubmitRequestAsync<T>(ServerDetail sever, RouteDefinition route, T data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true,
            IDictionary<string, string> headers = null)
            where T : class
        {
            return await SubmitRequestAsync<T, T>(sever, route, data, parameters, processErrors, headers);
        }

        public async Task<TOut> SubmitRequestAsync<TIn, TOut>(ServerDetail sever, RouteDefinition route,
            TIn data = null, IDictionary<string, string> parameters = null, bool processErrors = true,
            IDictionary<string, string> headers = null)
            where TIn : class
            where TOut : class
        {
            // SetupRequest throws before any network call if the server has no URL or the route
            // verb is not one of the four mapped ones.
            var request = SetupRequest(sever, route, data, parameters, headers);
            
            HttpResponseMessage response;
            try
            {
                // Both catch blocks only read the message and rethrow with the original stack, so
                // callers see the exception SendAsync raised.
                response = await _httpClient.SendAsync(request);
            }
            catch (System.InvalidOperationException ex)
            {
                string exStr = ex.Message;
                throw;
            }
            catch (System.Exception ex)
            {
                string exStr = ex.Message;
                throw;
            }
            // With processErrors false, a non-success reply body is still deserialized as TOut.
            if (processErrors) await CheckForErrorResponse(response);

            var responseData = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);

            // A null or empty body yields null, since TOut is a class; otherwise Newtonsoft parses
            // it and throws on malformed JSON.
            return !String.IsNullOrEmpty(responseData) ? JsonConvert.DeserializeObject<TOut>(responseData) : default(TOut);
        }

        /// <summary>
        /// Sends a request with no body and ignores the reply body; ConfigureAwait(false) means the
        /// continuations do not resume on the caller's context.
        /// </summary>
        public async Task SubmitRequest(ServerDetail sever, RouteDefinition route, IDictionary<string, string> parameters = null,
            bool processErrors = true, IDictionary<string, string> headers = null)
        {
            var request = SetupRequest(sever, route, null, parameters, headers);

            var response = await _httpClient.SendAsync(request).ConfigureAwait(continueOnCapturedContext: false);

            if (processErrors) await CheckForErrorResponse(response).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Same as the non-generic SubmitRequest, except that its awaits resume on the captured
        /// context.
        /// </summary>
        public async Task SubmitRequestAsync(ServerDetail sever, RouteDefinition route, IDictionary<string, string> parameters = null,
            bool processErrors = true, IDictionary<string, string> headers = null)
        {
            var request = SetupRequest(sever, route, null, parameters, headers);

            var response = await _httpClient.SendAsync(request);

            if (processErrors) await CheckForErrorResponse(response);
        }

        public async Task<T> SubmitRequest<T>(ServerDetail sever, RouteDefinition route, T data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null)
            where T : class
        {
            return await SubmitRequest<T, T>(sever, route, data, parameters, processErrors, headers).ConfigureAwait(continueOnCapturedContext:false);
        }

        /// <summary>
        /// Same pipeline as SubmitRequestAsync&lt;TIn, TOut&gt;, but every await uses
        /// ConfigureAwait(false) and there are no catch blocks around SendAsync.
        /// </summary>
        public async Task<TOut> SubmitRequest<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true, 
            IDictionary<string, string> headers = null)
            where TIn : class
            where TOut : class
        {
            var request = SetupRequest(sever, route, data, parameters, headers);

            var response = await _httpClient.SendAsync(request).ConfigureAwait(continueOnCapturedContext:false);


            if (processErrors) await CheckForErrorResponse(response).ConfigureAwait(continueOnCapturedContext:false);

            var responseData = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext:false);

            return !String.IsNullOrEmpty(responseData) ? JsonConvert.DeserializeObject<TOut>(responseData) : default(TOut);
        }

        internal HttpRequestMessage SetupRequest(ServerDetail sever, RouteDefinition route, object data = null,
                                                 IDictionary<string, string> parameters = null,
                                                 IDictionary<string, string> headers = null)
        {
            // A null server or a blank URL fails with a plain Exception.
            if (sever == null || String.IsNullOrEmpty(sever.Url))
                throw new Exception("API host not set");

            var path = route.ToUri(parameters, true);
            string requestUri;
            if (!string.IsNullOrEmpty(path))
            {
                requestUri = $"{sever.Url.TrimEnd('/')}/{path.TrimStart('/')}";
            }
            else
            {
                // An empty path sends the request to the server URL unchanged.
                requestUri = sever.Url;
            }

            var request = new HttpRequestMessage(ToHttpMethod(route.Verb), requestUri);

            if (data != null)
            {
                request.Headers.Accept.Add(_mediaTypeWithQualityHeaderValue);
                // Null properties are left out of the JSON body rather than sent as null.
                var json = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                });
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
                request.Content = content;
            }
            else
            {
                request.Headers.Accept.Add(_mediaTypeWithQualityHeaderValue);
            }

            // Server headers are added into a copy, so the caller's dictionary is left as it was;
            // a header the caller already gives is kept.
            if (sever.Headers != null)
            {
                headers = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
                foreach (var key in sever.Headers.Keys)
                {
                    if (!headers.ContainsKey(key))
                    {
                        headers.Add(key, sever.Headers[key]);
                    }
                }
            }

            // Names that belong on content, such as Content-Type, make HttpRequestHeaders.Add
            // throw InvalidOperationException.
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            return request;
        }


        /// <summary>
        /// Reads the body first so that it can be put into any exception. 401 becomes
        /// UnauthenticatedException and 403 becomes UnauthorisedException. Any other non-success
        /// status becomes GenericMobileApiException, with the body wrapped as the inner exception.
        /// A success status returns without throwing.
        /// </summary>
        private async Task CheckForErrorResponse(HttpResponseMessage response)
        {
            var restError = string.Format("A \"{0}\" request to \"{1}\" failed. ",
                response.RequestMessage.Method,
                response.RequestMessage.RequestUri);

            var data = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
            // Any body containing "Validation Error" marks the error as a validation error; the
            // category is only used for non-success statuses other than 401 and 403.
            MobileExeceptionType exceptionType = data.Contains("Validation Error") ?
                            MobileExeceptionType.ValidationException :
                            MobileExeceptionType.GeneralException;

            if (!response.IsSuccessStatusCode)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized) throw new UnauthenticatedException(data);

                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden) throw new UnauthorisedException(data);

                throw new GenericMobileApiException(exceptionType, restError, new Exception(data), restError, response.ReasonPhrase);
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "get" or "PATCH" throws.
        /// </summary>
        private static HttpMethod ToHttpMethod(string method)
        {
            switch (method)
            {
                case "GET":
                    return HttpMethod.Get;

                case "POST":
                    return HttpMethod.Post;

                case "PUT":
                    return HttpMethod.Put;

                case "DELETE":
                    return HttpMethod.Delete;

                default:
                    throw new Exception("Http method not supported");
            }
        }
    }
}
