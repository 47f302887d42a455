/*
 * MvvmCross fragment shown in NavigationViewModel's content frame that inflates the device
 * configuration layout. It applies an empty binding set, so any bindings come from the layout
 * itself.
 */
using Android.App;
using Android.Views;

using Android.OS;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V4;

using Android.Support.V7.Widget;
using Android.Support.V4.View;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid.Views
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.DeviceConfigurationView")]
    public class DeviceConfigurationView : MvxFragment
    {
        private View _view;
        public DeviceConfigurationView()
        {
            // Keeps the fragment instance across activity recreation.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Tells the host activity that this fragment adds options menu items.
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.DeviceConfigurationView, null);
            var bindingSet = this.CreateBindingSet<DeviceConfigurationView, DeviceConfigurationViewModel>();
            bindingSet.Apply();

            return _view;
        }
    }
}
