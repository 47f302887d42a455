/*
 * Fragment that shows a list of install items in a bound list view inside a swipe-refresh layout.
 * It stretches the list to the full height of its rows. OnCreateView inflates the layout, attaches
 * the adapter and sets the refresher colors. OnResume then gives the view model a callback that
 * stores the items and calls UpdateInstallItemsUI. That method, on the UI thread, hands the items
 * to the view model, notifies the adapter, remeasures the list height and requests a new layout.
 * The callback uses _view, _listView and _adapter, so it relies on OnCreateView having run first.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Views.Assets
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("techniciantool.droid.views.assets.AssetInstallSummaryView")]
    public class AssetInstallSummaryView : MvxFragment
    {
        private const float TextSize = 16;
        private LinearLayout assetDetailsHeader;
        private MvxSwipeRefreshLayout _refresher;
        private List<InstallItemViewModel> InstallItems; // List to hold the install items
        private View _view;
        MvxListView _listView;
        InstallAdapter _adapter;
        public async void OnAssetDetailsClicked(object sender, EventArgs e)
        {
        }

        public AssetInstallSummaryView()
        {
            // Keeps this fragment instance across configuration changes, so fields such as
            // InstallItems survive a rotation.
            RetainInstance = true;

            InstallItems = new List<InstallItemViewModel>();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            // The root is null, so the view is not attached here; Android attaches the returned
            // view to the container.
            _view = this.BindingInflate(Resource.Layout.assetinstall_summary, null);
            _listView = _view.FindViewById<MvxListView>(Resource.Id.list_assetinstallsummary);
            _adapter = new InstallAdapter(Activity, (IMvxAndroidBindingContext)BindingContext, false);
            _listView.Adapter = _adapter;

            _refresher = _view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refresher);
            _refresher.SetColorSchemeResources(Resource.Color.primaryColor, Resource.Color.darkPrimaryColor, Resource.Color.accentColor, Resource.Color.primaryLightColor);


            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The callback is registered before RefreshData is called.
            ViewModel.FetchDataAsync(installItems =>
            {
                InstallItems = installItems;
                UpdateInstallItemsUI();
            });
            ViewModel.RefreshData();
        }

        public void SetListViewHeightBasedOnChildren()
        {
            try
            {
                // Get the total height of all child views
                int totalHeight = 0;
                // Rows are measured at most as wide as the list. Before the list has been laid out
                // its width is 0, so the width is left unspecified.
                int desiredWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, _listView.Width > 0 ? MeasureSpecMode.AtMost : MeasureSpecMode.Unspecified);

                View listItem = null;
                for (int i = 0; i < _adapter.Count; i++)
                {
                    // Passes the previous row back as the convert view, so the adapter may reuse
                    // one view for every measurement.
                    listItem = _adapter.GetView(i, listItem, _listView);
                    if (i == 0)
                    {
                        // Gives the first row layout params with the list's width and a wrapped
                        // height before it is measured.
                        listItem.LayoutParameters = new ViewGroup.LayoutParams(_listView.Width, ViewGroup.LayoutParams.WrapContent);
                    }

                    // A height spec of 0 is unspecified mode, so each row reports its natural
                    // height.
                    listItem.Measure(desiredWidth, 0);
                    totalHeight += listItem.MeasuredHeight;
                }

                // Update the ListView height
                ViewGroup.LayoutParams par = _listView.LayoutParameters;
                // Adds one divider between each pair of rows. For example, 3 rows of 50 px with a
                // 2 px divider give 150 + 2 × 2 = 154. An empty adapter gives 0.
                par.Height = totalHeight + (_listView.DividerHeight * (_adapter.Count > 0 ? _adapter.Count - 1 : 0));
                _listView.LayoutParameters = par;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("SetListViewHeightBasedOnChildren error", ex, GetType().Name, nameof(SetListViewHeightBasedOnChildren));
            }
        }


        /// <summary>
        /// Caches the cast view model. If the cast yields null, nothing is cached and the cast is
        /// tried again on the next access.
        /// </summary>
        public new AssetInstallSummaryViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as AssetInstallSummaryViewModel);
        private void UpdateInstallItemsUI()
        {
            try
            {
                Activity.RunOnUiThread(() =>
                {
                    // Only a non-empty list replaces the view model's items. The height is
                    // recomputed either way, so an empty result keeps the earlier rows.
                    if (InstallItems != null && InstallItems.Count > 0)
                    {
                        ViewModel.InstallItems = InstallItems;
                        _adapter.NotifyDataSetChanged();
                    }
                                      
                        SetListViewHeightBasedOnChildren();
                        _view.RequestLayout();
                });
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("UpdateInstallItemsUI error", ex, GetType().Name, nameof(UpdateInstallItemsUI));
            }
        }

        private AssetInstallSummaryViewModel viewModel;
    }
}
