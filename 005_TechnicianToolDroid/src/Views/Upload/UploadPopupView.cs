/*
 * Shows a yes/no question in a dialog fragment and passes a yes answer to the view model. On
 * creation it sets the shared navigation menu icon when an instance exists, then inflates the
 * bound layout. It binds IsLoading one-way and then sets up the buttons. The button captions come
 * from LanguageResolver in code, replacing whatever text the layout holds.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Upload;

namespace TechnicianTool.Droid.Views.Upload
{
    public class UploadPopupView : MvxDialogFragment
    {
        private View _view;
        private TechnicianTool.Droid.NavigationView _navigationView;

        private new UploadPopupViewModel viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);
            _navigationView = NavigationView.Instance;
            // Skipped when NavigationView.Instance is null.
            _navigationView?.SetMenuIconAndBadge(NavigationIcon.BackGreen, false);
            _view = this.BindingInflate(Resource.Layout.popup_uploadfirmware, null);

            InitBindings();
            InitButtons();

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override void Dismiss()
        {
            base.Dismiss();
        }

        /// <summary>
        /// Gets ViewModel.
        /// </summary>
        public new UploadPopupViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as UploadPopupViewModel);

        /// <summary>
        /// Init view <see cref="ViewModelBinding"/>
        /// </summary>
        private void InitBindings()
        {
            var set = this.CreateBindingSet<UploadPopupView, UploadPopupViewModel>();
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading).OneWay();
            set.Apply();

        }

        private void InitButtons()
        {
            var cancelBtn = _view.FindViewById<Button>(Resource.Id.NoBtn);
            cancelBtn.Text = LanguageResolver.No;
            // No closes the dialog without calling the view model.
            cancelBtn.Click += (o, e) => { Dismiss(); };

            var yesBtn = _view.FindViewById<Button>(Resource.Id.YesBtn);
            yesBtn.Text = LanguageResolver.Yes;
            // Dismiss runs only after the YesButton task completes; if that task throws, Dismiss
            // is skipped and the dialog stays open.
            yesBtn.Click += async (o, e) => { await ViewModel.YesButton(); Dismiss(); };
        }
    }
}
