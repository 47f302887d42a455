using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Base of the work orders and my work orders screens: both show the services layout, whose
    /// rows show their check mark only in edit mode.
    /// </summary>
    public class OrdersBaseView : MvxFragment
    {
        private const int EditItemId = 1;
        private View _view;
        private MvxListView _listview;

        public new OrdersBaseViewModel ViewModel
        {
            get { return (OrdersBaseViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected View CreateView(int layoutId)
        {
            HasOptionsMenu = true;
            _view = this.BindingInflate(layoutId, null);
            _listview = _view.FindViewById<MvxListView>(Resource.Id.listview);
            _listview.Adapter = new OrdersCustomAdapter(Activity, (IMvxAndroidBindingContext)BindingContext, this);

            // The rows read EditMode when they are built, so they are built again when it changes.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            _view.FindViewById<ProgressBar>(Resource.Id.progressBarCircular).IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            return _view;
        }

        protected void Resume()
        {
            base.OnResume();

            InputMethodManager im = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            im.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);

            // The list is fetched each time the screen shows; its rows then take the check-in state.
            Task.Run(async () =>
            {
                await ViewModel.FetchWorkOrders();
                ViewModel.SwitchBack();
            });
        }

        /// <summary>
        /// My work orders offers Edit, which switches the list to picking the orders to remove.
        /// </summary>
        protected void CreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (ViewModel.IsShowingMyOrders)
                menu.Add(0, EditItemId, 0, LanguageResolver.Edit);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        protected bool OptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != EditItemId)
                return base.OnOptionsItemSelected(item);
            ViewModel.SwitchEditMode();
            return true;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OrdersBaseViewModel.EditMode))
                Activity?.RunOnUiThread(() => ((MvxAdapter)_listview.Adapter).NotifyDataSetChanged());
        }
    }
}
