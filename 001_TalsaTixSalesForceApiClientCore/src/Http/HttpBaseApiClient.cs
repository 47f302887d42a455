/*
 * Base for the HTTP clients: holds the instance URL and the HttpClient they share, and implements
 * the dispose pattern that releases that HttpClient only when asked to.
 */
using System;
using System.Net.Http;

namespace TalsaTix.SalesForce.Api.Client.Core.Http
{
    internal abstract class HttpBaseApiClient
    {
        #region Private Fields
        private bool _isDisposed;
        #endregion

        #region ctor & Destructor
        internal HttpBaseApiClient(string instanceUrl, HttpClient httpClient, bool disposeHttpClient)
        {
            InstanceUrl = instanceUrl;
            DisposeHttpClient = disposeHttpClient;
            // A null client is replaced with a new one, so HttpApiClient is non-null until
            // disposal.
            HttpApiClient = httpClient == null ? new HttpClient() : httpClient;
        }

        ~HttpBaseApiClient()
        {
            Dispose(false);
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, including one from a finalizer, do nothing.
            if (_isDisposed) return;

            if (disposing)
            {
                ReleaseManagedResources();
            }

            ReleaseUnmangedResources();

            _isDisposed = true;
        }

        protected virtual void ReleaseManagedResources()
        {
            try
            {
                // A caller-owned client stays open unless DisposeHttpClient is true.
                if (DisposeHttpClient) HttpApiClient.Dispose();
            }
            catch (Exception ex)
            {
                var exception = ex.Message;
            }
            finally
            {
                // Cleared whether or not disposal threw, so a disposed instance no longer holds
                // the client.
                HttpApiClient = null;
            }
        }

        protected virtual void ReleaseUnmangedResources()
        {
        }
        #region Constants
        protected static string ApiVersion { get { return "v43.0"; } }
        #endregion
        #endregion

        #region Public Properties
        public HttpClient HttpApiClient { get; set; }
        public string InstanceUrl { get; set; }
        public bool DisposeHttpClient { get; set; }
        #endregion
    }
}
