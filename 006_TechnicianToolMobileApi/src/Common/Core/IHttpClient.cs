using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TechnicianTool.Mobile.Api.Common.Models;
using TechnicianTool.Mobile.Api.Common.Routes;

namespace TechnicianTool.Mobile.Api.Common.Core
{
    /// <summary>
    /// This interface describes the operation of our HTTP client
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        /// Submits the request asynchronous.
        /// </summary>
        /// <param name="sever">The sever.</param>
        /// <param name="route">The route.</param>
        /// <param name="data">The data.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="processErrors">if set to <c>true</c> [process errors].</param>
        /// <param name="headers">The headers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<T> SubmitRequestAsync<T>(ServerDetail sever, RouteDefinition route, T data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true,
            IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
        where T : class ;

        /// <summary>
        /// Submits the request asynchronous.
        /// </summary>
        /// <param name="sever">The sever.</param>
        /// <param name="route">The route.</param>
        /// <param name="data">The data.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="processErrors">if set to <c>true</c> [process errors].</param>
        /// <param name="headers">The headers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<TOut> SubmitRequestAsync<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true,
            IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
             where TIn : class
            where TOut : class ;

        /// <summary>
        /// Submits the request.
        /// </summary>
        /// <param name="sever">The sever.</param>
        /// <param name="route">The route.</param>
        /// <param name="data">The data.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="processErrors">if set to <c>true</c> [process errors].</param>
        /// <param name="headers">The headers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<T> SubmitRequest<T>(ServerDetail sever, RouteDefinition route, T data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true,
            IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
            where T : class;

        /// <summary>
        /// Submits the request.
        /// </summary>
        /// <param name="sever">The sever.</param>
        /// <param name="route">The route.</param>
        /// <param name="data">The data.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="processErrors">if set to <c>true</c> [process errors].</param>
        /// <param name="headers">The headers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<TOut> SubmitRequest<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null,
            IDictionary<string, string> parameters = null, bool processErrors = true,
            IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
            where TIn : class
            where TOut : class;

        /// <summary>
        /// Submits the request.
        /// </summary>
        /// <param name="sever">The sever.</param>
        /// <param name="route">The route.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="processErrors">if set to <c>true</c> [process errors].</param>
        /// <param name="headers">The headers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SubmitRequest(ServerDetail sever, RouteDefinition route, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Submits the request asynchronous.
        /// </summary>
        /// <param name="sever">The sever.</param>
        /// <param name="route">The route.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="processErrors">if set to <c>true</c> [process errors].</param>
        /// <param name="headers">The headers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SubmitRequestAsync(ServerDetail sever, RouteDefinition route, IDictionary<string, string> parameters = null, bool processErrors = true, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
