/*
 * Answers every HTTP send locally, like AuthClientRouteHandler, without calling the inner handler:
 * each request goes to the constructor's callback, then an already-completed 200 OK returns with a
 * ServiceJsonContent body holding IsSuccessful true and a fixed Message.
 */
#region

using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class ServiceClientRouteHandler : DelegatingHandler
    {
        private readonly Action<HttpRequestMessage> _testingAction;

        public ServiceClientRouteHandler(Action<HttpRequestMessage> testingAction)
        {
            _testingAction = testingAction;
        }

        protected override Task<HttpResponseMessage> SendAsync(
                HttpRequestMessage request, CancellationToken ct)
        {
            _testingAction.Invoke(request);
            // The anonymous type's property names become the JSON keys exactly as written.
            var message = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new ServiceJsonContent(new {IsSuccessful = true, Message = "IsSuccessful"})
            };

            var taskCompletionSource = new TaskCompletionSource<HttpResponseMessage>();
            taskCompletionSource.SetResult(message);

            return taskCompletionSource.Task;
        }
    }
}
