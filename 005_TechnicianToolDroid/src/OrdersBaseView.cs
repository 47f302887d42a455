using System.ComponentModel;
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
        }

        protected void CreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        protected bool OptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OrdersBaseViewModel.EditMode))
                Activity?.RunOnUiThread(() => ((MvxAdapter)_listview.Adapter).NotifyDataSetChanged());
        }
    }
}
