/*
 * Checks a work order's inventory screens through the Runner. It is read-only when opened from the
 * work order and editable from Diagnostics, and it is also reached from a fleet user's asset
 * search. Tests that change stored inventory put it back before they finish, either by editing
 * again on screen or by calling the API service. This keeps the quantities, items and serial the
 * other tests expect. Diagnostics ticks only the pre-inspection OK boxes still clear and then
 * steps forward. Dispose ends the app after each test.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AndroidHost;
using TechnicianTool.Core;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// The inventory of a work order (00001003 on stubs/Servers: its 4G unit with an installation harness, its
    /// driver ID reader) as the SalesForce technician opens it from My Work Order and from Diagnostics, where it
    /// can be changed; and back from it for a fleet user.
    /// </summary>
    [Collection("Mvx")]
    public class InventoryTests : IDisposable
    {
        /// <summary>
        /// API ids of the work order and its unit, used to read stored inventory and restore it
        /// directly.
        /// </summary>
        private const string WorkOrder = "500000000000003AAA";
        private const string Unit = "a0E000000000001AAA";

        public void Dispose() => SalesForceTests.EndApp();

        [Fact]
        public async Task InventoryShowsTheUnitItsItemsAndTheSerialisedPeripherals()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001003");
            var screen = runner.Execute("tap inventoryText");

            Assert.Contains("\"TT 4G Unit\"", screen);
            Assert.Contains("\"Standard HGV\"", screen);
            // Opened from the work order, the quantity field is disabled. Diagnostics is where it
            // can be edited.
            Assert.Contains("1. \"Installation Harness\" | EditItemFieldAmount EditText \"2\" (disabled)", screen);
            Assert.Contains("1. \"Driver ID Reader\" | TextView \"DID-000201\" | pInvListView MvxListView, 0 rows", screen);
        }

        [Fact]
        public async Task QuantityChangedInDiagnosticsIsSaved()
        {
            var runner = await Diagnostics();
            runner.Execute("tap InventoryRequirementsTitle");
            runner.Execute("type EditItemFieldAmount 5");
            // enter commits the typed quantity. Going back and reopening shows it was kept.
            runner.Execute("enter EditItemFieldAmount");

            runner.Execute("back");
            Assert.Contains("1. \"Installation Harness\" | EditItemFieldAmount EditText \"5\"", runner.Execute("tap InventoryRequirementsTitle"));
            // Setting it back to 2 restores the harness quantity the first test expects.
            runner.Execute("type EditItemFieldAmount 2");
            runner.Execute("enter EditItemFieldAmount");
        }

        [Fact]
        public async Task ItemAddedFromTheDialogIsStoredAndAQuantityOfZeroRefused()
        {
            var runner = await Diagnostics();
            runner.Execute("tap InventoryRequirementsTitle");
            runner.Execute("tap addnewitem");
            runner.Execute("pick item_value_spinner 2");
            // A quantity of 0 is refused with a toast, and the dialog stays open with the picked
            // item still selected.
            runner.Execute("type quantity_value_edit 0");
            var refused = runner.Execute("button 2");
            Assert.Contains("toast: " + LanguageResolver.InvalidQuantityError, refused);
            Assert.Contains("item_value_spinner Spinner \"Panic Button\"", refused);

            runner.Execute("type quantity_value_edit 3");
            Assert.Contains("2. \"Panic Button\" | EditItemFieldAmount EditText \"3\"", runner.Execute("button 2"));
            // btn_add_inv opens the same kind of dialog for the peripheral. Confirming it without
            // picking adds an item with quantity 1 to the peripheral's list.
            runner.Execute("tap btn_add_inv");
            Assert.Contains("pInvListView MvxListView, 1 rows |   1. \"Antenna Extension\" | EditItemFieldAmount EditText \"1\"", runner.Execute("button 2"));

            var api = ApiDataService.Instance();
            // Both added items are found and removed through the API. The peripheral collection
            // must hold exactly one peripheral with exactly one item, or Single throws.
            var unitItem = (await api.GetInventoryMobileDevice(WorkOrder)).ItemList.Single(i => i.Name == "Panic Button");
            var readerItem = (await api.GetInventoryPeripheralCollection(WorkOrder)).Single().ItemList.Single();
            Assert.Equal(3, unitItem.Quantity);
            await api.RemoveInventoryItem(WorkOrder, unitItem.Id);
            await api.RemoveInventoryItem(WorkOrder, readerItem.Id);
        }

        [Fact]
        public async Task AnotherSerialPickedIsStoredForTheUnit()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001003");
            runner.Execute("tap inventoryText");
            // Tapping the current serial lists two to choose from, and the second one is then
            // stored.
            var serials = runner.Execute("tap TT4G-000101");
            Assert.Contains("edit_device_serial_list_view MvxListView, 2 rows", serials);
            runner.Execute("pick edit_device_serial_list_view 2");
            runner.Execute("tap DONE");

            runner.Execute("back");
            Assert.Contains("TextView \"TT4G-000103\"", runner.Execute("tap inventoryText"));
            // The unit's serial is set back through the API by its id.
            await ApiDataService.Instance().ChangeInventoryAssetSerialNumber(WorkOrder, Unit, "02i000000000001AAA");
        }

        [Fact]
        public void BackFromTheInventoryOfAFleetUsersAssetReturnsToItsSummary()
        {
            var runner = SelectionsTests.AssetSearch();
            runner.Execute("type search_edittext Van");
            runner.Execute("tap Search");
            Assert.Contains("toast: Object reference not set to an instance of an object.", runner.Execute("tap inventoryText"));

            // Back from the inventory returns to this asset's summary without any asset part
            // listed, and back again reaches the asset list.
            var screen = runner.Execute("back");
            Assert.Contains("toolbar_title TextView \"ASSET SUMMARY\"", screen);
            Assert.Contains("asset_description TextView \"Van 12\"", screen);
            Assert.DoesNotContain("asset_part", screen);
            Assert.Contains("\"ASSETS\"", runner.Execute("back"));
        }

        /// <summary>
        /// Diagnostics of the work order as the technician reaches it: the pre-inspection marked OK throughout,
        /// then NEXT past the customer signature and the install summary.
        /// </summary>
        private static async Task<Runner> Diagnostics()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001003");
            // The regex captures the character inside each OK box's brackets. Only blank ones are
            // tapped, because tapping a ticked box would not leave it OK. Tap indices are 1-based,
            // hence i + 1.
            var boxes = Regex.Matches(runner.Execute("tap NEXT"), "CheckBox \"OK\" \\[(.)\\]");
            for (int i = 0; i < boxes.Count; i++)
                if (boxes[i].Groups[1].Value == " ") runner.Execute("tap OK " + (i + 1));
            runner.Execute("tap NEXT");
            runner.Execute("tap NEXT");
            runner.Execute("tap NEXT");
            return runner;
        }
    }
}
