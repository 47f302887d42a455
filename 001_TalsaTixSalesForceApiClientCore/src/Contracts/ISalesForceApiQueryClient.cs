using TalsaTix.SalesForce.Api.Client.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.SalesForce.Api.Client.Core.Contracts
{
	/// <summary>
	/// Performs object agnostic data related API calls
	/// </summary>
	public interface ISalesForceApiQueryClient
	{
		#region Query

		/// <summary>
		/// Async query
		/// </summary>
		/// <typeparam name="T">Object Type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="query">The query</param>
		/// <returns>Task of List{T}</returns>
		Task<List<T>> QueryAsync<T>(string instanceUrl, string authToken, string query);

		/// <summary>
		/// Query
		/// </summary>
		/// <typeparam name="T">Object Type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="query">The query</param>
		/// <returns>List{T}</returns>
		List<T> Query<T>(string instanceUrl, string authToken, string query);

		/// <summary>
		/// Returns a single record
		/// </summary>
		/// <typeparam name="T">Return type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce object</param>
		/// <param name="recordId">The salesforce record Id</param>
		/// <param name="configureAwait">Use if a SynchronizationContext may cause a deadlock</param>
		/// <returns>Task{T}</returns>
		Task<T> GetByIdAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait = true);

		/// <summary>
		/// Returns a single record
		/// </summary>
		/// <typeparam name="T">Return type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce object</param>
		/// <param name="recordId">The salesforce record Id</param>
		/// <param name="configureAwait">Use if a SynchronizationContext may cause a deadlock</param>
		/// <returns>{T}</returns>
		T GetById<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait = true);

		#endregion

		#region Get/Update/Create/Delete
		/// <summary>
		/// Executes a query
		/// </summary>
		/// <typeparam name="T">Return type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="urlSuffix">The request parameters</param>
		/// <returns>Task{T}</returns>
		Task<T> GetAsync<T>(string instanceUrl, string authToken,string urlSuffix);

		/// <summary>
		/// Returns a single record
		/// </summary>
		/// <typeparam name="T">Return type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="urlSuffix">End of url (after record id), refer to endpoint</param>
		/// <returns>{T}</returns>
		T Get<T>(string instanceUrl, string authToken, string urlSuffix);

		/// <summary>
		/// Update a record
		/// </summary>
		/// <typeparam name="T">Return type</typeparam>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce object</param>
		/// <param name="recordId">The salesforce record Id</param>
		/// <param name="recordIdData">The record data containing an Id</param>
		/// <returns>Task{ModelResponse}</returns>
		Task<ModelResponse> UpdateAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, object recordIdData);

		/// <summary>
		/// Update a record
		/// </summary>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce object</param>
		/// <param name="recordId">The record Id</param>
		/// <param name="recordData">The record data</param>
		/// <returns>{ModelResponse}</returns>
		ModelResponse Update(string instanceUrl, string authToken, string objectName, string recordId, object recordData);


		/// <summary>
		/// Create a record
		/// </summary>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce object</param>
		/// <param name="objectData">The record data</param>
		/// <returns>Task{ModelResponse}</returns>
		Task<ModelResponse> CreateAsync(string instanceUrl, string authToken, string objectName, object objectData);

		/// <summary>
		/// Create a record
		/// </summary>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce object</param>
		/// <param name="objectData">The record data</param>
		/// <returns>{ModelResponse}</returns>
		ModelResponse Create(string instanceUrl, string authToken, string objectName, object objectData);


		/// <summary>
		/// Deletes a single record
		/// </summary>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce sObject name</param>
		/// <param name="recordId">The salesforce sObject record id</param>
		/// <returns>Task{bool}</returns>
		Task<bool> DeleteAsync(string instanceUrl, string authToken, string objectName, string recordId);

		/// <summary>
		/// Deletes a single record
		/// </summary>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="objectName">The salesforce sObject name</param>
		/// <param name="recordId">The salesforce sObject record id</param>
		/// <returns>bool</returns>
		bool Delete(string instanceUrl, string authToken, string objectName, string recordId);

	    #endregion

		#region Binary

		/// <summary>
		/// Get AttachmentBody
		/// All requests are sent as GET requests to the blob/attachment URL
		/// A successful request returns the binary content of the specified blob as an OCTET-STREAM
		/// </summary>
		/// <param name="instanceUrl">The salesforce org url</param>
		/// <param name="authToken">The sales force authentication token</param>
		/// <param name="imageBodyUrl">The url containing the blob image suffix</param>
		/// <returns>Byte array</returns>
		Task<byte[]> GetImageBodyAsync(string instanceUrl, string authToken, string imageBodyUrl);

		/// <summary>
		/// Get Attachment Body
		/// The standard URL for downloading blob content: /services/data/vXX.X/sobjects/Attachment/attachmentId/Body
		/// Note: this mechanism is not recommended for queries that return a large number of records, as SOQL calls that return large amounts of (binary) data are likely to timeout.
		/// </summary>
		/// <param name="instanceUrl">The base url for the instance</param>
		/// <param name="authToken">The salesforce authentication token</param>
		/// <param name="attachmentId">The attachment id of the actual image</param>
		/// <returns>Byte array</returns>
		Task<byte[]> GetAttachmentImageAsync(string instanceUrl, string authToken,string attachmentId);

		/// <summary>
		/// Deletes a single record from the attachment table (if it exists)
		/// </summary>
		/// <param name="instanceUrl">The base url for the instance</param>
		/// <param name="authToken">The salesforce authentication token</param>
		/// <param name="attachmentId">The attachment id of the actual image</param>
		/// <returns>bool</returns>
		Task<bool> DeleteAttachmentAsync(string instanceUrl, string authToken, string attachmentId);
	    #endregion

	}
}
