using System.Collections.Generic;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using TechnicianTool.Core;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Droid
{
    // Custom List Adapter for Bluetooth Devices Scan List in UI
    public class BluetoothLEDeviceListAdapter : MvxAdapter
    {
        private readonly Context _context;

        public BluetoothLEDeviceListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(
            context, bindingContext)
        {
            _context = context;
        }

        // Adding a header item to the list, so the list can be scrolled below the header
        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Must match the number of distinct values GetItemViewType returns, or recycled rows can
        /// get the wrong view type.
        /// </summary>
        public override int ViewTypeCount => 2;

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            var view = base.CreateBindableView(dataContext, parent, templateId);

            return view;
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var discoveredDevice = dataContext as BluetoothDeviceViewModel; //cast back to custom type
            // The passed template id is ignored, so every row, the header included, inflates the
            // device item layout.
            templateId = Resource.Layout.view_bluetoothdevices_item;
            var view = base.GetBindableView(convertView, dataContext, parent, templateId);

            return view;
        }
    }
}
