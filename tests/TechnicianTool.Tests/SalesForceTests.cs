using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using AndroidHost;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using TechnicianTool.Core;
using TechnicianTool.Droid;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// The SalesForce user's jobs (tech@fleetcrm.example on stubs/Servers). The app's own login stops
    /// at the hidden service hash; the jobs behind it start from <see cref="SalesForceUser"/>, the one
    /// way shared/DESIGN.md gives.
    /// </summary>
    [Collection("Mvx")]
    public class SalesForceTests : IDisposable
    {
        private const string User = "tech@fleetcrm.example";
        private const string Password = "Fitter2026!";
        private readonly string _data = Path.Combine(Path.GetTempPath(), "techniciantool-" + Guid.NewGuid().ToString("N"));

        /// <summary>The developer build's services go with the app, so the next test starts the plain build.</summary>
        public void Dispose()
        {
            EndApp();
            if (Directory.Exists(_data)) Directory.Delete(_data, true);
        }

        [Fact]
        public async Task SignInIsRefusedAtTheHashSignInAfterTheSalesForceSessionIsSet()
        {
            var runner = SignIn();

            Assert.Contains(LanguageResolver.InvalidCredentials, runner.Screen());
            Assert.IsType<LoginView>(AndroidPlatform.CurrentActivity);
            Assert.Contains(await ApiDataService.Instance().GetMyWorkOrders(), w => w.WorkOrderNo == "00001004");
        }

        [Fact]
        public async Task WorkOrderListsShowTheTechniciansCasesAndTheFilterNarrowsThem()
        {
            var runner = await SalesForceUser();
            var mine = runner.Execute("tap Save");
            Assert.Contains("\"MY WORK ORDERS\"", mine);
            Assert.Contains("\"00001004\"", mine);
            Assert.DoesNotContain("\"00001005\"", mine);
            Assert.Contains("1 rows", runner.Execute("type search_bar KLM"));

            runner.Execute("tap Navigate up");
            var available = runner.Execute("pick left_drawer 1");
            Assert.Contains("\"00001002\"", available);
            Assert.DoesNotContain("\"00001004\"", available);
            var filtered = runner.Execute("type search_bar abd");
            Assert.Contains("listview MvxListView, 1 rows", filtered);
            Assert.Contains("\"00001002\"", filtered);
        }

        [Fact]
        public async Task AcceptedWorkOrderMovesToMyWorkOrdersAndReleaseMovesItBack()
        {
            var runner = await AvailableWorkOrder("ABC");
            var accepted = runner.Execute("tap ACCEPT");
            Assert.Contains("toast: " + LanguageResolver.OrderAccepted, accepted);
            Assert.DoesNotContain("\"00001001\"", accepted);
            Assert.Contains("\"00001001\"", runner.Execute("tap DONE"));

            Assert.DoesNotContain("left_drawer", runner.Execute("tap Edit"));
            runner.Execute("type search_bar ABC");
            runner.Execute("pick listview 1");
            Assert.DoesNotContain("\"00001001\"", runner.Execute("tap REMOVE"));
            runner.Execute("tap Navigate up");
            Assert.Contains("\"00001001\"", runner.Execute("pick left_drawer 1"));
        }

        [Fact]
        public async Task CheckInOpensMyWorkOrdersAndCheckOutClosesThem()
        {
            var runner = await SalesForceUser();
            runner.Execute("tap Save");
            Assert.Contains("toast: " + LanguageResolver.NotCheckedIn, runner.Execute("pick listview 1"));

            Assert.Contains("Button \"CHECK OUT\"", runner.Execute("tap CHECK IN"));
            Assert.Contains("Button \"CHECK IN\"", runner.Execute("tap CHECK OUT"));
            Assert.Contains("toast: " + LanguageResolver.NotCheckedIn, runner.Execute("pick listview 1"));
        }

        [Fact]
        public async Task WorkOrderShowsItsDetailsAssetSummaryAndInstallLines()
        {
            var runner = await AvailableWorkOrder("ABD");
            var screen = runner.Screen();

            Assert.Contains("\"Dana Driver\"", screen);
            Assert.Contains("\"12 Canal Wharf, Leeds, UK.\"", screen);
            Assert.Contains("\"YV2RT40A5LB000007\"", screen);
            Assert.Contains("install_item_connection TextView \"Ignition (+12V)\"", screen);
            Assert.Contains("\"WORK ORDERS\"", runner.Execute("tap CANCEL"));
        }

        [Fact]
        public async Task MyWorkOrderShowsTheVehicleAndNextTakesItsStatusOnToThePreInspection()
        {
            var runner = await MyWorkOrder("00001006");
            var screen = runner.Screen();
            Assert.Contains("registration TextView \"NW03 VAN\"", screen);
            Assert.Contains("\"Sprinter\"", screen);
            Assert.Contains("\"12 Canal Wharf, Leeds, UK.\"", screen);

            Assert.Contains("\"PRE-INSPECTION\"", runner.Execute("tap NEXT"));
            runner.Execute("tap Navigate up");
            runner.Execute("pick left_drawer 2");
            Assert.Contains("\"00001006\" | \"Northwind Haulage\" | \"Install telematics unit - HX17 TUV\" | \"2026-12-20 09:00\" | \"Accepted (To be scheduled)\"",
                runner.Execute("type search_bar 00001006"));
        }

        [Fact]
        public async Task MyWorkOrderPhotoIsStoredForTheWorkOrdersAssetAndShownAgain()
        {
            var runner = await MyWorkOrder("00001004");
            Assert.Contains("toast: " + LanguageResolver.AssetImageSaved, runner.Execute("tap Take a picture"));

            var api = ApiDataService.Instance();
            var stored = await new HttpClient().GetByteArrayAsync((await api.GetAssetSummary(api.DefaultEnvironment, 2004)).ImageUrl);
            Assert.Equal(64, BitmapFactory.DecodeByteArray(stored, 0, stored.Length).Width);

            runner.Execute("back");
            runner.Execute("type search_bar 00001004");
            Assert.Contains("existingImageView ImageView (bitmap 64x48)", AssetPhotoTests.PhotoShown(runner, runner.Execute("pick listview 1")));
        }

        [Fact]
        public async Task NextStartSignsInByItselfAndStopsAtTheHashSignIn()
        {
            await SalesForceUser(_data);

            var screen = LaunchDeveloperBuild(_data).Screen();
            Assert.Contains(LanguageResolver.InvalidCredentials, screen);
            Assert.Contains(LanguageResolver.LoginError, screen);
            Assert.IsType<LoginView>(AndroidPlatform.CurrentActivity);
        }

        [Fact]
        public async Task LogoutEndsTheSalesForceSessionAndTheNextStartAsksToSignIn()
        {
            var runner = await SalesForceUser(_data);
            var api = ApiDataService.Instance();
            runner.Execute("tap Navigate up");
            runner.Execute("pick left_drawer 4");
            Assert.IsType<LoginView>(AndroidPlatform.CurrentActivity);
            await Assert.ThrowsAnyAsync<Exception>(() => api.GetMyWorkOrders());

            var screen = LaunchDeveloperBuild(_data).Screen();
            Assert.Contains("usernameSFEdit EditText", screen);
            Assert.DoesNotContain("-- dialog --", screen);
        }

        /// <summary>
        /// The first screen behind the SalesForce login: the app's own login of tech@fleetcrm.example runs
        /// to the refusal at the hash sign-in (closed), then the test does what the login does after it with
        /// a hash of its own (Mobile API sign-in, permissions, the sign-in kept for the next start) and what
        /// LoginViewModel does on success (NavigationViewModel). Give a data directory to keep the app's
        /// preferences for a later <see cref="LaunchDeveloperBuild"/>; end with <see cref="EndApp"/>.
        /// </summary>
        internal static async Task<Runner> SalesForceUser(string dataDirectory = null)
        {
            var runner = SignIn(dataDirectory);
            runner.Execute("button 1");

            var api = ApiDataService.Instance();
            await api.PriratorAuthenticateByHash(api.DefaultEnvironment, "1919");
            await api.LoadPermissions(api.DefaultEnvironment, 2, 0);
            var settings = Mvx.Resolve<IUserSettings>();
            settings.Username = settings.OldUsername = User;
            settings.Password = Password;
            settings.AutoLogin = true;
            AndroidPlatform.RunOnUiThread(() => { Mvx.Resolve<IMvxNavigationService>().Navigate<NavigationViewModel>(); });
            runner.Execute("wait");
            return runner;
        }

        /// <summary>
        /// One of the technician's work orders (by its number) opened from MY WORK ORDERS after CHECK IN, as
        /// the SalesForce user starts a job: NEXT leads on to the pre-inspection.
        /// </summary>
        internal static async Task<Runner> MyWorkOrder(string number)
        {
            var runner = await SalesForceUser();
            runner.Execute("tap Save");
            runner.Execute("tap CHECK IN");
            runner.Execute("type search_bar " + number);
            runner.Execute("pick listview 1");
            return runner;
        }

        /// <summary>The one available work order that the filter leaves in WORK ORDERS, opened.</summary>
        private static async Task<Runner> AvailableWorkOrder(string filter)
        {
            var runner = await SalesForceUser();
            runner.Execute("tap Navigate up");
            runner.Execute("pick left_drawer 1");
            runner.Execute("type search_bar " + filter);
            runner.Execute("pick listview 1");
            return runner;
        }

        /// <summary>
        /// The developer build, which offers the SalesForce login: TECHNICIANTOOL_DEBUG_MODE=1 while the app
        /// sets itself up afresh (its DataService reads it when made), unset again once it has started.
        /// </summary>
        internal static Runner LaunchDeveloperBuild(string dataDirectory = null)
        {
            EndApp();
            System.Environment.SetEnvironmentVariable("TECHNICIANTOOL_DEBUG_MODE", "1");
            try
            {
                return Runner.Launch(typeof(Setup).Assembly, dataDirectory);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("TECHNICIANTOOL_DEBUG_MODE", null);
            }
        }

        /// <summary>
        /// Ends the app and drops its services (MvvmCross's container, which outlives a launch), so that the
        /// next launch's Setup makes them anew. A test class that launches the developer build calls it when
        /// done (in Dispose), so that the tests after it meet the plain build.
        /// </summary>
        internal static void EndApp()
        {
            AndroidPlatform.Reset();
            MvxSimpleIoCContainer.Initialize();
        }

        /// <summary>The app's SalesForce login as the user makes it, the refusal left open.</summary>
        private static Runner SignIn(string dataDirectory = null)
        {
            var runner = LaunchDeveloperBuild(dataDirectory);
            runner.Execute("tap Salesforce User");
            runner.Execute("type usernameSFEdit " + User);
            runner.Execute("type passwordSFEdit " + Password);
            runner.Execute("tap SIGN IN");
            return runner;
        }
    }
}
