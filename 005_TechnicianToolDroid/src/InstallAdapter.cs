using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Adapter of the install item tables (work order, install summary, diagnostics); the rows come
    /// from the list's item template (install_item_row). Only on diagnostics, where the unit is
    /// connected, does a line that can be calibrated show its calibrate button, which opens the
    /// calibration choices for that line.
    /// </summary>
    public class InstallAdapter : MvxAdapter
    {
        private readonly bool _canCalibrate;

        public InstallAdapter(Context context, IMvxAndroidBindingContext bindingContext, bool canCalibrate)
            : base(context, bindingContext)
        {
            _canCalibrate = canCalibrate;
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var view = base.GetBindableView(convertView, dataContext, parent, templateId);
            var item = dataContext as InstallItemViewModel;
            var calibrateButton = view.FindViewById<Button>(Resource.Id.install_item_calibrate);

            // Set on every call because a recycled row may come from another line.
            calibrateButton.Visibility = _canCalibrate && item != null && item.CanCalibrate ? ViewStates.Visible : ViewStates.Gone;

            // A new row gets its handler once; it reads the row's item when clicked, so a recycled
            // row calibrates the line it shows.
            if (view != convertView)
            {
                calibrateButton.Click += (sender, e) => Mvx.Resolve<IMvxNavigationService>()
                    .Navigate<CalibrationSelectionViewModel, InstallItemViewModel>((InstallItemViewModel)((IMvxListItemView)view).DataContext);
            }

            return view;
        }
    }
}
