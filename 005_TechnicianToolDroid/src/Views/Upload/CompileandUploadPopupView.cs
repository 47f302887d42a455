/*
 * Shows a dialog fragment for the compile-and-upload step, and both of its buttons only close it.
 * On creation it sets the shared NavigationView's menu icon to the green back icon without a
 * badge, skipping that when no instance exists. It then inflates the popup layout and binds the
 * view model's IsLoading one-way to the dialog.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Upload;

namespace TechnicianTool.Droid.Views.Upload
{
    public class CompileandUploadPopupView : MvxDialogFragment
    {
        private View _view;
        private TechnicianTool.Droid.NavigationView _navigationView;

        private new CompileandUploadPopupViewModel viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);
            // NavigationView.Instance may be null, hence the null-conditional call on the next
            // line.
            _navigationView = NavigationView.Instance;
            _navigationView?.SetMenuIconAndBadge(NavigationIcon.BackGreen, false);
            _view = this.BindingInflate(Resource.Layout.popup_compileanduploadfirmware, null);

            InitBindings();

            //Buttons
            var acceptButton = _view.FindViewById<Button>(Resource.Id.acceptButton);
            var cancelButton = _view.FindViewById<Button>(Resource.Id.cancelButton);

            // Accept runs no view-model action and closes the dialog exactly as cancel does.
            acceptButton.Click += (o, e) => { Dismiss(); };
            cancelButton.Click += (o, e) => { Dismiss(); };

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
        public new CompileandUploadPopupViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as CompileandUploadPopupViewModel);

        /// <summary>
        /// Init view <see cref="ViewModelBinding"/>
        /// </summary>
        private void InitBindings()
        {
            var set = this.CreateBindingSet<CompileandUploadPopupView, CompileandUploadPopupViewModel>();
            // Only view-to-view-model direction is absent; each IsLoading change in the view model
            // updates the dialog's IsLoading property, matched by name when Apply runs.
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading).OneWay();
            set.Apply();

        }
    }
}
