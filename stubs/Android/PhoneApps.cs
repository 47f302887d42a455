// Stand-in for the phone's own camera and gallery apps: the activities that answer an app's implicit intents
// MediaStore.ActionImageCapture (a small blank picture written where the intent's output asks) and
// Intent.ActionGetContent for an image (a blank picture of the gallery, handed back by its content address).
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;

namespace Android.App
{
    static class PhoneApps
    {
        /// <summary>The phone's app that answers an implicit intent, or null when none does.</summary>
        internal static ComponentName Resolve(Intent intent) =>
            intent.Action == MediaStore.ActionImageCapture ? new ComponentName("com.android.camera", typeof(CameraActivity))
            : intent.Action == Intent.ActionGetContent && intent.Type?.StartsWith("image/") == true ? new ComponentName("com.android.gallery", typeof(GalleryActivity))
            : null;

        /// <summary>A blank white picture, 64 by 48, written as the stand-in's pictures are (PNG).</summary>
        internal static void WritePicture(string path)
        {
            var picture = Bitmap.CreateBitmap(64, 48, Bitmap.Config.Argb8888);
            picture.EraseColor(Color.White.ToArgb());
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using var file = File.Create(path);
            picture.Compress(Bitmap.CompressFormat.Png, 100, file);
        }

        /// <summary>Takes a picture at once, into the file the output address names (a FileProvider or file
        /// address), and hands back OK.</summary>
        sealed class CameraActivity : Activity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                if (Intent.Extras?.Get(MediaStore.ExtraOutput) is Android.Net.Uri output)
                    WritePicture(output.Path);
                SetResult(Result.Ok);
                Finish();
            }
        }

        /// <summary>The user picks the gallery's one picture: OK, with its content address as the data.</summary>
        sealed class GalleryActivity : Activity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                var picture = new Java.IO.File(AndroidPlatform.Folder("gallery"), "picture.png");
                WritePicture(picture.Path);
                SetResult(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://media" + picture.AbsolutePath)));
                Finish();
            }
        }
    }
}
