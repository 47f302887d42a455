/*
 * Lists inspection notes and lets the user add a photo note, taken with the camera or picked from
 * the gallery. Creating the view clears the lists, and OnResume refetches the notes in the
 * background. Both picture buttons first pass VerifyNotes and then start an external activity. The
 * result comes back through OnActivityResult, which records the chosen file in the shared
 * NavigationView.ImageDirectory and calls SaveImage. SaveImage reads the shared AssetBitmap after
 * Util.SetPic, encodes it as PNG off the UI thread and hands the bytes to the view model as a new
 * note.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.Content;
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
using System;
using System.Threading.Tasks;
using TechnicianTool.Common;
using TechnicianTool.Core;
using Java.IO;
using Java.Text;
using Java.Util;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.InspectionNotesView")]
    public class InspectionNotesView : MvxFragment
    {
        private View _view;
        MvxListView _listview;
        MvxAdapter _adapter;
        string path;

        InspectionNotesViewModel viewModel;

        public InspectionNotesView()
        {
            RetainInstance = true;

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // HasFetched is reset and the lists are cleared before inflating, so each newly
            // created view starts empty until the fetch started in OnResume fills it.
            ViewModel.HasFetched = false;
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            ViewModel.ClearAllList();
            _view = this.BindingInflate(Resource.Layout.FragmentSpecialView, null);
            _view.FindViewById<ProgressBar>(Resource.Id.progress).IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            _listview = _view.FindViewById<MvxListView>(Resource.Id.listview);
            _adapter =new NoteAdapter(Activity, (IMvxAndroidBindingContext)BindingContext,this);
            _listview.Adapter = _adapter;

            // The camera and gallery buttons are wired only when a camera app exists; otherwise
            // neither button gets a click handler.
            if (Util.IsThereAnAppToTakePictures())
            {
                Util.CreateDirectoryForPictures();
                ImageButton fab = _view.FindViewById<ImageButton>(Resource.Id.scanbarcode);
                fab.Click += TakeAPicture;
                ImageButton fab2 = _view.FindViewById<ImageButton>(Resource.Id.uploadbarcode);
                fab2.Click += UploadPicture;
            }

            

            return _view;
        }
        public override void OnResume()
        {
            base.OnResume();
            // Notes are fetched on a thread-pool task that is not awaited. OnResume returns at
            // once, and ForceFetch below is cleared before the fetch finishes.
            Task.Run(async () =>
            {
                await ViewModel.FetchNotes();
            });
            Mvx.Resolve<IDataService>().ForceFetch = false;
        }



        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled or failed capture or pick changes nothing beyond a garbage collection.
            if (resultCode != (int)Result.Ok)
            {
                GC.Collect();
                return;
            }

            try
            {
                // PickImageId marks the gallery chooser; every other request code, including the 0
                // used by TakeAPicture, is handled as a camera capture.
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
                    // The extension is the last three characters in lower case, so "photo.PNG"
                    // gives "png".
                    string extension = path.Substring(path.Length - 3, 3).ToLowerInvariant();
                    switch (extension)
                    {
                        case "png":
                            break;
                        default:
                            break;
                    }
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
                    Activity.SendBroadcast(mediaScanIntent);
                }

                SaveImage();
            }
            catch (Exception ex)
            {
                // On any exception the shared bitmap is disposed and cleared, and a two-second
                // error toast is shown.
                if (NavigationView.ImageDirectory.AssetBitmap != null)
                {
                    NavigationView.ImageDirectory.AssetBitmap.Dispose();
                    NavigationView.ImageDirectory.AssetBitmap = null;
                }


                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AssetImageError, ToastGravity.Center, 2000);

            }
            GC.Collect();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }


        private void TakeAPicture(object sender, System.EventArgs eventArgs)
        {
            if (!ViewModel.VerifyNotes())
                return;

            Intent intent = new Intent(MediaStore.ActionImageCapture);
            Android.Net.Uri image = null;

            try
            {
                // Every capture targets the same asset.jpg file, replacing the previous one. The
                // camera app receives that file as a FileProvider content URI.
                NavigationView.ImageDirectory.File = new File(NavigationView.ImageDirectory.Dir, "asset.jpg");
                image = FileProvider.GetUriForFile(Activity, GetString(Resource.String.file_authority), NavigationView.ImageDirectory.File);

                intent.PutExtra(MediaStore.ExtraOutput, image);
            }
            catch (IOException ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Center, 3000);
                return;
            }

            intent.SetFlags(ActivityFlags.ClearTop);
            // If no installed activity handles the capture intent, the click does nothing. Request
            // code 0 routes the result to the camera branch of OnActivityResult.
            if (intent.ResolveActivity(Activity.PackageManager) != null)
            {
                StartActivityForResult(intent, 0);
            }
        }

        private void UploadPicture(object sender, System.EventArgs eventArgs)
        {
            if (!ViewModel.VerifyNotes())
                return;

            var imageIntent = new Intent();
            imageIntent.SetType("image/*");
            imageIntent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(
                Intent.CreateChooser(imageIntent, "Select Picture"), Util.PickImageId);
        }

        private void SaveImage()
        {
            // After Util.SetPic runs, a null AssetBitmap means there is nothing to save and no
            // note is added.
            Util.SetPic(200);
            if (NavigationView.ImageDirectory.AssetBitmap == null)
            {
                return;
            }
            // Encoding and adding the note run on a thread-pool task that is not awaited, so
            // exceptions there are not caught by OnActivityResult.
            Task.Run(async () =>
            {
                await Task.Delay(1);
                byte[] image;
                using (var imageStream = new System.IO.MemoryStream())
                {
                    NavigationView.ImageDirectory.AssetBitmap.Compress(Bitmap.CompressFormat.Png, 100, imageStream);
                    image = imageStream.ToArray();
                }

                if (image != null)
                {
                    InspectionNoteViewModel noteModal = new InspectionNoteViewModel();
                    noteModal.ImageData = image;
                    ViewModel.DoAddImage(noteModal);
                }
            });
        }

        public void ShowLargeImage(InspectionNoteViewModel note)
        {

        }

        public InspectionNotesViewModel ViewModel
        {
            // Casts the view model once and caches it; a failed cast yields null and is retried on
            // the next access.
            get { return viewModel ?? (viewModel = base.ViewModel as InspectionNotesViewModel); }
        }
    }
}
