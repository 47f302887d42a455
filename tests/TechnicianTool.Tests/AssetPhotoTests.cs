using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;
using AndroidHost;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Mobile.Api.Client;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// The asset photo on the asset summary, through the host's runner: the phone's camera or gallery
    /// gives a picture, the app shows it, stores it on the server and shows it when the summary opens
    /// again; a user without the photo privilege is not offered the buttons.
    /// </summary>
    [Collection("Mvx")]
    public class AssetPhotoTests
    {
        [Fact]
        public async Task TakenPictureIsShownStoredAndShownWhenTheSummaryOpensAgain()
        {
            var runner = SelectionsTests.AssetSearch("south");
            Assert.DoesNotContain("(bitmap", OpenSummary(runner)); // Van 3 has no photo yet

            var screen = runner.Execute("tap Take a picture");
            Assert.Contains("ImageView ImageView (bitmap 64x48)", screen);
            Assert.Contains("toast: " + LanguageResolver.AssetImageSaved, screen);

            var asset = await Mvx.Resolve<ITechnicianToolMobileApiClient>().GetAssetSummary("INT", 2003);
            var stored = await new HttpClient().GetByteArrayAsync(asset.ImageUrl);
            var picture = BitmapFactory.DecodeByteArray(stored, 0, stored.Length);
            Assert.Equal((64, 48), (picture.Width, picture.Height));

            runner.Execute("back");
            Assert.Contains("existingImageView ImageView (bitmap 64x48)", PhotoShown(runner, OpenSummary(runner)));
        }

        [Fact]
        public void PickedPictureReplacesTheAssetPhoto()
        {
            var runner = SelectionsTests.AssetSearch();
            Assert.Contains("existingImageView ImageView (bitmap 1x1)", PhotoShown(runner, OpenSummary(runner))); // Van 12's photo

            var screen = runner.Execute("tap Pick a picture");
            Assert.Contains("ImageView ImageView (bitmap 64x48)", screen);
            Assert.Contains("toast: " + LanguageResolver.AssetImageSaved, screen);

            runner.Execute("back");
            Assert.Contains("existingImageView ImageView (bitmap 64x48)", PhotoShown(runner, OpenSummary(runner)));
        }

        [Fact]
        public void UserWithoutThePhotoPrivilegeIsNotOfferedThePhotoButtons()
        {
            var screen = OpenSummary(SelectionsTests.AssetSearch("south", "fleetviewer", "viewer123"));
            Assert.Contains("\"Van 3\"", screen);
            Assert.DoesNotContain("Take a picture", screen);
            Assert.DoesNotContain("Pick a picture", screen);
        }

        /// <summary>
        /// The screen once the summary's photo is shown: the view downloads it in the background, which may
        /// end after the screen has settled.
        /// </summary>
        internal static string PhotoShown(Runner runner, string screen) =>
            screen.Contains("existingImageView ImageView (bitmap") ? screen : runner.Execute("wait");

        private static string OpenSummary(Runner runner)
        {
            runner.Execute("type search_edittext Van");
            return runner.Execute("tap Search");
        }
    }
}
