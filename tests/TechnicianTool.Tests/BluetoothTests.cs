/*
 * Tests driving the app through a Runner's text commands and asserting on the screen text each
 * command returns. OpenAsset is the shared start: it signs in and walks the menus to an asset's
 * install summary, where the Bluetooth scan has run. AndroidPlatform is static state shared across
 * tests; its open dialogs, reported errors and WaitUntil polling check work that finishes in the
 * background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using AndroidHost;
using TechnicianTool.Core;
using TechnicianTool.Droid;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// From the asset's install summary to its unit over Bluetooth, as a fleet user in
    /// stubs/AndroidHost: the scan finds the unit with the asset's IMEI, the connection dialog
    /// connects, Diagnostics reads the unit's parameters (stubs/Android/TelematicsUnits.json).
    /// </summary>
    [Collection("Mvx")]
    public class BluetoothTests
    {
        [Fact]
        public void ScanConnectsToTheAssetsUnitAndDiagnosticsShowsItsValues()
        {
            var runner = OpenAsset("north", "Truck");
            // The scan must already list the unit on the install summary before NEXT moves on to
            // Diagnostics.
            Assert.Contains("\"TT BLE Unit\"", runner.Screen());

            var diagnostics = runner.Execute("tap NEXT");

            Assert.Contains("toolbar_title TextView \"DIAGNOSTICS\"", diagnostics);
            Assert.Contains("\"5.0.3\"", diagnostics);
            Assert.Contains("\"4.2.1\"", diagnostics);
            Assert.Contains("TextView \"internet.fleet\"", diagnostics);
            Assert.Contains("\"447700900029\"", diagnostics);
            // Pulling to refresh reads the unit again; the "(refreshing)" marker must be gone and
            // the values still shown.
            var refreshed = runner.Execute("pull swipe_refresh_layout");
            Assert.DoesNotContain("(refreshing)", refreshed);
            Assert.Contains("\"5.0.3\"", refreshed);

            runner.Execute("tap NEXT");
            // From the next screen, the dialog's second button leads to SELECTIONS with no dialog
            // or error left behind.
            var selections = runner.Execute("button 2");
            Assert.Contains("toolbar_title TextView \"SELECTIONS\"", selections);
            Assert.Empty(AndroidPlatform.Dialogs);
            Assert.Empty(AndroidPlatform.Errors);
            var manager = (BluetoothManager)Application.Context.GetSystemService(Android.Content.Context.BluetoothService);
            // Leaving Diagnostics drops the GATT connection in the background, so this polls for
            // up to ten seconds instead of checking once.
            Assert.True(AndroidPlatform.WaitUntil(() => manager.GetConnectedDevices(ProfileType.Gatt).Count == 0, TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void ValueLongerThanOnePacketIsReadOverSeveralReads()
        {
            var runner = OpenAsset("north", "Truck");
            var adapter = BluetoothAdapter.DefaultAdapter;
            // The unit is taken out and put back as a copy that answers "0401" with the long
            // value, keeping its address, name, IMEI and service data.
            var unit = (TelematicsUnit)adapter.RemoteDevices.Single(d => d.Address == "00:80:25:00:20:02");
            // 17 copies of the 12-digit number give 204 ASCII characters, 408 hex digits once
            // encoded.
            var msisdn = string.Concat(Enumerable.Repeat("447700900029", 17));
            adapter.RemoveRemoteDevice(unit);
            adapter.AddRemoteDevice(new TelematicsUnit(unit.Address, unit.Name, unit.Imei, unit.ServiceData, true, new Dictionary<string, string[]>
            {
                { "0401", new[] { Convert.ToHexString(System.Text.Encoding.ASCII.GetBytes(msisdn)) } },
            }));

            var diagnostics = runner.Execute("tap NEXT");

            // The quotes on both sides mean the shown text is exactly the value's first 22
            // characters.
            Assert.Contains("\"" + msisdn.Substring(0, 22) + "\"", diagnostics);
        }

        [Fact]
        public void UnitThatNeverAnswersEndsInTheTryAgainPromptEachTime()
        {
            var runner = OpenAsset("south", "Tipper");
            runner.Execute("tap NEXT");

            // Two dialogs open together once the unit has failed to answer; the wait allows up to
            // 45 seconds.
            Assert.True(AndroidPlatform.WaitUntil(() => AndroidPlatform.Dialogs.Count == 2, TimeSpan.FromSeconds(45)));
            Assert.Contains(LanguageResolver.TryAgainPromptText, runner.Screen());
            // The second button tries again and must end in the same prompt; the first button
            // gives up and returns to the install summary.
            runner.Execute("button 2");
            Assert.True(AndroidPlatform.WaitUntil(() => AndroidPlatform.Dialogs.Count == 2, TimeSpan.FromSeconds(45)));
            var summary = runner.Execute("button 1");
            Assert.Contains("toolbar_title TextView \"INSTALL SUMMARY\"", summary);
            Assert.Empty(AndroidPlatform.Dialogs);
        }

        /// <summary>
        /// Signs in as the fleet user and opens the install summary of the asset found by the
        /// search at the Northwind Logistics site the filter finds.
        /// </summary>
        internal static Runner OpenAsset(string site, string search)
        {
            var runner = StartTests.SignIn("fleettech", "fleet123");
            // The site is typed into search_bar, the asset's name into search_edittext; the final
            // NEXT opens the install summary.
            foreach (var command in new[] { "pick MvxListView 1", "type search_tb north", "pick MvxListView 1", "pick MvxListView 2",
                "type search_bar " + site, "pick listview 1", "pick MvxListView 3", "type search_edittext " + search, "tap search_submit_button", "tap NEXT" })
                runner.Execute(command);
            return runner;
        }
    }
}
