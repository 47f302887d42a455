/*
 * These tests drive the signed-in app through the host's text runner and check the screen text
 * that each command returns. Every test gets a runner from StartTests.SignIn, either directly or
 * through AssetSearch, which also picks an organisation and a site and opens the asset search.
 * Choices and settings outlive a launch, so a later sign-in sees them. The logout test uses the
 * API client from MvvmCross's static container, which is why the class sits in the "Mvx"
 * collection.
 */
using System.Threading.Tasks;
using Android.App;
using AndroidHost;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Droid;
using TechnicianTool.Mobile.Api.Client;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// The fleet user's jobs after sign-in, through the host's runner: the drawer menu, organisation,
    /// site and asset selections, the asset edit screen, settings and logout.
    /// </summary>
    [Collection("Mvx")]
    public class SelectionsTests
    {
        [Fact]
        public void DrawerEntriesOpenTheirScreensAndBackReturns()
        {
            var runner = FleetUser();
            // Navigate up opens the drawer, so its "Log out" entry appears in the returned screen.
            Assert.Contains("\"Log out\"", runner.Execute("tap Navigate up"));
            // Drawer entry 2 is settings, and back returns to the selections screen.
            Assert.Contains("\"SETTINGS\"", runner.Execute("pick left_drawer 2"));
            Assert.Contains("\"SELECTIONS\"", runner.Execute("back"));
            runner.Execute("tap Navigate up");
            runner.Execute("pick left_drawer 2");
            runner.Execute("tap Navigate up");
            // Entry 1 reopens selections after settings, which is reached the same way as above.
            var screen = runner.Execute("pick left_drawer 1");
            Assert.Contains("\"SELECTIONS\"", screen);
            Assert.DoesNotContain("! ", screen);
        }

        [Fact]
        public void OrganisationAndSiteArePickedAndKeptForTheNextStart()
        {
            var runner = FleetUser();
            // The pulled list must have finished refreshing before its rows are picked.
            Assert.DoesNotContain("(refreshing)", runner.Execute("pull refresher"));
            runner.Execute("pick MvxListView 1");
            // The search box filters the organisations, so "north" leaves a single row.
            Assert.Contains("1 rows", runner.Execute("type search_tb north"));
            runner.Execute("pick MvxListView 1");
            Assert.Contains("\"Depot South\"", runner.Execute("pick MvxListView 2"));
            Assert.Contains("\"DEPOT NORTH\"", runner.Execute("pick listview 1"));

            // A fresh sign-in shows the organisation and site picked above, so the choice outlives
            // the launch.
            var screen = FleetUser().Screen();
            Assert.Contains("\"NORTHWIND LOGISTICS\"", screen);
            Assert.Contains("\"DEPOT NORTH\"", screen);
        }

        [Fact]
        public void AssetSearchOpensOneMatchListsSeveralAndTellsOfNone()
        {
            var runner = AssetSearch();
            runner.Execute("type search_edittext zzz");
            // "zzz" matches no asset, so the app shows a toast rather than another screen.
            Assert.Contains("toast: " + LanguageResolver.NoAssetFound, runner.Execute("tap Search"));

            runner.Execute("type search_edittext Van");
            var screen = runner.Execute("tap Search");
            // A single match opens that asset's screen directly.
            Assert.Contains("asset_description TextView \"Van 12\"", screen);

            runner.Execute("back");
            runner.Execute("type search_edittext NW");
            // "NW" matches two assets, so a list is shown instead.
            Assert.Contains("2 rows", runner.Execute("tap Search"));
            // the asset picked last leads the list
            Assert.Contains("asset_description TextView \"Truck 7\"", runner.Execute("pick MvxListView 2"));
            // Back from an asset returns to the two-row list, not to the empty search.
            Assert.Contains("2 rows", runner.Execute("back"));
        }

        [Fact]
        public void EditAssetOpensFromTheAssetAndBackReturns()
        {
            var runner = AssetSearch();
            runner.Execute("type search_edittext Van");
            runner.Execute("tap Search");
            Assert.Contains("\"INIT NAME\"", runner.Execute("tap Edit"));
            var screen = runner.Execute("back");
            Assert.Contains("asset_description TextView \"Van 12\"", screen);
            // Back must leave the edit screen entirely, so its heading is gone.
            Assert.DoesNotContain("INIT NAME", screen);
        }

        [Fact]
        public void SettingsChangeIsSavedAndShownWhenSettingsReopens()
        {
            var runner = FleetUser();
            runner.Execute("tap Navigate up");
            // Settings start on "Imperial (US)", and spinner row 1 is "Metric", as the check below
            // shows.
            Assert.Contains("spinner_measure Spinner \"Imperial (US)\"", runner.Execute("pick left_drawer 2"));
            runner.Execute("pick spinner_measure 1");
            // Save closes settings and returns to selections.
            Assert.Contains("\"SELECTIONS\"", runner.Execute("tap Save"));
            runner.Execute("tap Navigate up");
            Assert.Contains("spinner_measure Spinner \"Metric\"", runner.Execute("pick left_drawer 2"));
        }

        [Fact]
        public async Task LogoutReturnsToTheLoginScreenAndEndsTheServerSession()
        {
            var runner = FleetUser();
            var api = Mvx.Resolve<ITechnicianToolMobileApiClient>();
            // This call succeeds before logout, so the failure below comes from logging out.
            await api.GetOrganisationsAndSites("INT");
            runner.Execute("tap Navigate up");
            runner.Execute("pick left_drawer 3");

            Assert.IsType<LoginView>(AndroidPlatform.CurrentActivity);
            // After drawer entry 3, the same client's call must throw.
            await Assert.ThrowsAnyAsync<System.Exception>(() => api.GetOrganisationsAndSites("INT"));
        }

        private static Runner FleetUser() => StartTests.SignIn("fleettech", "fleet123");

        /// <summary>
        /// These are the organisation steps of the test above, followed by filtering sites by site,
        /// taking the first, and opening entry 3, so the runner ends on the asset search box.
        /// </summary>
        internal static Runner AssetSearch(string site = "north", string user = "fleettech", string password = "fleet123")
        {
            var runner = StartTests.SignIn(user, password);
            runner.Execute("pick MvxListView 1");
            runner.Execute("type search_tb north");
            runner.Execute("pick MvxListView 1");
            runner.Execute("pick MvxListView 2");
            runner.Execute("type search_bar " + site);
            runner.Execute("pick listview 1");
            runner.Execute("pick MvxListView 3");
            return runner;
        }
    }
}
