using System.Collections.Generic;
using System.Threading.Tasks;
using TechnicianTool.Mobile.Api.Shared.Routes;

namespace TechnicianTool.Mobile.Api.Shared.Core
{
    /// <summary>
    /// Transport contract shared by the repositories; each call takes the server, a route
    /// definition and optional route parameters and headers.
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        ///     Asyncronous POST of a model.
        /// </summary>
        /// <typeparam name="T">The type of model being posted.</typeparam>
        /// <param name="route">The Route that identifies the endpoint that is being posted</param>
        /// <param name="data">The model data we are sending</param>
        /// <param name="parameters">Parameters that match up to the defined route values. eg /v1/team/{teamId}/member/{memberId} would have teamId and memberId supplied as parameters</param>
        /// <param name="processErrors">Process errors</param>
        /// <param name="headers">Custom headers to use for request</param>
        /// <returns>The model returned from the server (if any)</returns>
        Task<T> SubmitRequestAsync<T>(ServerDetail sever, RouteDefinition route, T data = null, IDictionary<string, string> parameters = null, bool processErrors = true,IDictionary<string, string> headers = null) where T : class;

        /// <summary>
        ///     Asyncronous POST of a model with a different input and return model
        /// </summary>
        /// <typeparam name="TIn">The type of model being sent to the server</typeparam>
        /// <typeparam name="TOut">The type of model expected back from the server</typeparam>
        /// <param name="route">The Route that identifies the endpoint that is being posted</param>
        /// <param name="data">The model data we are sending</param>
        /// <param name="parameters">Parameters that match up to the defined route values. eg /v1/team/{teamId}/member/{memberId} would have teamId and memberId supplied as parameters</param>
        /// <param name="processErrors">Process errors</param>
        /// <param name="headers">Custom headers to use for request</param>
        /// <returns>The model returned from the server (if any)</returns>
        Task<TOut> SubmitRequestAsync<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null, IDictionary<string, string> parameters = null, bool processErrors = true,IDictionary<string, string> headers = null) where TIn : class where TOut : class;

        /// <summary>
        ///     Syncronous POST of a model.
        /// </summary>
        /// <typeparam name="T">The type of model being posted.</typeparam>
        /// <param name="route">The Route that identifies the endpoint that is being posted</param>
        /// <param name="data">The model data we are sending</param>
        /// <param name="parameters">Parameters that match up to the defined route values. eg /v1/team/{teamId}/member/{memberId} would have teamId and memberId supplied as parameters</param>
        /// <param name="processErrors">Process errors</param>
        /// <param name="headers">Custom headers to use for request</param>
        /// <returns>The model returned from the server (if any)</returns>
        Task<T> SubmitRequest<T>(ServerDetail sever, RouteDefinition route, T data = null, IDictionary<string, string> parameters = null, bool processErrors = true,IDictionary<string, string> headers = null) where T : class;

        /// <summary>
        ///     Syncronous POST of a model with a different input and return model
        /// </summary>
        /// <typeparam name="TIn">The type of model being sent to the server</typeparam>
        /// <typeparam name="TOut">The type of model expected back from the server</typeparam>
        /// <param name="route">The Route that identifies the endpoint that is being posted</param>
        /// <param name="data">The model data we are sending</param>
        /// <param name="parameters">Parameters that match up to the defined route values. eg /v1/team/{teamId}/member/{memberId} would have teamId and memberId supplied as parameters</param>
        /// <param name="processErrors">Process errors</param>
        /// <param name="headers">Custom headers to use for request</param>
        /// <returns>The model returned from the server (if any)</returns>
        Task<TOut> SubmitRequest<TIn, TOut>(ServerDetail sever, RouteDefinition route, TIn data = null, IDictionary<string, string> parameters = null, bool processErrors = true,IDictionary<string, string> headers = null) where TIn : class where TOut : class;

        /// <summary>
        /// Overloads without a type parameter send no body and return no model, for calls where
        /// only completion matters.
        /// </summary>
        Task SubmitRequest(ServerDetail sever, RouteDefinition route,IDictionary<string, string> parameters = null, bool processErrors = true,IDictionary<string, string> headers = null);
        /// <summary>
        /// Despite the names, both this method and SubmitRequest return a Task, so neither form
        /// blocks the caller by its signature.
        /// </summary>
        Task SubmitRequestAsync(ServerDetail sever, RouteDefinition route,IDictionary<string, string> parameters = null, bool processErrors = true,IDictionary<string, string> headers = null);
    }
}
