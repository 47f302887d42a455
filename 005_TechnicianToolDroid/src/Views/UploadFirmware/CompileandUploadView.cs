/*
 * Fragment for the firmware compile and upload screen. It inflates its layout, sets the shared
 * navigation menu icon to a plus with no badge, binds the view model's loading state and wires the
 * back button to the view model. The button fields are found right after inflation because
 * InitBackButton uses them. Attach and detach both run the navigation bar helper, and attach also
 * makes the host window's navigation bar translucent.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Upload;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.UploadFirmware
{
    /// <summary>
    /// Shown inside the NavigationViewModel host in the content frame and added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.UploadFirmware.CompileandUploadView")]
    public class CompileandUploadView : MvvmCross.Droid.Support.V4.MvxFragment
    {
        private View _view;
        private NavigationView _navigationView;

        private ImageButton backButton;
        private Button btnCompileandUpload;

        private CompileandUploadViewModel viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = false;
            base.OnCreateView(inflater, container, savedInstanceState);
            // NavigationView.Instance can be null, so the icon call is guarded and skipped when no
            // navigation view exists.
            _navigationView = NavigationView.Instance;
            _navigationView?.SetMenuIconAndBadge(NavigationIcon.Plus, false);
            _view = this.BindingInflate(Resource.Layout.view_uploadfirmware, null, true);
            backButton = _view.FindViewById<ImageButton>(Resource.Id.backButton);
            btnCompileandUpload = _view.FindViewById<Button>(Resource.Id.btnCompileandUpload);

            InitBindings();
            InitBackButton();

            return _view;
        }

        public override void OnAttach(Context context)
        {
            // Adds the translucent navigation flag to the host activity's window before the helper
            // runs.
            Activity.Window.AddFlags(Android.Views.WindowManagerFlags.TranslucentNavigation);
            TranslucentHelper.NormalNavigationBar(this);
            base.OnAttach(context);
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Runs the navigation bar helper again as the fragment leaves its activity.
        /// </summary>
        public override void OnDetach()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDetach();
        }

        /// <summary>
        /// Casts the base view model once and caches it; a null cast result is not cached.
        /// </summary>
        public CompileandUploadViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as CompileandUploadViewModel);

        private void InitBindings()
        {
            var set = this.CreateBindingSet<CompileandUploadView, CompileandUploadViewModel>();
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading);
            set.Apply();
        }

        private void InitBackButton()
        {
            // The click handler is async void, so DoBack finishes after the click returns, and any
            // exception it throws is raised on the UI context rather than passed to a caller.
            backButton.Click += async (object o, System.EventArgs e) =>
            {
                await ViewModel.DoBack();
            };
        }

        private void UploadButton()
        {
            btnCompileandUpload.Click += async (object o, System.EventArgs e) =>
            {
                await ViewModel.CompileConfig();
            };
        }

    }
}
