/*
 * Boots the app's MvvmCross setup through TestSetup, whose presenter and user interaction record
 * what the app shows instead of drawing it, then checks the start, a login rule and two
 * converters. Initialize must run before IMvxAppStart is resolved and started; Start then sends
 * the first view model to RecordingPresenter, where the tests pick it up. Alerts raised by view
 * models land in the RecordingUserInteraction instance the test holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using TechnicianTool.Common;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// 004 as the app joins it: App.Initialize through stubs/MvvmCross and the start to the login
    /// screen, then the rules the screens rest on. Every test class that sets up MvvmCross's
    /// static container joins the "Mvx" collection, so they never run at the same time.
    /// </summary>
    [Collection("Mvx")]
    public class CoreTests
    {
        [Fact]
        public void AppStartRegistersTheServicesAndOpensLogin()
        {
            var setup = new TestSetup();
            setup.Initialize();
            Mvx.Resolve<IMvxAppStart>().Start();

            Assert.IsType<DataService>(Mvx.Resolve<IDataService>());
            Assert.IsType<AuthenticationManager>(Mvx.Resolve<IAuthenticationManager>());
            // Assert.Single also proves that starting shows exactly one view model.
            Assert.IsType<LoginViewModel>(Assert.Single(setup.Presenter.Shown));
        }

        [Fact]
        public async Task LoginWithoutUserNameIsRefused()
        {
            var setup = new TestSetup();
            setup.Initialize();
            Mvx.Resolve<IMvxAppStart>().Start();
            var login = (LoginViewModel)setup.Presenter.Shown[0];

            login.Password = "secret";
            await login.LoginAsync();

            Assert.False(login.IsModelValid);
            // Exactly one alert is raised; a password alone does not make the model valid.
            Assert.Equal(LanguageResolver.LoginNoUserNoServer, Assert.Single(setup.UserInteraction.Alerts));
        }

        [Fact]
        public void UnitOfMeasureConverterConvertsSpeedAndFuelConsumption()
        {
            // The third argument rounds to two places: 100 km/h is 62.137 mph, kept as 62.14.
            Assert.Equal(62.14, UnitOfMeasureConverter.ConvertValue(100, "km/h", "mph", 2));
            // Fuel consumption inverts: 282.48 / 10 = 28.25, which matches imperial gallons.
            Assert.Equal(28.25, UnitOfMeasureConverter.ConvertValue(10, "l/100km", "mpg", 2));
            // Units of different kinds cannot be converted and throw.
            Assert.Throws<ArgumentException>(() => UnitOfMeasureConverter.ConvertValue(1, "km/h", "kg"));
        }

        [Fact]
        public void FrequencyInputConfigurationIsReadAsLaidOutInParametersXml()
        {
            // multiplier 1000 (u32), divisor 10, low 100, high 200 (u16), little-endian.
            var config = new ParameterDataConverter().ConvertFrequencyInputConfig(new Dictionary<DeviceParameter, string>
            {
                { DeviceParameter.FrequencyInput1Configuration, "e8030000" + "0a00" + "6400" + "c800" }
            });

            // Each field is read low byte first: e8 03 00 00 is 0x000003E8 = 1000, and c8 00 is
            // 0x00C8 = 200.
            Assert.Equal((1000u, (ushort)10, (ushort)100, (ushort)200),
                (config.ConversionMultiplier, config.ConversionDivisor, config.InputLowTriggerLevel, config.InputHighTriggerLevel));
        }

        /// <summary>
        /// Swaps the platform pieces for ones a test can read; CreateApp builds the real App, so
        /// its own initialization registers the services checked above.
        /// </summary>
        internal class TestSetup : MvxSetup
        {
            public readonly RecordingPresenter Presenter = new RecordingPresenter();
            public readonly RecordingUserInteraction UserInteraction = new RecordingUserInteraction();

            protected override IMvxApplication CreateApp() => new App();

            protected override IMvxViewPresenter CreateViewPresenter() => Presenter;

            /// <summary>
            /// What the platform registers before the app: its services and the messenger.
            /// </summary>
            protected override void InitializeFirstChance()
            {
                MvvmCross.Plugins.Messenger.PluginLoader.Instance.EnsureLoaded();
                Mvx.RegisterSingleton<IApplicationConfigurationService>(new PlatformConfiguration());
                Mvx.RegisterSingleton<ISettings>(new DictionarySettings());
                // Registering this very instance makes alerts from view models land in the list
                // the test reads.
                Mvx.RegisterSingleton<IUserInteraction>(UserInteraction);
            }
        }

        /// <summary>
        /// Show expects an instance request and records its view model in order; a request of any
        /// other kind fails the cast. Close reports whether the view model had been recorded.
        /// </summary>
        internal class RecordingPresenter : IMvxViewPresenter
        {
            public readonly List<IMvxViewModel> Shown = new List<IMvxViewModel>();

            public Task<bool> Show(MvxViewModelRequest request)
            {
                Shown.Add(((MvxViewModelInstanceRequest)request).ViewModelInstance);
                return Task.FromResult(true);
            }

            public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(true);

            public Task<bool> Close(IMvxViewModel toClose) => Task.FromResult(Shown.Remove(toClose));
        }

        /// <summary>
        /// Each method only records the message; the done, okClicked and answer callbacks are never
        /// invoked.
        /// </summary>
        internal class RecordingUserInteraction : IUserInteraction
        {
            public readonly List<string> Alerts = new List<string>();

            public void Alert(string message, Action done = null, string headerText = null, string okText = "OK") => Alerts.Add(message);

            public void Confirm(string message, Action okClicked, string headerText = null, string okText = "OK", string cancelText = "Cancel", Action onDismissed = null) => Alerts.Add(message);

            public void Confirm(string message, Action<bool> answer, string headerText = null, string okText = "OK", string cancelText = "Cancel", Action onDismissed = null) => Alerts.Add(message);

            public void ToastAlert(string message, ToastGravity gravity = ToastGravity.Bottom, int duration = 2000) => Alerts.Add(message);

            public void ToastErrorAlert(string message, ToastGravity gravity = ToastGravity.Bottom, int duration = 2000) => Alerts.Add(message);

            public void DismissAlerts()
            {
            }
        }

        private class DictionarySettings : ISettings
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            /// <summary>
            /// A missing key gives the default; a stored value of another type fails the cast to T.
            /// </summary>
            public T GetValueOrDefault<T>(string key, T defaultValue = default(T)) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;

            public bool AddOrUpdateValue(string key, object value)
            {
                // Writing overwrites any earlier value under the key, and the call reports success
                // every time.
                _values[key] = value;
                return true;
            }
        }

        /// <summary>
        /// Reports an Android phone with a fixed device key; the hash methods return their input
        /// unchanged, so stored hashes stay readable in a test.
        /// </summary>
        private class PlatformConfiguration : IApplicationConfigurationService
        {
            public PlatformTypeEnum GetPlatformType() => PlatformTypeEnum.Android;

            public DeviceTypeEnum GetDeviceType() => DeviceTypeEnum.Phone;

            public string GetDeviceKey() => "test";

            public void ReAuthenticate()
            {
            }

            public string DecryptHash(string encryptedHash, string key) => encryptedHash;

            public string EncryptHash(string decryptedHash, string key) => decryptedHash;
        }
    }
}
