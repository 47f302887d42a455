using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using System;
using System.IO;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Upload;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace TechnicianTool.Droid.Views.Upload
{
    /// <summary>
    /// Dialog that sets an asset photo from the camera or the gallery, turns it into PNG bytes and
    /// hands them to the view model for upload.
    /// </summary>
    public class ChangePhotoPopupView : MvxDialogFragment
    {
        private View _view;
        private new ChangePhotoPopupViewModel viewModel;

        readonly string[] Permissions =
        {
              Manifest.Permission.WriteExternalStorage, Manifest.Permission.Camera
            };

        static readonly int REQUEST_WRITE_STORAGE = 1;

        /// <summary>
        /// The first call always asks for both permissions. Later calls ask again only while camera
        /// or storage is denied and Android still offers a rationale for the camera; otherwise the
        /// popup closes and an explanatory alert is shown instead.
        /// </summary>
        private void RequestDroidPermissions()
        {
            if (ViewModel.AssetDetailsViewModel.CountPermissionRequested == 0)
            {
                //If permissions was not requested before, then we will do it anyway
                ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_WRITE_STORAGE);
                // The counter is kept on AssetDetailsViewModel, so it persists across openings of
                // this popup and only the first opening takes the unconditional branch.
                ViewModel.AssetDetailsViewModel.CountPermissionRequested++;
            }
            else if (ViewModel.AssetDetailsViewModel.CountPermissionRequested > 0)
            {
                var camera = ContextCompat.CheckSelfPermission(Context, Manifest.Permission.Camera) == Permission.Denied;
                var storage = ContextCompat.CheckSelfPermission(Context, Manifest.Permission.WriteExternalStorage) == Permission.Denied;
                if (camera || storage)
                {
                    //If permissions is not given, we will ask for requisition and if we need to show de rationale for what we will do with them
                    var showRationale = ActivityCompat.ShouldShowRequestPermissionRationale(Activity, Manifest.Permission.Camera);
                    // A false rationale after an earlier request usually means the user chose not
                    // to be asked again, so another request would return without showing anything.
                    if (showRationale == true)
                    {
                        ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_WRITE_STORAGE);
                        return;
                    }
                    else
                    {
                        //If we already requested permissions and neither was given, then we will request again and show the Rationale of what we are doing with these permissions
                        ViewModel.AssetDetailsViewModel.CanEditAssetPhotoAndroidPermission = true;
                        var alert = new AlertDialog.Builder(Context);
                        alert.SetTitle(LanguageResolver.DroidPermissionsTitle);
                        alert.SetMessage(LanguageResolver.DroidPermissionsMessage);
                        alert.SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            Dismiss();
                        });
                        Dialog dialog = alert.Create();
                        // The popup is dismissed before the alert is shown, so the alert stands
                        // alone. Its OK handler calls Dismiss on this fragment again.
                        Dismiss();
                        dialog.Show();
                    }
                }
            }
        }

        private void SaveImage()
        {
            // Util.SetPic loads the picked or captured file into AssetBitmap; if nothing loads, no
            // upload is started.
            Util.SetPic(1000);
            if (NavigationView.ImageDirectory.AssetBitmap == null)
            {
                return;
            }
            // Run Async
            Task.Run(async () =>
            {
                //Convert image to array of bytes so the SaveAssetImages API can receive it
                byte[] imageBytes;
                using (var stream = new MemoryStream())
                {
                    // PNG ignores the quality value of 100 and is lossless, so the uploaded bytes
                    // are PNG even when ImageExtension is set to JPEG.
                    NavigationView.ImageDirectory.AssetBitmap.Compress(
                        Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
                    imageBytes = stream.ToArray();
                }
                if (imageBytes != null)
                {
                    ViewModel.ImageArray = imageBytes;
                }
                // IsLoading true for showing the wait icon
                ViewModel.IsLoading = true;
                // Await the Call
                await ViewModel.SaveAssetImage();
            });
        }

        private void TakeAPicture(object sender, EventArgs eventArgs)
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);

            try
            {
                // The camera writes to this fixed file name, so each capture overwrites the
                // previous one; OnActivityResult falls back to the same path.
                NavigationView.ImageDirectory.File = new File(NavigationView.ImageDirectory.Dir, "asset.jpg");
                Uri photoURI = FileProvider.GetUriForFile(Activity,
                                                      GetString(Resource.String.file_authority), NavigationView.ImageDirectory.File);

                intent.PutExtra(MediaStore.ExtraOutput, photoURI);
            }
            catch (IOException ex)
            {
                Mvx.IoCProvider.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, TechnicianTool.Common.ToastGravity.Bottom, 3000);
                return;
            }

            // If no camera app can handle the intent, the click does nothing without any message.
            if (intent.ResolveActivity(Activity.PackageManager) != null)
            {
                //Calling xamarin to use camera in Android and save the image
                StartActivityForResult(intent, 0);
            }
        }

        private void UploadPicture(object sender, EventArgs eventArgs)
        {
            Intent imageIntent = new Intent();
            imageIntent.SetType("image/*");
            imageIntent.SetAction(Intent.ActionPick);
            // Util.PickImageId separates gallery results from camera results (request code 0) in
            // OnActivityResult.
            StartActivityForResult(Intent.CreateChooser(imageIntent, "Select Picture"), Util.PickImageId);
        }

        private void DismissPopup(object sender, EventArgs eventArgs)
        {
            Dismiss();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.popup_changephoto, null);
            InitBindings();
            RequestDroidPermissions();
            // When no camera app is found, none of the button handlers are attached, including
            // Cancel and gallery import.
            if (Util.IsThereAnAppToTakePictures())
            {
                Util.CreateDirectoryForPictures(); //Creates a folder with a jpg file in it, to be pre-populated to get a file wich to save the image in.
                var takeAPictureButton = _view.FindViewById<ImageButton>(Resource.Id.TakeAPictureButton);
                takeAPictureButton.Click += TakeAPicture;
                var importPictureButton = _view.FindViewById<ImageButton>(Resource.Id.ImportPictureButton);
                importPictureButton.Click += UploadPicture;
                var dismissPopup = _view.FindViewById<Button>(Resource.Id.cancelButton);
                dismissPopup.Click += DismissPopup;
            }
            return _view;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // -1 is Activity.RESULT_OK; a cancelled or failed camera or gallery result only frees
            // memory and leaves the popup open.
            if (resultCode != -1)
            {
                GC.Collect(); //Forces garbage collector to free memory used on camera process
                return;
            }

            // The popup closes before the image is processed, so errors below appear as a toast
            // after it is gone.
            Dismiss();

            try
            {
                if (requestCode == Util.PickImageId)
                {
                    //In case the user goes back without taking or selecting a picture on the imagepicker
                    if (data == null)
                    {
                        GC.Collect(); //Forces garbage collector to free memory used on camera process
                        return;
                    }

                    //"Capturing" Uri given to us and saves it on the picture that will represent the asset
                    Uri photoUri = data.Data;

                    string pathtoImage = Util.GetPathToImage(photoUri);
                    NavigationView.ImageDirectory.File = new File(pathtoImage); //Gets the image to the asset
                    // Takes the last three characters as the extension: "photo.png" gives "png",
                    // while "photo.jpeg" gives "peg", which falls to JPEG. A path shorter than
                    // three characters throws and lands in the catch below.
                    string imageExtension = pathtoImage.Substring(pathtoImage.Length - 3, 3);

                    switch (imageExtension.ToLowerInvariant())
                    {
                        case "png": ViewModel.ImageExtension = Mobile.Api.Shared.Common.Enums.AllowedImageType.PNG;
                            break;
                        default: ViewModel.ImageExtension = Mobile.Api.Shared.Common.Enums.AllowedImageType.JPEG;
                            break;
                    }

                    SaveImage();
                }
                else
                {
                    //If the user took a new picture on the camera and not selected one from the gallery
                    if (NavigationView.ImageDirectory.File == null)
                    {
                        NavigationView.ImageDirectory.File = new File(NavigationView.ImageDirectory.Dir, "asset.jpg");
                    }
                    //Scanning for the added file
                    Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                    Uri contentUri = Uri.FromFile(NavigationView.ImageDirectory.File);
                    mediaScanIntent.SetData(contentUri);
                    Activity.SendBroadcast(mediaScanIntent);
                    ViewModel.ImageExtension = Mobile.Api.Shared.Common.Enums.AllowedImageType.JPEG; //When camera takes the photo it saves as jpg
                    SaveImage();
                }
            }
            //For any unexpected errors resolving the camera or photo uploader
            catch (Exception)
            {
                // Drops a partly loaded bitmap so a failed attempt does not keep its memory or
                // leave a stale image for the next try.
                if (NavigationView.ImageDirectory.AssetBitmap != null)
                {
                    NavigationView.ImageDirectory.AssetBitmap.Dispose();
                    NavigationView.ImageDirectory.AssetBitmap = null;
                }

                Mvx.IoCProvider.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AssetImageError, TechnicianTool.Common.ToastGravity.Bottom, 2000);
            }
            GC.Collect(); //Forces garbage collector to free memory used on camera process
        }/// <summary>
         /// Gets ViewModel.
         /// </summary>
        public new ChangePhotoPopupViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as ChangePhotoPopupViewModel);

        private void InitBindings()
        {
            // Get View Model
            var set = this.CreateBindingSet<ChangePhotoPopupView, ChangePhotoPopupViewModel>();
            set.Apply();
        }
    }
}
