using Android.App;
using Android.Content;
using Android.Provider;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Camera and gallery helpers of the photo screens; the picture in hand is kept in
    /// NavigationView.ImageDirectory.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Request code of a gallery pick; any other code is a camera capture.
        /// </summary>
        public const int PickImageId = 1000;

        public static bool IsThereAnAppToTakePictures()
        {
            return new Intent(MediaStore.ActionImageCapture).ResolveActivity(Application.Context.PackageManager) != null;
        }

        public static void CreateDirectoryForPictures()
        {
            NavigationView.ImageDirectory.Dir = Application.Context.GetExternalFilesDir(null);
            if (!NavigationView.ImageDirectory.Dir.Exists())
                NavigationView.ImageDirectory.Dir.Mkdirs();
        }

        public static string GetPathToImage(Android.Net.Uri uri)
        {
            return uri.Path;
        }

        /// <summary>
        /// Loads the picture file into AssetBitmap, scaled down to about size pixels.
        /// </summary>
        public static void SetPic(int size)
        {
            NavigationView.ImageDirectory.AssetBitmap = NavigationView.ImageDirectory.File.Path.LoadAndResizeBitmap(size, size);
        }
    }
}
