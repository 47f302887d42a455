/*
 * Shows a summary of an asset's install items in the navigation content frame, with a collapsible
 * asset details section above a list whose height is set from its rows. OnCreateView inflates and
 * binds the layout, wires the details header as an expand and collapse toggle, shows or hides a
 * group of asset id labels by a view model flag, and builds a two-colored label. OnResume asks the
 * view model to fetch install items. Its callback stores them, then on the UI thread hands them to
 * the view model, refreshes the adapter and resizes the list. The resize has to follow the
 * refresh, because it measures each row the adapter builds from its current data.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Presented as a fragment in the content frame of the navigation view model's host, and the
    /// third argument adds it to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.AssetInstallSummaryView")]
    public class AssetInstallSummaryView : MvxFragment
    {
        const float TextSize = 16.0f;

        /// <summary>
        /// Container of the asset details; it starts Visible and OnAssetDetailsClicked switches it
        /// between Visible and Gone.
        /// </summary>
        LinearLayout asset_details_content;
        LinearLayout assetDetailsHeader;
        AssetDetailsView _assetDetails;
        /// <summary>
        /// Last list delivered by FetchData. It starts empty rather than null, and a null or empty
        /// result leaves the view model's list unchanged.
        /// </summary>
        List<InstallItemViewModel> InstallItems;

        View _view;
        MvxListView _listView;
        /// <summary>
        /// Created in OnCreateView with the fragment's binding context, and reused by
        /// SetListViewHeightBasedOnChildren to build and measure rows.
        /// </summary>
        InstallAdapter _adapter;

        /// <summary>
        /// Anything other than Visible, including Invisible, becomes Visible, so the first tap
        /// after creation collapses the details.
        /// </summary>
        public async void OnAssetDetailsClicked(object sender, System.EventArgs e)
        {
            if (asset_details_content.Visibility == Android.Views.ViewStates.Visible)
            {
                asset_details_content.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                asset_details_content.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        AssetInstallSummaryViewModel viewModel;

        public AssetInstallSummaryView()
        {
            // Keeps this fragment instance, with its fields and item list, when the activity is
            // re-created, for example on rotation.
            this.RetainInstance = true;
            this.InstallItems = new List<InstallItemViewModel>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                  Bundle savedInstanceState)
        {
            this.HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating through the binding inflater attaches the layout's bindings to this
            // fragment's view model. No parent is passed, so the returned view is only placed in
            // the container by the fragment machinery.
            _view = this.BindingInflate(Resource.Layout.asset_install_summary, null);
            _assetDetails = new AssetDetailsView(this._view);

            _listView = _view.FindViewById<MvxListView>(Resource.Id.installItems_listView);
            // Shares the fragment's binding context, so the rows bind against the same source as
            // the rest of the screen.
            _adapter = new InstallAdapter(this.Activity, (IMvxAndroidBindingContext)this.BindingContext, false);
            _listView.Adapter = _adapter;

            // Spinner animation color
            var progressbar = _view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            // Multiply mode tints the indeterminate spinner drawable toward light gray.
            progressbar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            // Asset Details Binding
            _assetDetails.InitAssetDetailsBinding(this).Apply();

            // Controls the asset details expander
            this.asset_details_content = _view.FindViewById<LinearLayout>(Resource.Id.asset_info_container);
            this.assetDetailsHeader = _view.FindViewById<LinearLayout>(Resource.Id.AssetDetailsHeader);
            // Each tap on the header toggles the details container through OnAssetDetailsClicked.
            this.assetDetailsHeader.Click += OnAssetDetailsClicked;
            this.asset_details_content.Visibility = ViewStates.Visible;

            var setAssetIdSalesForce = _view.FindViewById<TextView>(Resource.Id.asset_id_sales_force);
            var setSalesForceAssetId = _view.FindViewById<TextView>(Resource.Id.sales_force_asset_id);
            var setItemNumberSalesForce = _view.FindViewById<TextView>(Resource.Id.item_number_sales_force);
            var setSalesForceItemNumber = _view.FindViewById<TextView>(Resource.Id.sales_force_item_number);
            var setSalesForceText = _view.FindViewById<TextView>(Resource.Id.lbl_salesforce);

            // Invisible rather than Gone keeps the labels' space, so the details section has the
            // same size whichever way the flag is set.
            if (ViewModel.IsSalesForceUser == true)
            {
                setSalesForceText.Visibility = ViewStates.Visible;
                setAssetIdSalesForce.Visibility = ViewStates.Visible;
                setSalesForceAssetId.Visibility = ViewStates.Visible;
                setItemNumberSalesForce.Visibility = ViewStates.Visible;
                setSalesForceItemNumber.Visibility = ViewStates.Visible;
            }
            else
            {
                setSalesForceText.Visibility = ViewStates.Invisible;
                setAssetIdSalesForce.Visibility = ViewStates.Invisible;
                setSalesForceAssetId.Visibility = ViewStates.Invisible;
                setItemNumberSalesForce.Visibility = ViewStates.Invisible;
                setSalesForceItemNumber.Visibility = ViewStates.Invisible;
            }

            var ViewListItems = _view.FindViewById<TextView>(Resource.Id.viewlist_items);
            // The two texts are joined with a space, and the second span starts one character past
            // the first so the space is skipped. For example, "View" (4 chars) and "Req" (3 chars)
            // give spans 0 to 4 and 5 to 8 on an 8-character string.
            var ss1 = new SpannableString(ViewModel.InventoryViewList + " " + ViewModel.InventoryRequirementsText);
            ss1.SetSpan(new ForegroundColorSpan(Colors.TalsaTixGreen), 0, ViewModel.InventoryViewList.Length, 0);
            ss1.SetSpan(new ForegroundColorSpan(Colors.GreyText), ViewModel.InventoryViewList.Length + 1,
                    ViewModel.InventoryViewList.Length + 1 + ViewModel.InventoryRequirementsText.Length, 0);
            // The Spannable buffer type keeps the color spans on the displayed text.
            ViewListItems.SetText(ss1, TextView.BufferType.Spannable);

            return this._view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Runs on every resume, so returning to this screen fetches again. The callback's
            // thread is not fixed here, which is why UpdateInstallItemsUI posts its view work to
            // the UI thread.
            this.ViewModel.FetchData((installItems) =>
            {
                this.InstallItems = installItems;
                this.UpdateInstallItemsUI();
            });
        }

        /// <summary>
        /// Sets the list view height based on children.
        /// Height is the sum of the measured heights of the adapter's items.
        /// </summary>
        public void SetListViewHeightBasedOnChildren()
        {
            int totalHeight = 0;
            View view = null;

            // Items measure within the list's width once it is laid out, so wrapped rows count
            // their full height; before that they measure at their natural width.
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, _listView.Width > 0 ? MeasureSpecMode.AtMost : MeasureSpecMode.Unspecified);

            // One row view is passed back as convertView for each position. Each pass measures it
            // for that item and only its height is kept in the sum.
            for (int i = 0; i < _adapter.Count; i++)
            {
                view = _adapter.GetView(i, view, _listView);
                if (i == 0)
                {
                    // Only the first row gets explicit layout params. Later passes reuse the same
                    // view when the adapter recycles it.
                    view.LayoutParameters = new ViewGroup.LayoutParams(_listView.Width, ViewGroup.LayoutParams.WrapContent);
                }
                // A height spec of 0 is Unspecified mode with size 0, which lets each row take its
                // natural height.
                view.Measure(desiredWidth, 0);
                totalHeight += view.MeasuredHeight;
            }

            ViewGroup.LayoutParams @params = _listView.LayoutParameters;
            // Adds one divider between each pair of rows plus a fixed 140. For example, three 100
            // px rows with 2 px dividers give 300 + 4 + 140 = 444. With no rows the divider term
            // is negative: 0 − 2 + 140 = 138.
            @params.Height = totalHeight + (_listView.DividerHeight * (_adapter.Count - 1)) + 140;
            _listView.LayoutParameters = @params;
        }

        /// <summary>
        /// Cast on first use and cached; it stays null if the bound view model is of another type.
        /// </summary>
        public AssetInstallSummaryViewModel ViewModel { get { return this.viewModel ?? (this.viewModel = base.ViewModel as AssetInstallSummaryViewModel); } }
        private void UpdateInstallItemsUI()
        {
            this.Activity.RunOnUiThread(() =>
            {
                // A null or empty fetch result keeps the view model's current items, but the list
                // is still resized below.
                if (this.InstallItems != null && this.InstallItems.Count > 0)
                {
                    this.ViewModel.InstallItems = this.InstallItems;
                    _adapter.NotifyDataSetChanged();
                }

                // Resizing runs after the adapter refresh in the same UI block, so it measures the
                // new rows; RequestLayout then applies the new height.
                SetListViewHeightBasedOnChildren();
                _view.RequestLayout();
            });

            // This runs on the calling thread right after the UI block is posted, without waiting
            // for that block to finish.
            if (this.ViewModel.InstallItems != null)
            {
                this.ViewModel.ReLoadInstallItems();
            }
            else
            {
                Mvx.Resolve<IUserInteraction>().Alert("InstallItems NULL", null, "Cannot Reload NULL InstallItems", LanguageResolver.Ok);
            }

        }
    }
}
