/*
 * List adapter for the BLE device list. It reports two view types, one for the first row and one
 * for all the others, but it renders every row with the device_info_list_view layout.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.ExtensionMethods;

namespace TechnicianTool.Droid
{
	public class LeDeviceListAdapter : MvxAdapter
	{
		readonly Context _context;

		public LeDeviceListAdapter(Context context, IMvxAndroidBindingContext bindingContext)
			: base(context, bindingContext)
		{
			_context = context;
		}
		public override int GetItemViewType(int position)
		{
			// Row 0 is type 0 and every other row is type 1, which matches ViewTypeCount of 2.
			if (position == 0)
				return 0;

			return 1;
		}
		public override int ViewTypeCount
		{
			get
			{
				return 2;

			}
		}

		protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
		{
			return base.CreateBindableView(dataContext, parent, templateId);
		}

		protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
		{
			// Replaces whatever template was passed in, so both view types use the same layout.
			templateId = Resource.Layout.device_info_list_view;
			return base.GetBindableView(convertView, dataContext, parent, templateId);
		}
	}
}
