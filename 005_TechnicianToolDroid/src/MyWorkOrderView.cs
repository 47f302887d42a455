/*
 * Shows a work order's asset details, its current image and an inventory summary, and lets the
 * user replace the asset image from the camera or the gallery. Binding pushes the view model's
 * ImageUrl into this fragment, whose setter downloads that image in the background and shows it in
 * the existing-image view. A capture or pick returns through OnActivityResult, which records the
 * file in the shared NavigationView.ImageDirectory, sets the image type and calls ShowImage.
 * ShowImage displays the bitmap, and SaveImage PNG-encodes it and passes it to the view model's
 * SaveAssetImage. Creating the view also asks for write-storage permission when it is missing.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using SignaturePad;
using TechnicianTool.Common;
using TechnicianTool.Core;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Helpers;
using Java.IO;
using Android.Media;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using Android.Net;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.MyWorkOrderView")]
    public class MyWorkOrderView : MvxFragment
    {
        /// <summary>
        /// Shows a newly captured or picked image. It and _exisitngImageView are toggled so that
        /// only one of them is visible.
        /// </summary>
        ImageView _assetImageView;
        ImageView _exisitngImageView;
        ImageView _newAassetImageView;
        string path;
        private View _view;
        private ScrollView _scrollView;
        private int screenheight;
        private const float TextSize = 16;

        private LinearLayout asset_details_content;
        private LinearLayout assetDetailsHeader;

        private AssetDetailsView _assetDetails;

        private static readonly int REQUEST_WRITE_STORAGE = 1;

        readonly string[] Permissions =
{
            Manifest.Permission.WriteExternalStorage

        };

        public async void OnAssetDetailsClicked(object sender, EventArgs e)
        {
            // Toggles the details panel. Any state other than Visible, including Invisible,
            // becomes Visible, and Gone removes the panel from layout.
            if (asset_details_content.Visibility == ViewStates.Visible)
                asset_details_content.Visibility = ViewStates.Gone;
            else
                asset_details_content.Visibility = ViewStates.Visible;
        }


        private MyWorkOrderViewModel viewModel;

        public MyWorkOrderView()
        {
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // HasFetched is reset every time a new view is created, before base setup and binding
            // run.
            ViewModel.HasFetched = false;
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.FragmentWorkOrder, null);
            _assetDetails = new AssetDetailsView(_view);
            _scrollView = _view.FindViewById<ScrollView>(Resource.Id.approveScrollView);
            _view.FindViewById<ProgressBar>(Resource.Id.progress).IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            _assetImageView = _view.FindViewById<ImageView>(Resource.Id.ImageView);
            _exisitngImageView = _view.FindViewById<ImageView>(Resource.Id.existingImageView);
            // Starts with the new-image view hidden and the asset_large placeholder shown, until a
            // downloaded or new image replaces it.
            _assetImageView.Visibility = ViewStates.Gone;
            _exisitngImageView.Visibility = ViewStates.Visible;
            _exisitngImageView.SetImageResource(Resource.Drawable.asset_large);
            // The asset-details helper returns a binding set for its own fields. The ImageUrl
            // binding is added to that set before the single Apply, so the view model's ImageUrl
            // reaches this fragment's ImageUrl setter.
            var bindSet = _assetDetails.InitAssetDetailsBinding<MyWorkOrderView, MyWorkOrderViewModel>(this);

            bindSet.Bind(this).For("ImageUrl").To(vm => vm.ImageUrl);
            bindSet.Apply();

            asset_details_content = _view.FindViewById<LinearLayout>(Resource.Id.asset_details_content);
            assetDetailsHeader = _view.FindViewById<LinearLayout>(Resource.Id.asset_details_header);
            assetDetailsHeader.Click += OnAssetDetailsClicked;

            asset_details_content.Visibility = ViewStates.Visible;



            if (Util.IsThereAnAppToTakePictures())
            {
                Util.CreateDirectoryForPictures();
                ImageButton fab = _view.FindViewById<ImageButton>(Resource.Id.scanbarcode);
                fab.Click += TakeAPicture;
                ImageButton fab2 = _view.FindViewById<ImageButton>(Resource.Id.uploadbarcode);
                fab2.Click += UploadPicture;
            }

            IWindowManager windowManager = Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
            DisplayMetrics displayMetrics = new DisplayMetrics();
            windowManager.DefaultDisplay.GetMetrics(displayMetrics);
            screenheight = displayMetrics.HeightPixels;

            TextView topView = _view.FindViewById<TextView>(Resource.Id.inventoryText);
            // The two texts are joined by one space. The first text is coloured green and the
            // second grey, and the space stays plain. For "Parts" and "needed", green covers 0–5
            // and grey covers 6–12.
            var topSpan = new SpannableString(ViewModel.InventoryViewList + " " + ViewModel.InventoryRequirementsText);
            topSpan.SetSpan(new ForegroundColorSpan(Colors.TalsaTixGreen), 0, ViewModel.InventoryViewList.Length, 0);
            topSpan.SetSpan(new ForegroundColorSpan(Colors.GreyText), ViewModel.InventoryViewList.Length + 1, ViewModel.InventoryViewList.Length + 1 + ViewModel.InventoryRequirementsText.Length, 0);

            topView.SetText(topSpan, TextView.BufferType.Spannable);
            // Without write-storage permission, the user either sees an explanation dialog whose
            // Allow button makes the request or, when no rationale is needed, is asked directly.
            if (ContextCompat.CheckSelfPermission(this.Context, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this.Activity, Manifest.Permission.WriteExternalStorage))
                {
                    var builder = new AlertDialog.Builder(Context);
                    builder.SetTitle("Permissions");
                    builder.SetMessage("We need write to the external storage for this step to work correctly.");
                    builder.SetPositiveButton("Allow", (senderAlert, args) =>
                    {
                        ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_WRITE_STORAGE);
                    });
                    builder.Create().Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_WRITE_STORAGE);
                }
            }
            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Fetches the asset summary on a thread-pool task without awaiting it. ForceFetch is
            // cleared right after the fetch starts, not when it finishes.
            Task.Run(async () =>
            {
                await ViewModel.FetchAssetSummary();
            });
            Mvx.Resolve<IDataService>().ForceFetch = false;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The bitmap lives on the shared NavigationView.ImageDirectory. It is disposed here to
            // free its native memory and set to null so later null checks see no bitmap.
            if (NavigationView.ImageDirectory.AssetBitmap != null)
            {
                NavigationView.ImageDirectory.AssetBitmap.Dispose();
                NavigationView.ImageDirectory.AssetBitmap = null;
            }
        }

        public MyWorkOrderViewModel ViewModel
        {
            get { return viewModel ?? (viewModel = base.ViewModel as MyWorkOrderViewModel); }
        }

        private string _imageURL;

        /// <summary>
        /// Gets /sets Image Url string
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return _imageURL;
            }
            set
            {
                _imageURL = value;
                if (value != null)
                {
                    // The download blocks, so it runs on a thread-pool task, and the bitmap is set
                    // through RunOnUiThread because views may only be changed on the UI thread. A
                    // continuation that runs only when the task faulted passes the exception to
                    // ErrorHandler.
                    Task.Run(() =>
                    {
                        Bitmap bitmat = GetImageBitmapFromUrl(value);
                        if (bitmat != null)
                        {
                            Activity.RunOnUiThread(() => { _exisitngImageView.SetImageBitmap(bitmat); });
                        }
                    }).ContinueWith((arg1, arg2) => ErrorHandler.HandleError(arg1.Exception), SynchronizationContext.Current, TaskContinuationOptions.OnlyOnFaulted);
                }
            }
        }

        void RequestStoragePermission(object senderAlert, DialogClickEventArgs args)
        {
            ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_WRITE_STORAGE);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cancelling the camera or picker clears IsGettingNewImage and leaves the current
            // image as it is.
            if (resultCode != (int) Result.Ok)
            {
                GC.Collect();
                ViewModel.IsGettingNewImage = false;
                return;
            }

            try
            {
                // PickImageId means the gallery chooser; any other request code, such as the 0
                // from TakeAPicture, is treated as a camera capture.
                if (requestCode == Util.PickImageId)
                {
                    if (data == null)
                    {
                        GC.Collect();
                        return;
                    }

                    Android.Net.Uri uri = data.Data;


                    path = Util.GetPathToImage(uri);

                    NavigationView.ImageDirectory.File = new File(path);
                    // Takes the last three characters in lower case: "png" selects PNG, and
                    // anything else, such as "jpg" or "peg" from ".jpeg", selects JPEG.
                    string extension = path.Substring(path.Length - 3, 3).ToLowerInvariant();
                    switch (extension)
                    {
                        case "png":
                            ViewModel.ImageExtension = AllowedImageType.PNG;
                            break;
                        default:
                            ViewModel.ImageExtension = AllowedImageType.JPEG;
                            break;
                    }

                    ShowImage();
                }
                else
                {
                    if (NavigationView.ImageDirectory.File == null)
                    {
                        NavigationView.ImageDirectory.File = new File(NavigationView.ImageDirectory.Dir, "asset.jpg");
                    }

                    Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(NavigationView.ImageDirectory.File);
                    mediaScanIntent.SetData(contentUri);
                    // Asks the media scanner to index the new photo; a camera capture is always
                    // stored as a JPEG file.
                    Activity.SendBroadcast(mediaScanIntent);
                    ViewModel.ImageExtension = AllowedImageType.JPEG;
                    ShowImage();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while handling the result disposes and clears the shared
                // bitmap, resets IsGettingNewImage and shows a two-second error toast.
                if (NavigationView.ImageDirectory.AssetBitmap != null)
                {
                    NavigationView.ImageDirectory.AssetBitmap.Dispose();
                    NavigationView.ImageDirectory.AssetBitmap = null;
                }
                ViewModel.IsGettingNewImage = false;


                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AssetImageError, ToastGravity.Center, 2000);

            }
            GC.Collect();
        }

        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                // DownloadData blocks until the whole body is read and throws on network or HTTP
                // errors, which reach the ImageUrl continuation.
                var imageBytes = webClient.DownloadData(url);
                // An empty body gives null, and DecodeByteArray also returns null for bytes it
                // cannot decode.
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }

        private void ShowImage()
        {
            // Util.SetPic(1000) runs before the shared bitmap is read; a null bitmap simply clears
            // the image view.
            Util.SetPic(1000);
            _assetImageView.SetImageBitmap(NavigationView.ImageDirectory.AssetBitmap);
            // Posting to the UI synchronization context runs the scroll after the current callback
            // returns instead of immediately, then scrolls the page to its bottom.
            Application.SynchronizationContext.Post(ignored =>
            {
                _scrollView.FullScroll(FocusSearchDirection.Down);
            }, null);
            SaveImage();
        }

        private void SaveImage()
        {
            if (NavigationView.ImageDirectory.AssetBitmap == null)
            {
                return;
            }
            // Encoding and upload run on a thread-pool task that is not awaited, so exceptions
            // there are not caught by OnActivityResult.
            Task.Run(async () =>
            {



                byte[] image;
                using (var imageStream = new System.IO.MemoryStream())
                {
                    // PNG is lossless, so the quality value 100 has no effect on the encoding.
                    NavigationView.ImageDirectory.AssetBitmap.Compress(Bitmap.CompressFormat.Png, 100, imageStream);
                    image = imageStream.ToArray();
                }

                if (image != null)
                {
                    ViewModel.ImageArray = image;
                }

                ViewModel.IsLoading = true;

                await ViewModel.SaveAssetImage();

            });
        }

        private void TakeAPicture(object sender, System.EventArgs eventArgs)
        {
            // Switches to the new-image view and blanks it so that the old picture is not shown
            // while the camera is open.
            _assetImageView.Visibility = ViewStates.Visible;
            _exisitngImageView.Visibility = ViewStates.Gone;
            _assetImageView.SetImageBitmap(null);
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            Android.Net.Uri image = null;

            try
            {
                NavigationView.ImageDirectory.File = new File(NavigationView.ImageDirectory.Dir, "asset.jpg");
                // The camera app receives a FileProvider content URI as its output target, built
                // with the authority from the file_authority string resource.
                image = FileProvider.GetUriForFile(Activity, GetString(Resource.String.file_authority), NavigationView.ImageDirectory.File);
                intent.PutExtra(MediaStore.ExtraOutput, image);
            }
            catch (IOException ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Center, 3000);
                return;
            }


            // If no activity handles the capture intent, nothing is started. Request code 0 sends
            // the result to the camera branch of OnActivityResult.
            if (intent.ResolveActivity(Activity.PackageManager) != null)
            {
                StartActivityForResult(intent, 0);
            }
        }

        private void UploadPicture(object sender, System.EventArgs eventArgs)
        {
            // Uses the same view swap as a capture; the chooser result returns under PickImageId
            // to the gallery branch of OnActivityResult.
            _assetImageView.Visibility = ViewStates.Visible;
            _exisitngImageView.Visibility = ViewStates.Gone;
            _assetImageView.SetImageBitmap(null);
            var imageIntent = new Intent();
            imageIntent.SetType("image/*");
            imageIntent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(
                Intent.CreateChooser(imageIntent, "Select Picture"), Util.PickImageId);
        }
    }
}
