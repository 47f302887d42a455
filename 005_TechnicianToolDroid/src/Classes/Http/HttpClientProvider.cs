/*
 * Returns a new HttpClient on each call, backed by Android's native network stack through
 * AndroidClientHandler.
 */
using System.Net.Http;
using TechnicianTool.Core.Services.Contracts;
using Xamarin.Android.Net;

namespace TechnicianTool.Droid.Classes.Http
{
    public sealed class HttpClientProvider : IHttpClientProvider
    {
        public HttpClient GetHttpClient()
        {
            return new HttpClient(new AndroidClientHandler());
        }
    }
}
