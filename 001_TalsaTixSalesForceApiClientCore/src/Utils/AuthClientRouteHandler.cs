/*
 * Answers every HTTP send locally with a fixed 200 OK, since SendAsync never calls the inner
 * handler. Each request first goes to the callback given at construction for inspection, and the
 * body is a constant DtoRespAuth sent as JSON through AuthJsonContent.
 */
#region

using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Dtos;

#endregion

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class AuthClientRouteHandler : DelegatingHandler
    {
        private readonly Action<HttpRequestMessage> _testingAction;

        public AuthClientRouteHandler(Action<HttpRequestMessage> testingAction)
        {
            _testingAction = testingAction;
        }

        protected override Task<HttpResponseMessage> SendAsync(
                HttpRequestMessage request, CancellationToken ct)
        {
            // If the callback throws, or was passed as null, SendAsync throws directly rather than
            // returning a faulted task.
            _testingAction.Invoke(request);
            var message = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new AuthJsonContent(new DtoRespAuth
                {
                    AccessToken = "AccessToken",
                    Id = "Id",
                    InstanceUrl = "InstanceUrl",
                    IssuedAt = "IssuedAt",
                    Signature = "Signature"
                })
            };

            var taskCompletionSource = new TaskCompletionSource<HttpResponseMessage>();
            taskCompletionSource.SetResult(message);

            return taskCompletionSource.Task;
        }
    }
}
