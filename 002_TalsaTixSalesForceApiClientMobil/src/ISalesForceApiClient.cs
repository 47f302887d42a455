using TalsaTix.SalesForce.Api.Client.Core.Contracts;

namespace TalsaTix.SalesForce.Api.Client.Mobile
{
    /// <summary>
    /// The sign-in, data and query calls in one type, as held by the app's SalesForce repo.
    /// </summary>
    public interface ISalesForceApiClient : ISalesForceApiAuthClient, ISalesForceApiDataClient, ISalesForceApiQueryClient
    {
    }
}
