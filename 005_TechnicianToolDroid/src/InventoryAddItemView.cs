using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Screen for picking an inventory item and its quantity to add under a unit of the current
    /// work order; the items are fetched each time it resumes.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
        addToBackStack: true)]
    [Register("techniciantool.droid.InventoryAddItemView")]
    public class InventoryAddItemView : MvxFragment
    {
        View _view;
        private EditText _quantityField;
        private InventoryAddItemViewModel _viewModel;

        public InventoryAddItemView()
        {
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.inventory_add_item, null);

            // A tapped row is the item to add.
            var listView = _view.FindViewById<MvxListView>(Resource.Id.inventory_add_item_list_view);
            listView.ItemClick = new MvxAsyncCommand<ModelInventoryItem>(item => ViewModel.DoSelectTableItem(item));

            // The quantity typed is the one added; Done waits for an item and a quantity above 0.
            _quantityField = _view.FindViewById<EditText>(Resource.Id.inventory_add_item_quantity);
            _quantityField.AfterTextChanged += (sender, e) => TakeQuantity();

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            TakeQuantity();
            Task.Run(async () =>
            {
                await ViewModel.FetchInventoryItems();
            });
        }

        private void TakeQuantity()
        {
            ViewModel.ItemQuantity = _quantityField.Text.ToInt();
            ViewModel.IsDoneEnabled = ViewModel.CheckDoneEnabled();
        }

        public InventoryAddItemViewModel ViewModel
        {
            get { return _viewModel ?? (_viewModel = base.ViewModel as InventoryAddItemViewModel); }
        }
    }
}
