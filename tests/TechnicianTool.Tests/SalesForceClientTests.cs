/*
 * Calls the SalesForce API client directly, the way the app's SalesForce repository uses it,
 * against a fresh in-process stub server for each test. InitializeAsync takes the server's base
 * URL and the credentials derived from it. Every call after login passes the instance URL, token,
 * user id and technician id from the login result. DisposeAsync stops the server before disposing
 * it.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using TalsaTix.SalesForce.Api.Client.Core.Exceptions;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TalsaTix.SalesForce.Api.Client.Mobile;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>The SalesForce client (002) as the app's SalesForce repo uses it, against stubs/Servers.</summary>
    public class SalesForceClientTests : IAsyncLifetime
    {
        private const string Technician = "tech@fleetcrm.example";
        private WebApplication _server;
        private string _url;
        private SalesForceCredentials _credentials;
        private readonly ISalesForceApiClient _client = new SalesForceApiClient(new HttpClient(), true);

        public Task InitializeAsync()
        {
            _server = Servers.ServerHost.Start(0);
            _url = Servers.ServerHost.BaseUrl(_server);
            // The client id, organisation id and secret come from the credentials for this
            // server's URL, and both login forms need them.
            _credentials = SalesForceCredentials.GetSalesForceCredentials(_url);
            return Task.CompletedTask;
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        [Fact]
        public async Task AcceptedWorkOrderMovesFromAvailableToMine()
        {
            var auth = await _client.SoapLoginAsync(_url, Technician, "Fitter2026!", _credentials.ClientId, _credentials.OrganisationId);
            Assert.True(auth.IsTechnicianUser());

            var available = await _client.GetAvailableWorkOrdersAsync(auth.InstanceUrl, auth.AuthToken, auth.UserId, auth.TechnicianId);
            var workOrder = available.First(w => w.WorkOrderNo == "00001001");
            // Before it is accepted, the order's status reads as Unknown.
            Assert.Equal(SalesForceEnums.WorkOrderStatus.Unknown, workOrder.StatusEnum);

            Assert.True(await _client.AcceptWorkOrderAsync(auth.InstanceUrl, auth.AuthToken, auth.UserId, auth.TechnicianId, workOrder.Id));

            var mine = await _client.GetMyWorkOrdersAsync(auth.InstanceUrl, auth.AuthToken, auth.UserId, auth.TechnicianId);
            var accepted = mine.Single(w => w.Id == workOrder.Id);
            Assert.True(accepted.IsMyWorkOrder);
            Assert.Equal(SalesForceEnums.WorkOrderStatus.Accepted, accepted.StatusEnum);
            // Reading the available list again after acceptance shows the order has left it.
            available = await _client.GetAvailableWorkOrdersAsync(auth.InstanceUrl, auth.AuthToken, auth.UserId, auth.TechnicianId);
            Assert.DoesNotContain(available, w => w.Id == workOrder.Id);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            var soap = await Assert.ThrowsAsync<SalesForceAuthException>(() =>
                _client.SoapLoginAsync(_url, Technician, "wrong", _credentials.ClientId, _credentials.OrganisationId));
            // With the same wrong password, SOAP login reports InvalidLogin while OAuth login
            // reports InvalidGrant.
            Assert.Equal(SalesForceEnums.ErrorType.InvalidLogin, soap.Error);

            var oauth = await Assert.ThrowsAsync<SalesForceAuthException>(() =>
                _client.LoginAsync(_url, Technician, "wrong", _credentials.ClientId, _credentials.ClientSecret));
            Assert.Equal(SalesForceEnums.ErrorType.InvalidGrant, oauth.Error);
        }
    }
}
