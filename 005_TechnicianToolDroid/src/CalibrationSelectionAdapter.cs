using Android.Content;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Adapter of the calibration choices offered for a frequency line; the rows come from the
    /// list's item template (row_calibration_selection).
    /// </summary>
    public class CalibrationSelectionAdapter : MvxAdapter
    {
        public CalibrationSelectionAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        {
        }
    }
}
