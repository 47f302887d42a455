/*
 * List adapter whose rows each show one inventory unit with its own nested item list and add
 * controls. Every row is inflated fresh from InventoryRequirementsTemplate, gets a new
 * InventoryAdapter on the shared binding context, and has its nested list height set from its
 * measured children. Add clicks carry the unit Id in ContentDescription and look that unit up in
 * the requirements view model's PeripheralListItems. They open AddInventoryView once the unit's
 * items are fetched.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Platform;
using System;
using TechnicianTool.Common;
using TechnicianTool.Core;
using Android.Support.V4.App;
using MvvmCross.Platform;
using TechnicianTool.Core.Models;

namespace TechnicianTool.Droid
{
    public class PeripheralInventoryAdapter : MvxAdapter
    {
        private Context _context;
        private IMvxAndroidBindingContext _bindingContext;
        private InventoryRequirementsViewModel _inventoryVM;
        private InventoryAdapter _peripheralItemAdapter;
        private FragmentManager _fragmentManager;
        private InventoryUnitViewModel unitViewModel;
        View rowView;


        public PeripheralInventoryAdapter(Context context, IMvxAndroidBindingContext bindingContext, FragmentManager fragmentManager) : base(context, bindingContext)
        {
            _context = context;
            _bindingContext = bindingContext;
            // The binding context's data context must be an InventoryRequirementsViewModel,
            // because add clicks search its PeripheralListItems.
            _inventoryVM = (InventoryRequirementsViewModel)bindingContext.DataContext;
            _fragmentManager = fragmentManager;
        }

        public override int GetItemViewType(int position)
        {

            if (position == 0)
            {
                return 0;
            }

            return 1;
        }

        public override int ViewTypeCount
        {
            get
            {
                //constant for number of view types in list.
                return 1;
            }
        }

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            return base.CreateBindableView(dataContext, parent, templateId);
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            // The template argument is replaced, so every row uses this layout whatever template
            // is passed in.
            templateId = Resource.Layout.InventoryRequirementsTemplate;
            if (convertView != null)
            {
                //To destroy reused convertViews that cause unknown view errors
                convertView = null;
            }
            // rowView and unitViewModel are overwritten on each call, so they hold the row built
            // last.
            rowView = base.GetBindableView(convertView, dataContext, parent, templateId);
            var plistView = rowView.FindViewById<MvxListView>(Resource.Id.pInvListView);
            unitViewModel = dataContext as InventoryUnitViewModel;

            // Each row gets its own InventoryAdapter built with the outer binding context, and the
            // nested list's height is then set from its rows.
            _peripheralItemAdapter = new InventoryAdapter(_context, _bindingContext);
            plistView.Adapter = _peripheralItemAdapter;
            SetListViewHeightBasedOnChildren(plistView);

            var addItemTextView = rowView.FindViewById(Resource.Id.InventoryRequirementDetail);
            var addItemImage = rowView.FindViewById(Resource.Id.btn_add_inv);
            // Both add controls store the unit Id as ContentDescription, so the shared click
            // handler can tell which unit was clicked.
            addItemImage.ContentDescription = this.unitViewModel.Id;
            addItemTextView.ContentDescription = this.unitViewModel.Id;

            addItemTextView.Click += AddItemTextView_Click;
            addItemImage.Click += AddItemTextView_Click;


            return rowView;
        }

        private void AddItemTextView_Click(object sender, EventArgs e)
        {
            //Get the bound source for the clicked textview
            var addItemTextView = sender as TextView;
            var addItemImage = sender as MvvmCross.Binding.Droid.Views.MvxImageView;
            // The sender is either the text view or the image. Whichever cast succeeds supplies
            // the Id looked up in PeripheralListItems, and the first match wins.
            var inventoryUnitVM = addItemTextView != null ? _inventoryVM.PeripheralListItems.Find(obj => obj.Id.Equals(addItemTextView.ContentDescription))
                : _inventoryVM.PeripheralListItems.Find(obj => obj.Id.Equals(addItemImage.ContentDescription));

            // The dialog opens only after this unit's items are fetched and its drop-down list
            // exists; otherwise a three-second "Fetching..." toast is shown.
            if (inventoryUnitVM.HasFetchInventoryItems && inventoryUnitVM.InventoryItemsDropDownList != null)
            {
                var myFrag = new AddInventoryView(inventoryUnitVM);
                myFrag.Show(_fragmentManager, "dialog");
            }
            else
            {
                Mvx.Resolve<IUserInteraction>().ToastAlert("Fetching...", ToastGravity.Bottom, 3000);
            }

        }

        public static void SetListViewHeightBasedOnChildren(MvxListView secondaryListView)
        {
            var secondAdapter = secondaryListView.Adapter;

            // Without an adapter, the list keeps its current height.
            if (secondAdapter == null)
            {
                return;
            }

            var totalHeight = 0;
            for (var i = 0; i < secondAdapter.Count; i++)
            {
                // Each row is a fresh view measured with unspecified width and height (0, 0),
                // which gives its natural height.
                var listItem = secondAdapter.GetView(i, null, secondaryListView);
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }

            var secondaryParams = secondaryListView.LayoutParameters;
            // One divider is counted per row, so two rows of 80 with a divider of 1 give 162.
            secondaryParams.Height = totalHeight + secondaryListView.DividerHeight * secondAdapter.Count;
            secondaryListView.LayoutParameters = secondaryParams;
        }
    }
}
