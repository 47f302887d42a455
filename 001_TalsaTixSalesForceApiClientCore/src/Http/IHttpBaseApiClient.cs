/*
 * Shared members of the HTTP clients: the HttpClient, the instance URL and a DisposeHttpClient
 * flag.
 */
using System;
using System.Net.Http;

namespace TalsaTix.SalesForce.Api.Client.Core.Http
{
	internal interface IHttpBaseApiClient : IDisposable
	{
		HttpClient HttpApiClient { get; set; }
		string InstanceUrl { get; set; }
		bool DisposeHttpClient { get; set; }
	}
}
