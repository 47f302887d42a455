/*
 * Supplies an HttpClient instance to the callers that need one.
 */
using System.Net.Http;

namespace TechnicianTool.Core.Services.Contracts
{
    public interface IHttpClientProvider
    {
        HttpClient GetHttpClient();
    }
}
