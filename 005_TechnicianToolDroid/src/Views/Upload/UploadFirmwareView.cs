/*
 * Presents the firmware upload page as a back-stacked fragment in the navigation host's content
 * frame. Creation first sets the shared navigation menu icon. It then inflates the bound layout
 * and wires the IsLoading binding, the back button and the upload button in that order, each
 * reading controls from _view. Clicks go to the view model's DoBack and UploadFirmware, and both
 * calls are awaited. Both attach and detach call TranslucentHelper.NormalNavigationBar.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Upload;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.Upload
{
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
         addToBackStack: true)]
    [Register("techniciantool.droid.views.UploadFirmware.UploadFirmwareView")]
    public class UploadFirmwareView : MvxFragment
    {
        private View _view;
        /// <summary>
        /// Shared navigation instance captured during view creation; it may be null.
        /// </summary>
        private TechnicianTool.Droid.NavigationView _navigationView;
        private new UploadFirmwareViewModel viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);
            _navigationView = NavigationView.Instance;
            _navigationView?.SetMenuIconAndBadge(NavigationIcon.BackGreen, false);
            _view = this.BindingInflate(Resource.Layout.page_firmwareupload, null);

            InitBindings();
            InitBackButton();
            UploadButton();

            return _view;
        }

        public override void OnAttach(Context context)
        {
            // Adds the translucent-navigation flag to the host window before TranslucentHelper
            // adjusts the bar.
            Activity.Window.AddFlags(WindowManagerFlags.TranslucentNavigation);
            TranslucentHelper.NormalNavigationBar(this);
            base.OnAttach(context);
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override void OnDetach()
        {
            // Calls the same helper as OnAttach, before the base detach runs.
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDetach();
        }

        /// <summary>
        /// Gets ViewModel.
        /// </summary>
        public new UploadFirmwareViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as UploadFirmwareViewModel);

        /// <summary>
        /// Init view <see cref="ViewModelBinding"/>
        /// </summary>
        private void InitBindings()
        {
            var set = this.CreateBindingSet<UploadFirmwareView, UploadFirmwareViewModel>();
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading).OneWay();
            set.Apply();

        }

        private void InitBackButton()
        {
            var backButton = _view.FindViewById<ImageButton>(Resource.Id.BackButton);
            backButton.Click += async (o, e) =>
            {
                // The ViewModel getter runs at click time, so the cast happens by then even if
                // nothing read it earlier.
                await ViewModel.DoBack();
            };
        }

        private void UploadButton()
        {
            var uploadButton = _view.FindViewById<Button>(Resource.Id.uploadButton);
            uploadButton.Click += async (o, e) =>
            {
                // Awaited inside the handler, so the UI thread stays free while the upload task
                // runs.
                await ViewModel.UploadFirmware();
            };
        }
    }
}
