/*
 * Shows the list of asset sites to switch to, building its view and resume handling on
 * SelectionsBaseView's CreateView and Resume. A binding set ties the swipe-to-refresh spinner and
 * its pull gesture to the view model's IsLoading and RefreshCommand. It also feeds IsSaving one
 * way into this view, whose setter swaps the navigation menu icon.
 */
using Android.Runtime;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Content;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes;
using MvvmCross.Droid.Views.Attributes;

namespace TechnicianTool.Droid.Views.Selections
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.selections.ChangeAssetSitesView")]
    public class ChangeAssetSitesView : SelectionsBaseView
    {
        MvxSwipeRefreshLayout _refresher;

        bool _isSaving;

        ChangeAssetSitesViewModel viewModel;

        public ChangeAssetSitesView() { RetainInstance = true; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {            
            base.OnCreateView(inflater, container, savedInstanceState);

            var _view = CreateView(Resource.Layout.ChangeAssetSitesView);

            _refresher = _view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.assetsSwipeRefresher);
            _refresher.SetColorSchemeResources(Resource.Color.primaryPinkDark, Resource.Color.secondaryPinkLight, Resource.Color.primary, Resource.Color.secondaryPinkDark);

            var set = this.CreateBindingSet<ChangeAssetSitesView, ChangeAssetSitesViewModel>();
            // Refreshing is bound by property name, while RefreshCommand uses a lambda. None of
            // the bindings take effect until set.Apply() runs.
            set.Bind(_refresher).For("Refreshing").To(vm => vm.IsLoading);
            set.Bind(_refresher).For(r => r.RefreshCommand).To(vm => vm.RefreshCommand);
            set.Bind(this).For(v => v.IsSaving).To(vm=> vm.IsSaving).OneWay();
            set.Apply();

            return _view;
        }
        
        /// <summary>
        /// Written by the one-way binding. While saving, the menu icon is Disabled; otherwise it is
        /// LocationSite.
        /// </summary>
        public bool IsSaving
        {
            get { return _isSaving; }
            set
            {
                _isSaving = value;

                if (_isSaving)
                {
                    NavigationView.Instance.SetMenuIconAndBadge(NavigationIcon.Disabled, false);
                }
                else
                {
                    NavigationView.Instance.SetMenuIconAndBadge(NavigationIcon.LocationSite, false);
                }
            }
        }

        /// <summary>
        /// Calls the inherited Resume helper instead of base.OnResume.
        /// </summary>
        public override void OnResume()
        {          
            Resume();
        }

        public new ChangeAssetSitesViewModel ViewModel
        {
            get { return this.viewModel ?? (this.viewModel = base.ViewModel as ChangeAssetSitesViewModel); }
        }
    }
}
