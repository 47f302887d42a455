/*
 * Shows one work order's asset summary with a round asset photo that Glide loads from the view
 * model's ImageUrl. The summary is fetched on a background task when the view is created and again
 * on every resume; on resume the photo is reloaded on the UI thread once that fetch completes.
 * Camera and external-storage permissions are checked in both places, and when both are granted
 * CanEditAssetPhotoAndroidPermission is set to false. Destroying the fragment disposes the asset
 * bitmap held by NavigationView.ImageDirectory.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TechnicianTool.Core;
using MvvmCross.Droid.Support.V4;
using System.Threading.Tasks;
using Refractored.Controls;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Load.Engine;
using System;
using Android.Support.V4.Content;
using Android;
using Android.Graphics;
using Android.Support.V4.App;
using MvvmCross;
using MvvmCross.IoC;
using TechnicianTool.Droid.Views.Navigation;
using TechnicianTool.Droid.Classes.Helpers;
using MvvmCross.Localization;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace TechnicianTool.Droid.Views.MyWorkOrders
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.navigationContainerOverTop, true)]
    [Register("techniciantool.droid.views.myworkorders.MyWorkOrderView")]
    public class MyWorkOrderView : MvxFragment
    {        
        View _view;
        /// <summary>
        /// Built in OnCreateView with a circle crop and both Glide caches skipped, so each load
        /// reads from ImageUrl again. OnResume reuses it, which relies on OnCreateView having run
        /// first.
        /// </summary>
        RequestOptions requestOptions;
        ImageView _assetImage;
        private Button _btnChangeImg;

        MyWorkOrderViewModel viewModel;
       
        public MyWorkOrderView() { RetainInstance = true; }
                     
        public override void OnAttach(Context context)
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnAttach(context);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Hack to not load older images.
            ViewModel.HasFetched = false;
            // The fetch is started without awaiting, so the Glide load below uses whatever
            // ImageUrl is present during inflation. The refreshed image comes from the reload in
            // OnResume.
            Task.Run(async () => 
            {                
                await ViewModel.FetchAssetSummary();
            });
            
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.MyWorkOrder, null);
            _assetImage = _view.FindViewById<CircleImageView>(Resource.Id.assetIconImage);
            _btnChangeImg = _view.FindViewById<Button>(Resource.Id.buttonChangeImage);
            _btnChangeImg.Click += _btnChangeImg_Click;

            var progress = _view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            // Tints the indeterminate spinner light gray by multiplying its colours.
            progress.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            // 1. Use RequestOptions to add transformations and other options
            requestOptions = new RequestOptions()
                    .Apply(RequestOptions.CircleCropTransform())
                    .Apply(RequestOptions.SkipMemoryCacheOf(true))
                    .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None));

            // 2. ImageURL comes from web and 3. use the RequestOptions with the circle transformation
            Glide.With(this.Context)
                .Load(ViewModel.AssetDetailsViewModel.ImageUrl)
                .Apply(requestOptions)
                .Into(_assetImage);

            // The flag changes only when both permissions are granted; if either is missing it
            // keeps its current value.
            bool camera = ContextCompat.CheckSelfPermission(this.Context, Manifest.Permission.Camera) == Permission.Granted;
            bool storage = ContextCompat.CheckSelfPermission(this.Context, Manifest.Permission.WriteExternalStorage) == Permission.Granted;

            if (camera && storage)
            {
                ViewModel.AssetDetailsViewModel.CanEditAssetPhotoAndroidPermission = false;
            }

            return _view;
        }

        void _btnChangeImg_Click(object sender, EventArgs e)
        {
            // When ShouldShowPopup is false the click does nothing in this handler.
            if(ViewModel.ShouldShowPopup)
            {
                var builder = new AlertDialog.Builder(this.Context);
                builder.SetTitle(LanguageResolver.DroidPermissionsTitle);
                builder.SetMessage(LanguageResolver.DroidPermissionsMessage);

                // The handler is empty, so OK only closes the dialog.
                builder.SetPositiveButton("OK", delegate (object senderAlert, DialogClickEventArgs args)
                {

                });
                Dialog dialog = builder.Create();
                dialog.Show();
            }
        }

        public override void OnResume()
        {
            bool camera = ContextCompat.CheckSelfPermission(this.Context, Manifest.Permission.Camera) == Permission.Granted;
            bool storage = ContextCompat.CheckSelfPermission(this.Context, Manifest.Permission.WriteExternalStorage) == Permission.Granted;

            if (camera && storage)
            {
                ViewModel.AssetDetailsViewModel.CanEditAssetPhotoAndroidPermission = false;
            }

            base.OnResume();            

            // Once the fetch completes, the image is loaded again on the UI thread, which Glide's
            // Into requires. The null-conditional Activity skips the reload if the fragment is no
            // longer attached.
            Task.Run(async () =>
            {
                await ViewModel.FetchAssetSummary();

                // 1. ImageURL comes from web and 2. use the RequestOptions with the circle transformation
                Activity?.RunOnUiThread(() =>
                    Glide.With(this.Context)
                    .Load(ViewModel.AssetDetailsViewModel.ImageUrl)
                    .Apply(requestOptions)
                    .Into(_assetImage));
            });

            Mvx.IoCProvider.Resolve<IDataService>().ForceFetch = false;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The bitmap is reached through the NavigationView type rather than an instance.
            // Setting it to null after Dispose means a later check sees null rather than a
            // disposed bitmap.
            if (TechnicianTool.Droid.Views.Navigation.NavigationView.ImageDirectory.AssetBitmap != null)
            {
                TechnicianTool.Droid.Views.Navigation.NavigationView.ImageDirectory.AssetBitmap.Dispose();
                TechnicianTool.Droid.Views.Navigation.NavigationView.ImageDirectory.AssetBitmap = null;
            }
        }

        /// <summary>
        /// Casts and caches the view model the same way, retrying while the cast yields null.
        /// </summary>
        public new MyWorkOrderViewModel ViewModel
        {
            get { return this.viewModel ?? (this.viewModel = base.ViewModel as MyWorkOrderViewModel); }
        }
    }
}
