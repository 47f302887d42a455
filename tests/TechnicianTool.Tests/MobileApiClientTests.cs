/*
 * Exercises the fleet-user mobile API client against an in-process stub server started with port
 * 0. Each test gets its own server, so changes such as a configuration update never reach another
 * test. InitializeAsync starts the server and reads its server list, and the tests then address
 * the server by environment name. A successful login must come before the other calls, as the last
 * test shows.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using TechnicianTool.Mobile.Api.Client;
using TechnicianTool.Mobile.Api.Shared.Exceptions;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>The TechnicianToolMobile client against stubs/Servers, each test on a fresh server.</summary>
    public class MobileApiClientTests : IAsyncLifetime
    {
        private WebApplication _server;
        private readonly TechnicianToolMobileApiClient _client = new TechnicianToolMobileApiClient("12345");
        private ServerList _servers;

        public async Task InitializeAsync()
        {
            _server = Servers.ServerHost.Start(0);
            // The list URL is built from the running stub's base address, so the environments come
            // from that server.
            _servers = await _client.GetServers(Servers.ServerHost.BaseUrl(_server) + "/Environments/serverslist.json", new HttpClient());
        }

        public async Task DisposeAsync() => await _server.DisposeAsync();

        [Fact]
        public async Task FleetUserSignsInAndGetsOrganisationsAndSites()
        {
            Assert.Equal(new[] { "INT", "UAT" }, _servers.Servers.Select(s => s.Name));

            var auth = await _client.PriratorLogin("fleettech", "fleet123", "INT");
            var orgsAndSites = await _client.GetOrganisationsAndSites("INT");

            Assert.Equal(AuthenticateResultStatus.Success, auth.Status);
            Assert.Contains(orgsAndSites.Organisations, o => o.Id == 1001 && o.Name == "Northwind Logistics");
            Assert.Contains(orgsAndSites.Sites, s => s.Id == "1101" && s.OrgId == "1001");
        }

        [Fact]
        public async Task AssetSearchFiltersBySiteAndText()
        {
            await _client.PriratorLogin("fleettech", "fleet123", "INT");

            // "Van 3" also matches "van" but stands at site 1102.
            var vans = await _client.GetAssetSearch("INT", 1101, "Van");
            // No asset at site 1101 matches this text, so the search returns an empty list rather
            // than failing.
            var none = await _client.GetAssetSearch("INT", 1101, "tipper");

            Assert.Equal(2001, Assert.Single(vans).Id);
            Assert.Empty(none);
        }

        [Fact]
        public async Task ConfigurationUpdateIsSeenByTheNextGetAndKeepsWhatItLeavesOut()
        {
            await _client.PriratorLogin("fleettech", "fleet123", "INT");

            // The update sets only the odometer. The get below still shows the stub's engine hours
            // and wiring group, so fields left out of an update are kept.
            await _client.UpdateMobileUnitConfiguration("INT", 1001, 2001, new MobileUnitConfigurationModel { Odometer = new UnitModel("50000", "km") });
            var configuration = await _client.GetMobileUnitConfiguration("INT", 1001, 2001);

            Assert.Equal("50000", configuration.Odometer.Value);
            Assert.Equal("1520", configuration.EngineHours.Value);
            Assert.Contains(configuration.GroupCollection, l => l.WireName == "Speed" && l.OriginalConnection == "Speed from Speed Sender");
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndLeavesTheClientSignedOut()
        {
            var auth = await _client.PriratorLogin("fleettech", "wrong", "INT");

            Assert.Equal(AuthenticateResultStatus.InvalidCredentials, auth.Status);
            // After the refused login, a call that needs a session throws UnauthenticatedException
            // instead of returning data.
            await Assert.ThrowsAsync<UnauthenticatedException>(() => _client.GetOrganisationsAndSites("INT"));
        }
    }
}
