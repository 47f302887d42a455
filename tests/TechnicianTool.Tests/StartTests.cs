using System;
using Android.App;
using AndroidHost;
using Microsoft.AspNetCore.Builder;
using TechnicianTool.Core;
using TechnicianTool.Droid;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// The app from its launcher, as stubs/AndroidHost runs it: Setup, the app start, then the
    /// login screen driven through the host's runner against stubs/Servers.
    /// </summary>
    [Collection("Mvx")]
    public class StartTests
    {
        [Fact]
        public void LauncherRunsSetupAndOpensTheLoginScreen()
        {
            var runner = Runner.Launch(typeof(Setup).Assembly);

            Assert.IsType<LoginView>(AndroidPlatform.CurrentActivity);
            Assert.Contains("Button \"SIGN IN\"", runner.Screen());
        }

        [Fact]
        public void FleetUserSignsInToTheNavigationView()
        {
            var runner = SignIn("fleettech", "fleet123");

            Assert.IsType<NavigationView>(AndroidPlatform.CurrentActivity);
            Assert.Contains("Organisation", runner.Screen());
        }

        [Fact]
        public void RefusedSignInStaysOnTheLoginScreenWithTheError()
        {
            var runner = SignIn("fleettech", "wrong");

            Assert.IsType<LoginView>(AndroidPlatform.CurrentActivity);
            Assert.Contains(LanguageResolver.InvalidCredentials, runner.Screen());
        }

        internal static Runner SignIn(string user, string password)
        {
            var runner = Runner.Launch(typeof(Setup).Assembly);
            runner.Execute("tap SERVER");
            runner.Execute("pick MvxListView 1");
            runner.Execute("type USERNAME " + user);
            runner.Execute("type PASSWORD " + password);
            runner.Execute("tap SIGN IN");
            return runner;
        }
    }

    /// <summary>
    /// The test classes that set up MvvmCross's static container. They share one stubs/Servers,
    /// which the app finds through its server list setting: the app keeps the list it fetched
    /// (ServerUrls, the API client) in statics from one launch to the next.
    /// </summary>
    [CollectionDefinition("Mvx")]
    public class MvxCollection : ICollectionFixture<MvxCollection.AppServers>
    {
        public sealed class AppServers : IDisposable
        {
            private readonly WebApplication _server = Servers.ServerHost.Start(0);

            public AppServers()
            {
                System.Environment.SetEnvironmentVariable("TECHNICIANTOOL_SERVER_LIST", Servers.ServerHost.BaseUrl(_server) + "/Environments/serverslist.json");
            }

            public void Dispose() => _server.DisposeAsync().AsTask().Wait();
        }
    }
}
