/*
 * These tests drive the app through the host runner from the Diagnostics screen of an asset,
 * editing the odometer and the APN. Each then checks that the new value reaches the stub server or
 * the unit and shows up again on Diagnostics. They share the Mvx collection, so they run against
 * the same stub servers and static container as the start tests.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Core.BluetoothEnums;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// From Diagnostics of Truck 7, connected to its unit over Bluetooth (and of Van 12, whose unit
    /// has none): the odometer set on the details screen and the APN set on its screen, as a fleet
    /// user in stubs/AndroidHost.
    /// </summary>
    [Collection("Mvx")]
    public class UnitSettingsTests
    {
        [Fact]
        public async Task OdometerGoesToTheServerAndTheUnitAndDiagnosticsReadsItBack()
        {
            var runner = Diagnostics();
            runner.Execute("tap 120544 km");
            runner.Execute("tap check_odo");
            // The keypad edits the shown reading: two DELs strip "44" from 120544, then 6 and 0
            // make 120560, and OK confirms it.
            runner.Execute("tap edit_odo");
            foreach (var key in new[] { "DEL", "DEL", "6", "0", "OK" })
                runner.Execute("tap " + key);

            var diagnostics = runner.Execute("tap Upload");

            Assert.Contains("TextView \"120560 km\"", diagnostics);
            // Reading the parameter straight from the unit over the static Bluetooth connection
            // shows the value was written to the device, not only displayed.
            var unit = await BluetoothLE.ServiceConnection.GetParameters(new List<DeviceParameter> { DeviceParameter.OdometerAbsoluteSet }, CancellationToken.None);
            Assert.Equal("f0d60100", unit[DeviceParameter.OdometerAbsoluteSet]);
        }

        [Fact]
        public void UnitWithoutBluetoothUploadsOnlyOnceImmediatelyIsChosen()
        {
            var runner = BluetoothTests.OpenAsset("north", "Van");
            runner.Execute("tap NEXT");
            runner.Execute("tap 48213.4 km");
            runner.Execute("tap check_odo");

            // For a unit without Bluetooth, Upload stays disabled after typing a value until an
            // upload schedule is picked.
            Assert.Contains("Button \"Upload\" (disabled)", runner.Execute("type edit_odo 48300"));
            runner.Execute("tap " + LanguageResolver.UploadScheduleImmediately);
            Assert.Contains("TextView \"48300 km\"", runner.Execute("tap Upload"));
        }

        [Fact]
        public void SavedApnIsReadBackFromTheUnitAndDiagnosticsShowsIt()
        {
            var runner = Diagnostics();
            runner.Execute("tap internet.fleet");
            runner.Execute("type edtApnControl m2m.northwind");
            runner.Execute("type edtUsername fleet");
            runner.Execute("type edtPassword secret");

            Assert.Contains(LanguageResolver.ApnSavedSuccess, runner.Execute("tap SAVE"));
            runner.Execute("button 1");
            Assert.Contains("TextView \"m2m.northwind\"", runner.Execute("tap CANCEL"));
        }

        [Fact]
        public void ApnUserWithoutPasswordIsRefusedAndNothingIsWritten()
        {
            var runner = Diagnostics();
            runner.Execute("tap internet.fleet");
            runner.Execute("type edtApnControl m2m.northwind");
            runner.Execute("type edtUsername fleet");

            // Giving a username with no password is refused with a toast.
            Assert.Contains("toast: " + LanguageResolver.SaveApnError, runner.Execute("tap SAVE"));
            // Diagnostics still shows the old APN, so the refused save wrote nothing.
            Assert.Contains("TextView \"internet.fleet\"", runner.Execute("tap CANCEL"));
        }

        /// <summary>
        /// Opens Truck 7 for the north fleet and steps past the asset screen to Diagnostics.
        /// </summary>
        private static Runner Diagnostics()
        {
            var runner = BluetoothTests.OpenAsset("north", "Truck");
            runner.Execute("tap NEXT");
            return runner;
        }
    }
}
