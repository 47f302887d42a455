/*
 * Portrait activity for choosing how to log in. It inflates its layout, applies an empty binding
 * set, writes the app version into an optional label and tints the progress spinner.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V7.AppCompat;
using TechnicianTool.Core.ViewModels;
using Java.Lang;
using Android.Content.PM;
using Android.Runtime;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Views
{
    [MvxActivityPresentation]
    [Activity(Name = "techniciantool.droid.LoginSelectionView", NoHistory = false, Theme = "@style/_TalsaTixNoBar")]
    public class LoginSelectionView : MvxAppCompatActivity<LoginSelectionViewModel>
    {
        private LoginSelectionViewModel _viewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // SensorPortrait allows both portrait directions but never landscape.
            RequestedOrientation = ScreenOrientation.SensorPortrait;
            SetContentView(Resource.Layout.LoginSelectionView);

            var bindingSet = this.CreateBindingSet<LoginSelectionView, LoginSelectionViewModel>();
            bindingSet.Apply();

            Android.Widget.TextView nfcNumberTextView = FindViewById<TextView>(Resource.Id.loginVersion);
            
            // The version label is optional, and the layout may leave it out.
            if (nfcNumberTextView != null)
            {
                nfcNumberTextView.Text = LoginVersion;
            }


            var progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            // Multiply with light gray tints the spinner's animated drawable.
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);
        }

        /// <summary>
        /// The base view model is read once and cached.
        /// </summary>
        public LoginSelectionViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel);
        public string LoginVersion
        {
            get
            {
                // The label is rebuilt on each read. For example, version name "2.1" and code 37
                // give "2.1 Build 37", which then follows the localized LoginVersion text and a
                // space.
                string VersionName= PackageManager.GetPackageInfo(PackageName, 0).VersionName + " Build " + PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                return string.Format("{0} {1}", LanguageResolver.LoginVersion, VersionName);

            }
        }
    }
}
