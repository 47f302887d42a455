/*
 * Shows the organisation selection screen with a pull-to-refresh list and a token input field.
 * OnCreateView inflates the bound layout, tints the progress spinner and binds the refresher's
 * spinner and pull gesture to the view model's IsLoading and RefreshCommand. It also closes the
 * soft keyboard whenever the token field loses focus.
 */
using Android.InputMethodServices;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Views.Base;

namespace TechnicianTool.Droid.Views.Selections
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.navigationContainerOverTop, true)]
    [Register("techniciantool.droid.views.selections.OrganisationsView")]
    public class OrganisationsView : BaseFragment<OrganisationsViewModel>
    {
        MvxSwipeRefreshLayout _refresher;
        View _view;

        /// <summary>
        /// Retaining the instance keeps the fragment object when the activity is recreated.
        /// </summary>
        public OrganisationsView() { RetainInstance = true; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.OrganisationView, null);

            var progress = _view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            progress.IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);

            _refresher = _view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.assetsSwipeRefresher);
            _refresher.SetColorSchemeResources(Resource.Color.primaryPinkDark, Resource.Color.secondaryPinkLight, Resource.Color.Primary, Resource.Color.secondaryPinkDark);
			
            // The two bindings take effect only once Apply is called.
            var set = this.CreateBindingSet<OrganisationsView, OrganisationsViewModel>();
            set.Bind(_refresher).For("Refreshing").To(vm=> vm.IsLoading);
            set.Bind(_refresher).For(r => r.RefreshCommand).To(vm => vm.RefreshCommand);            
            set.Apply();

            EditText token = _view.FindViewById<EditText>(Resource.Id.editTextToken);
            // Uses the root view's window token, which belongs to the same window as the EditText,
            // so the keyboard closes whenever focus leaves the token field.
            token.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    var hideKeyboard = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                    hideKeyboard.HideSoftInputFromWindow(_view.WindowToken, 0);
                }
            };

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
