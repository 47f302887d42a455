using Android.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Adapter of the pick lists under SelectionsBaseView; the rows come from the list's item
    /// template (row_selection).
    /// </summary>
    public class SelectionsAdapter : MvxAdapter
    {
        public SelectionsAdapter(Context context, IMvxBindingContext bindingContext)
            : base(context, (IMvxAndroidBindingContext)bindingContext)
        {
        }
    }
}
