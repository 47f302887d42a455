/*
 * Declares the request surface of the service HTTP client: GET, POST, PATCH, PUT and DELETE calls
 * addressed by URL suffix or Uri, SOQL query calls that return DtoQueryResult pages, record
 * create, update, upsert and delete by object name, binary and attachment transfer, and describe
 * and change-tracking calls. Most methods take a configureAwait flag that defaults to true.
 * Callers choose the response type through the type argument, which the compiler cannot infer
 * because T never appears among the parameters.
 */
using TalsaTix.SalesForce.Api.Client.Core.Dtos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.SalesForce.Api.Client.Core.Http
{
    internal interface IHttpServiceApiClient : IHttpBaseApiClient, IDisposable
    {
	    Task<T> HttpGetAsync<T>(string urlSuffix, bool configureAwait = true);
	    /// <summary>
	    /// T appears nowhere in this signature, so each caller must name a type argument even
	    /// though the result is always raw bytes.
	    /// </summary>
	    Task<byte[]> HttpGetBinaryAsync<T>(string urlSuffix, bool configureAwait = true);
        Task<T> HttpGetRestApiAsync<T>(string apiName, bool configureAwait = true);

        /// <summary>
        /// Overload that adds nodeName and returns a list of T instead of a single T.
        /// </summary>
        Task<IList<T>> HttpGetAsync<T>(string urlSuffix, string nodeName, bool configureAwait = true);
        Task<T> HttpGetAsync<T>(Uri uri, bool configureAwait = true);

        Task<T> HttpPostRestApiAsync<T>(string apiName, object inputObject, bool configureAwait = true);
	    Task<T> HttpPostAsync<T>(object inputObject, string urlSuffix, bool configureAwait = true);
	    Task<T> HttpPostAsync<T>(object inputObject, Uri uri, bool configureAwait = true);

	    /// <summary>
	    /// PATCH, PUT, create, update and upsert return DtoRespSuccess rather than a caller-chosen
	    /// type.
	    /// </summary>
	    Task<DtoRespSuccess> HttpPatchAsync(object inputObject, string urlSuffix, bool configureAwait = true);

        /// <summary>
        /// Reports the outcome only as a bool, with no response body.
        /// </summary>
        Task<bool> HttpDeleteAsync(string urlSuffix, bool configureAwait = true);

		Task<DtoRespSuccess> HttpPutAsync(object inputObject, string urlSuffix, bool configureAwait = true);

		Task<T> HttpAttachmentDataPostAsync<T>(DtoAttachment attachment, bool configureAwait = true);
		Task<T> HttpBinaryDataPostAsync<T>(string urlSuffix, object inputObject, byte[] fileContents, string headerName, string fileName, bool configureAwait = true);
	
		Task<DtoQueryResult<T>> QueryAsync<T>(string query, bool configureAwait = true);
		/// <summary>
		/// Takes a nextRecordsUrl instead of query text.
		/// </summary>
		Task<DtoQueryResult<T>> QueryContinuationAsync<T>(string nextRecordsUrl, bool configureAwait = true);
		Task<DtoQueryResult<T>> QueryAllAsync<T>(string query, bool configureAwait = true);
		Task<T> QueryByIdAsync<T>(string objectName, string recordId, bool configureAwait = true);	
		Task<T> ExecuteRestApiAsync<T>(string apiName, bool configureAwait = true);
	    Task<T> ExecuteRestApiAsync<T>(string apiName, object inputObject, bool configureAwait = true);
		Task<DtoRespSuccess> CreateAsync(string objectName, object record, bool configureAwait = true);
		Task<DtoRespSuccess> UpdateAsync(string objectName, string recordId, object record, bool configureAwait = true);
		/// <summary>
		/// Unlike its neighbours, configureAwait has no default here, so each call must pass it.
		/// </summary>
		Task<DtoRespSuccess> UpsertExternalAsync(string objectName, string externalFieldName, string externalId, object record, bool configureAwait);
	
		Task<byte[]> GetAttachmentImageAsync(string recordId, bool configureAwait = true);
		Task<byte[]> GetImageBodyAsync(string imageBody, bool configureAwait = true);

		Task<bool> DeleteAsync(string objectName, string recordId, bool configureAwait = true);
		Task<bool> DeleteExternalAsync(string objectName, string externalFieldName, string externalId, bool configureAwait = true);

		/// <summary>
		/// configureAwait is required here too.
		/// </summary>
		Task<DtoGlobalResultDescription<T>> GetObjectsAsync<T>(bool configureAwait);
	    Task<T> BasicInformationAsync<T>(string objectName, bool configureAwait = true);
	    Task<T> DescribeAsync<T>(string objectName, bool configureAwait = true);

	    /// <summary>
	    /// Both time bounds are required; GetUpdated below takes the same arguments.
	    /// </summary>
	    Task<T> GetDeleted<T>(string objectName, DateTime startDateTime, DateTime endDateTime, bool configureAwait = true);
	    Task<T> GetUpdated<T>(string objectName, DateTime startDateTime, DateTime endDateTime, bool configureAwait = true);

		Task<T> DescribeLayoutAsync<T>(string objectName, bool configureAwait = true);
		Task<T> DescribeLayoutAsync<T>(string objectName, string recordTypeId, bool configureAwait = true);

		/// <summary>
		/// configureAwait comes first and has no default; limit defaults to 200 when omitted.
		/// </summary>
		Task<T> RecentAsync<T>(bool configureAwait, int limit = 200);
		Task<List<T>> SearchAsync<T>(string query, bool configureAwait = true);

		
		Task<T> UserInfo<T>(string url, bool configureAwait = true);


    }
}
