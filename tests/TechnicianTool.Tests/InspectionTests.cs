/*
 * Drives the SalesForce technician's inspection screens as text through a Runner. Each test
 * reaches a work order through SalesForceTests.MyWorkOrder, issues tap, type, pick and button
 * commands, and checks either the screen text a command returns or what the API data service has
 * stored. The private helpers chain the steps that recur. TickAll marks every section OK, Sign
 * enters a name, strokes the pad and moves on, and Reopen returns through the drawer and search to
 * the same work order. PostInspection runs from the work order to a fully ticked post-inspection,
 * and Marks reads a section's two check boxes from the screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidHost;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TechnicianTool.Core;
using TechnicianTool.Droid;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// The SalesForce user's inspection of a work order behind the hash sign-in
    /// (<see cref="SalesForceTests.MyWorkOrder"/>): the pre- and post-inspection sections, the notes of
    /// a crossed section with their photos (SalesForce attachments), the incomplete work order and the
    /// customer's signature. 00001006 is never signed; 00001008 is signed by one test,
    /// 00001007 and 00001009 by another.
    /// </summary>
    [Collection("Mvx")]
    public class InspectionTests : IDisposable
    {
        /// <summary>
        /// Screen-text form of a section's two boxes as Marks returns them, with OK checked and
        /// Fault clear; Crossed below is the reverse.
        /// </summary>
        private const string Ticked = "CheckBox \"OK\" [x] CheckBox \"Fault\" [ ]";
        private const string Crossed = "CheckBox \"OK\" [ ] CheckBox \"Fault\" [x]";

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs after every test. Ending the app
        /// drops the MvvmCross services, so the next test's launch builds them again.
        /// </summary>
        public void Dispose() => SalesForceTests.EndApp();

        [Fact]
        public async Task TickedSectionsAreSavedAndShownAgainWhenTheWorkOrderIsOpenedAgain()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001006");
            // NEXT moves to the pre-inspection. OK 1 and OK 3 are the first and third OK boxes,
            // which the assertions below expect under Interior and Dashboard warning lights.
            runner.Execute("tap NEXT");
            runner.Execute("tap OK 1");
            runner.Execute("tap OK 3");

            // Leaving the inspection and opening it again means the marks checked here must
            // outlive the screen they were made on.
            var screen = Reopen(runner, "00001006");
            Assert.Contains("\"PRE-INSPECTION\"", screen);
            Assert.Equal(Ticked, Marks(screen, "Interior"));
            Assert.Equal(Ticked, Marks(screen, "Dashboard warning lights"));
        }

        [Fact]
        public async Task NoteWithAPhotoCrossesTheSectionIsReadBackWithItsPhotoAndDeleted()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001006");
            runner.Execute("tap NEXT");
            // Fault on the second section opens its notes, which start empty with no rows.
            Assert.Contains("listview MvxListView, 0 rows", runner.Execute("tap Fault 2"));
            runner.Execute("tap Take a picture");
            runner.Execute("type notes_input Dented rear door");
            // NEXT on the notes screen saves them and returns to the inspection, where the section
            // now shows Fault checked.
            var inspection = runner.Execute("tap NEXT");
            Assert.Contains("toast: " + LanguageResolver.InspectionNotesSaved, inspection);
            Assert.Equal(Crossed, Marks(inspection, "Exterior"));

            Assert.Equal(Crossed, Marks(Reopen(runner, "00001006"), "Exterior"));
            var notes = runner.Execute("tap Fault 2");
            // The saved note comes back as a single row holding its text and a 64x48 bitmap for
            // the photo taken above.
            Assert.Contains("1. constraintLayout_background MvxImageView \"Remove note\" | notes_checkmark ImageButton (bitmap 64x48) | notes_input EditText \"Dented rear door\"", notes);

            // Removing the only note empties the list. Back on the inspection the section then has
            // neither box checked, so deleting the last note also clears the Fault mark.
            Assert.Contains("listview MvxListView, 0 rows", runner.Execute("tap Remove note"));
            Assert.Equal("CheckBox \"OK\" [ ] CheckBox \"Fault\" [ ]", Marks(runner.Execute("tap BACK"), "Exterior"));
            // Opening the notes again shows no rows, so the deletion was stored and not just
            // hidden.
            Assert.Contains("listview MvxListView, 0 rows", runner.Execute("tap Fault 2"));
        }

        [Fact]
        public async Task IncompleteWorkOrderKeepsTheReasonAndTheNextWorkOrderCompletedInTheSameRunHasItsOwnStatus()
        {
            var runner = PostInspection(await SalesForceTests.MyWorkOrder("00001007"));
            // NEXT on the ticked post-inspection asks whether the work order is complete.
            Assert.Contains("\"" + LanguageResolver.PostWorkOrderConfirm + "\"", runner.Execute("tap NEXT"));
            runner.Execute("button 1"); // NO
            // After NO, NEXT stays disabled until a reason is typed.
            Assert.Contains("Button \"NEXT\" (disabled)", runner.Screen());
            runner.Execute("type EditText Customer needs the van back, wiring to finish");
            runner.Execute("tap NEXT");
            // Sign ends on the work order list, and the line for 00001007 carries the Reschedule
            // status.
            Assert.Contains("\"Reschedule\"", Sign(runner).Split('\n').Single(l => l.Contains("\"00001007\"")));

            // In the same run 00001009 is completed with YES, to show it does not inherit the
            // first order's incomplete state.
            runner.Execute("type search_bar 00001009");
            runner.Execute("pick listview 1");
            PostInspection(runner);
            runner.Execute("tap NEXT");
            runner.Execute("button 2"); // YES
            Sign(runner);

            // Both completion states are read back through the API service by their ids, including
            // the reason typed above.
            var api = ApiDataService.Instance();
            var status = await api.GetWorkOrderCompletionStatus("500000000000007AAA");
            Assert.False(status.IsComplete);
            Assert.Equal("Customer needs the van back, wiring to finish", status.Description);
            Assert.True((await api.GetWorkOrderCompletionStatus("500000000000009AAA")).IsComplete);
        }

        [Fact]
        public async Task CustomerSignatureIsSavedShownAgainAndTheCompletedJobGoesBackToMyWorkOrders()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001008");
            runner.Execute("tap NEXT");
            TickAll(runner);
            runner.Execute("tap NEXT");
            var summary = Sign(runner);
            Assert.Contains("\"INSTALL SUMMARY\"", summary);
            Assert.Contains("toast: " + LanguageResolver.InspectionSaved, summary);

            // After reopening, NEXT leads to the signature already made. The name field shows the
            // stored name and is disabled, and no completed-job label appears yet.
            Reopen(runner, "00001008");
            var signature = runner.Execute("tap NEXT");
            Assert.Contains("AssetListEditText EditText \"Dana Driver\" (hint: ENTER CUSTOMER NAME HERE) (disabled)", signature);
            Assert.DoesNotContain(LanguageResolver.CompletedJobLabel, signature);
            // The stored pre-inspection signature is fetched and decoded. The pad's background
            // must be a bitmap of the same size, compared through the drawable's text form.
            var saved = await ApiDataService.Instance().GetInspectionSignature(SalesForceEnums.InspectionType.PreInspection, "500000000000008AAA");
            var image = await ApiDataService.Instance().GetImageBodyAsync(saved.ImageDataUrl);
            var picture = BitmapFactory.DecodeByteArray(image, 0, image.Length);
            Assert.Equal("bitmap " + picture.Width + "x" + picture.Height, PadPicture()?.ToString());

            // Three NEXTs step from the signature on to the post-inspection, which is then ticked
            // and confirmed with YES.
            runner.Execute("tap NEXT");
            runner.Execute("tap NEXT");
            runner.Execute("tap NEXT");
            TickAll(runner);
            runner.Execute("tap NEXT");
            Assert.Contains("\"" + LanguageResolver.CompletedJobLabel + "\"", runner.Execute("button 2")); // YES
            var myWorkOrders = Sign(runner);
            // Signing the post-inspection ends at MY WORK ORDERS, where 00001008 now reads
            // Completed - Awaits QC.
            Assert.Contains("toolbar_title TextView \"MY WORK ORDERS\"", myWorkOrders);
            Assert.Contains("\"Completed - Awaits QC\"", myWorkOrders.Split('\n').Single(l => l.Contains("\"00001008\"")));
        }

        [Fact]
        public async Task SaveWithNoSignatureIsRefusedAndClearsThePad()
        {
            var runner = await SalesForceTests.MyWorkOrder("00001006");
            runner.Execute("tap NEXT");
            TickAll(runner);
            runner.Execute("tap NEXT");
            runner.Execute("type AssetListEditText Dana Driver");
            // The pad is opened and closed with DONE without tapping the signature view, unlike
            // Sign, so no stroke is made.
            runner.Execute("tap clickMe");
            runner.Execute("tap DONE");

            var refused = runner.Execute("tap NEXT");
            Assert.Contains("\"" + LanguageResolver.NoSignature + "\"", refused);
            Assert.Contains("\"" + LanguageResolver.CannotSaveSignature + "\"", refused);
            // Dismissing the refusal puts the pad back to its tap-to-sign state.
            Assert.Contains("clickMe Button \"" + LanguageResolver.TapToSign + "\"", runner.Execute("button 1"));
            // Nothing was stored for this work order's pre-inspection, so the lookup returns null.
            Assert.Null(await ApiDataService.Instance().GetInspectionSignature(SalesForceEnums.InspectionType.PreInspection, "500000000000006AAA"));
        }

        /// <summary>The open work order's post-inspection with its four sections ticked, after the
        /// pre-inspection signed by the customer and Diagnostics.</summary>
        private static Runner PostInspection(Runner runner)
        {
            // From the work order: NEXT to the pre-inspection, ticked. NEXT to the signature,
            // which Sign completes. Then two more NEXTs, the second of which must show the
            // post-inspection.
            runner.Execute("tap NEXT");
            TickAll(runner);
            runner.Execute("tap NEXT");
            Sign(runner);
            runner.Execute("tap NEXT");
            Assert.Contains("\"POST-INSPECTION\"", runner.Execute("tap NEXT"));
            TickAll(runner);
            return runner;
        }

        private static void TickAll(Runner runner)
        {
            // Boxes are numbered from 1. Every caller assumes an inspection has four sections.
            for (int i = 1; i <= 4; i++) runner.Execute("tap OK " + i);
        }

        /// <summary>The customer's name and a stroke on the pad, then NEXT: the screen it leads to.</summary>
        private static string Sign(Runner runner)
        {
            runner.Execute("type AssetListEditText Dana Driver");
            runner.Execute("tap clickMe");
            runner.Execute("tap signature");
            runner.Execute("tap DONE");
            // The caller gets the screen after NEXT, so it can check where signing led.
            return runner.Execute("tap NEXT");
        }

        /// <summary>Back to MY WORK ORDERS, the work order opened again and NEXT: its inspection.</summary>
        private static string Reopen(Runner runner, string number)
        {
            // Navigate up opens the drawer, whose second entry is MY WORK ORDERS. Searching by the
            // number leaves the work order as the first row to pick.
            runner.Execute("tap Navigate up");
            runner.Execute("pick left_drawer 2");
            runner.Execute("type search_bar " + number);
            runner.Execute("pick listview 1");
            return runner.Execute("tap NEXT");
        }

        /// <summary>A section's two check boxes as the screen shows them.</summary>
        private static string Marks(string screen, string section)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.IndexOf("\"" + section + "\"");
            return lines[at + 1] + " " + lines[at + 2];
        }

        /// <summary>The picture the signature pad shows behind the strokes.</summary>
        private static Drawable PadPicture() => AndroidPlatform.RunOnUiThread(() =>
            AndroidPlatform.CurrentActivity.FindViewById<Xamarin.Controls.SignaturePadView>(Resource.Id.signature).BackgroundImageView.Drawable);
    }
}
