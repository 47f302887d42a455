/*
 * Shows or hides a check-mark image on each row of a bound list, depending on the edit-mode flag
 * of the owning view's view model. Each row is inflated and bound by the base MvvmCross adapter.
 * Because every row reports the same view type, recycled rows can be reused at any position, so
 * the check mark is set again on every bind.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace TechnicianTool.Droid
{
    public class OrdersCustomAdapter : MvxAdapter
    {
        private readonly Context _context;
        /// <summary>
        /// Read on every row bind, so its ViewModel must be available before the list first draws.
        /// </summary>
        private OrdersBaseView _view;
        private LinearLayout _backgroundStatus;

       public OrdersCustomAdapter(Context context, IMvxAndroidBindingContext bindingContext, OrdersBaseView view)
            : base(context, bindingContext)
        {
            _context = context;
            _view = view;
        }

        public override int GetItemViewType(int position)
        {
            return 1;
        }

        public override int ViewTypeCount
        {
            get { return 1; }
        }

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            return base.CreateBindableView(dataContext, parent, templateId);
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {       
            var View = base.GetBindableView(convertView, dataContext, parent, templateId);
            var CheckMark = View.FindViewById<MvxImageView>(Resource.Id.workOrderCheckMark);

            // Both branches set Visibility because convertView may be a recycled row still
            // carrying the previous state.
            if (_view.ViewModel.EditMode)
            {
                CheckMark.Visibility = ViewStates.Visible;
                return View;
            }
            // Invisible keeps the image's space, so row content does not shift when edit mode
            // toggles.
            CheckMark.Visibility = ViewStates.Invisible;
            return View;
        }
    }
}
