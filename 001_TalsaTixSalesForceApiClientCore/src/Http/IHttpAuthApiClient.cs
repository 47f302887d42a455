/*
 * Extends the base HTTP client with login calls, both returning the service's DtoRespAuth, plus
 * settable Username, AuthToken and UserId properties.
 */
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Dtos;
using System;

namespace TalsaTix.SalesForce.Api.Client.Core.Http
{
	internal interface IHttpAuthApiClient : IHttpBaseApiClient, IDisposable
	{
		string Username { get; set; }
		string AuthToken { get; set; }
		string UserId { get; set; }
		Task<DtoRespAuth> ApiLoginAsync(string username, string password, string clientId, string clientSecret, bool configureAwait);
		Task<DtoRespAuth> SoapLoginAsync(string username, string password, string clientId, string organizationId, bool configureAwait);
	}
}
