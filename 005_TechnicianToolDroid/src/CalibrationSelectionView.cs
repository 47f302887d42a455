/*
 * Lists calibration choices through CalibrationSelectionAdapter, which shares this fragment's
 * binding context. It binds the cancel/back button and the prompt text to the view model, then
 * sets the list's height from its measured rows. On each resume it tells the shared Bluetooth LE
 * service to unsubscribe from messages.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Droid
{
	[MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
	[Register("techniciantool.droid.CalibrationSelectionView")]
	public class CalibrationSelectionView : MvxFragment
	{
		private View _view;
		private MvxListView _listView;
		private CalibrationSelectionAdapter _adapter;

		private TechnicianTool.Core.ViewModels.CalibrationSelectionViewModel viewModel;

		public CalibrationSelectionView()
		{
			// Keeps this fragment instance and its fields across activity recreation; OnCreateView
			// still runs again and rebuilds the view, list and adapter.
			RetainInstance = true;
		}
		public override global::Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			_view = this.BindingInflate(Resource.Layout.calibration_selection, null);
			_listView = _view.FindViewById<MvxListView>(Resource.Id.CalibrationSelections);
			// The adapter gets the fragment's binding context, so row templates bind against the
			// same view model data.
			_adapter = new CalibrationSelectionAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
			_listView.Adapter = _adapter;

			var set = this.CreateBindingSet<CalibrationSelectionView, TechnicianTool.Core.ViewModels.CalibrationSelectionViewModel>();
			set.Bind(_view.FindViewById<Button>(Resource.Id.cancelBackButton)).For("Text").To(vm => vm.BackButtonLabel);
			set.Bind(_view.FindViewById<Button>(Resource.Id.cancelBackButton)).For("Click").To(vm => vm.CancelCommand);
			set.Bind(_view.FindViewById<TextView>(Resource.Id.calibrationPromptText)).For("Text").To(vm => vm.CalibrationPromptText);
			// Nothing is bound until Apply runs.
			set.Apply();
			// Must follow the adapter assignment, since sizing reads _adapter.Count and its rows.
			SetListViewHeightBasedOnChildren();
			return _view;
		}

		public override void OnResume()
		{
			var sharedBluetoothLeService = Mvx.Resolve<ISharedBluetoothLeService>();
			sharedBluetoothLeService?.UnsubscribeFromMessages();
			base.OnResume();
		}

		/// <summary>
		/// Sums twice each row's measured height, plus dividers and 10 px. Example: three rows of
		/// 40 px with 2 px dividers give 240 + 4 + 10 = 254.
		/// </summary>
		public void SetListViewHeightBasedOnChildren()
		{
			var itemWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);
			int totalHeight = 0;
			View item = null;
			var listItems = _adapter.Count;
			for (int i = 0; i < listItems; i++)
			{
				// Passes the previous row back as convertView, so the adapter may reuse one view
				// for every measurement.
				item = _adapter.GetView(i, item, _listView);
				if (i == 0)
				{
					// Only the first row gets layout params; a reused view keeps them for later
					// rows.
					item.LayoutParameters = new ViewGroup.LayoutParams(itemWidth, WindowManagerLayoutParams.WrapContent);
				}
				// A height spec of 0 is an unspecified spec, so each row reports its natural
				// height.
				item.Measure(itemWidth, 0);
				totalHeight += item.MeasuredHeight * 2;
			}
			var listParam = _listView.LayoutParameters;
			listParam.Height = totalHeight + _listView.DividerHeight * (_adapter.Count - 1) + 10;
			_listView.LayoutParameters = listParam;
		}

		/// <summary>
		/// Casts and caches the base view model; a null result is not cached, so the cast is tried
		/// again on the next get.
		/// </summary>
		public TechnicianTool.Core.ViewModels.CalibrationSelectionViewModel ViewModel
		{
			get { return viewModel ?? (viewModel = base.ViewModel as TechnicianTool.Core.ViewModels.CalibrationSelectionViewModel); }
		}
	}
}
