/*
 * Exposes the generic query, record fetch, create, update and delete operations of
 * ISalesForceApiQueryClient, plus image and attachment retrieval. Each call is forwarded to the
 * same-named SalesForceApiClientBase method with its arguments unchanged. Most operations come in
 * synchronous and asynchronous pairs, while the image and attachment members are asynchronous
 * only. The class holds no state of its own, so everything, including the HttpClient given at
 * construction, lives in the base.
 */
using TalsaTix.SalesForce.Api.Client.Core.Contracts;
using TalsaTix.SalesForce.Api.Client.Core.Impl;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalsaTix.SalesForce.Api.Client.Mobile
{
    public sealed class SalesForceApiQueryClient : SalesForceApiClientBase, ISalesForceApiQueryClient
    {
        public SalesForceApiQueryClient(HttpClient httpClient, bool disposeHttpClient)
            : base(httpClient, disposeHttpClient)
        { }

        #region Queries

        /// <summary>
        /// No constraint on T is declared here; any constraint comes from the interface
        /// declaration, and T is passed straight to the base.
        /// </summary>
        Task<List<T>> ISalesForceApiQueryClient.QueryAsync<T>(string instanceUrl, string authToken, string query)
        {
            return base.QueryAsync<T>(instanceUrl, authToken, query);
        }
        List<T> ISalesForceApiQueryClient.Query<T>(string instanceUrl, string authToken, string query)
        {
            return base.Query<T>(instanceUrl, authToken, query);
        }

        Task<T> ISalesForceApiQueryClient.GetByIdAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait)
        {
            return base.GetByIdAsync<T>(instanceUrl, authToken, objectName, recordId, configureAwait);
        }
        /// <summary>
        /// The synchronous GetById still takes configureAwait and passes it on; what that flag
        /// means in a blocking call is decided by the base.
        /// </summary>
        T ISalesForceApiQueryClient.GetById<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait)
        {
            return base.GetById<T>(instanceUrl, authToken, objectName, recordId, configureAwait);
        }

        Task<T> ISalesForceApiQueryClient.GetAsync<T>(string instanceUrl, string authToken, string urlSuffix)
        {
            return base.GetAsync<T>(instanceUrl, authToken, urlSuffix);
        }

        T ISalesForceApiQueryClient.Get<T>(string instanceUrl, string authToken, string urlSuffix)
        {
            return base.Get<T>(instanceUrl, authToken, urlSuffix);
        }

        #endregion

        #region CRUD Operations

        /// <summary>
        /// Only the asynchronous update is generic; the synchronous Update below takes no type
        /// argument. The data parameter is named recordIdData here and recordData there, but both
        /// are forwarded as the fifth argument.
        /// </summary>
        Task<ModelResponse> ISalesForceApiQueryClient.UpdateAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, object recordIdData)
        {
            return base.UpdateAsync<T>(instanceUrl, authToken, objectName, recordId, recordIdData);
        }
        ModelResponse ISalesForceApiQueryClient.Update(string instanceUrl, string authToken, string objectName, string recordId, object recordData)
        {
            return base.Update(instanceUrl, authToken, objectName, recordId, recordData);
        }

        Task<ModelResponse> ISalesForceApiQueryClient.CreateAsync(string instanceUrl, string authToken, string objectName, object objectData)
        {
            return base.CreateAsync(instanceUrl, authToken, objectName, objectData);
        }
        ModelResponse ISalesForceApiQueryClient.Create(string instanceUrl, string authToken, string objectName, object objectData)
        {
            return base.Create(instanceUrl, authToken, objectName, objectData);
        }

        Task<bool> ISalesForceApiQueryClient.DeleteAsync(string instanceUrl, string authToken, string objectName, string recordId)
        {
            return base.DeleteAsync(instanceUrl, authToken, objectName, recordId);
        }
        bool ISalesForceApiQueryClient.Delete(string instanceUrl, string authToken, string objectName, string recordId)
        {
            return base.Delete(instanceUrl, authToken, objectName, recordId);
        }

        #endregion

        /// <summary>
        /// Image and attachment bodies come back as raw byte arrays; GetImageBodyAsync takes a URL
        /// while GetAttachmentImageAsync takes an attachment id.
        /// </summary>
        Task<byte[]> ISalesForceApiQueryClient.GetImageBodyAsync(string instanceUrl, string authToken, string imageBodyUrl)
        {
            return base.GetImageBodyAsync(instanceUrl, authToken, imageBodyUrl);
        }
        Task<byte[]> ISalesForceApiQueryClient.GetAttachmentImageAsync(string instanceUrl, string authToken, string attachmentId)
        {
            return base.GetAttachmentImageAsync(instanceUrl, authToken, attachmentId);
        }

        /// <summary>
        /// Deleting an attachment by id yields only a bool, unlike Create and Update, which return
        /// a ModelResponse.
        /// </summary>
        Task<bool> ISalesForceApiQueryClient.DeleteAttachmentAsync(string instanceUrl, string authToken, string attachmentId)
        {
            return base.DeleteAttachmentAsync(instanceUrl, authToken, attachmentId);
        }
    }
}
