/*
 * Shows one work order's details. On creation it binds the layout, attaches an install adapter to
 * the item list, tints the progress spinner and builds a two-colour requisition label. On each
 * resume it starts three background fetches on the view model. When the view model's HasFetched
 * changes, the binding set pushes the value into this fragment's HasFetched setter. A true value
 * resizes the list to fit its rows, requests a new layout and reloads the install items.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel),
        Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.WorkOrderView")]
    public class WorkOrderView : MvxFragment
    {
		MvxListView _listView;
		private InstallAdapter _adapter;
        private View _view;


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			_view = this.BindingInflate(Resource.Layout.WorkOrderDetailView, null);

			_listView = _view.FindViewById<MvxListView>(Resource.Id.workOrderItemList);
			_adapter = new InstallAdapter(Activity, (IMvxAndroidBindingContext)BindingContext,false);
			_listView.Adapter = _adapter;

			_view.FindViewById<ProgressBar>(Resource.Id.workItemProgress).IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            var set = this.CreateBindingSet<WorkOrderView, WorkOrderViewModel>();
			// Ties the view model's HasFetched to this fragment's setter, which drives the list
			// resize.
			set.Bind(this).For(m => m.HasFetched).To(vm => vm.HasFetched);
			set.Apply();

			var requisitonText = _view.FindViewById<TextView>(Resource.Id.requisition);

			// Example: list text "ABC" and requirement text "xy" give "ABC xy". Characters 0–2 get
			// green, the space at index 3 gets no colour, and 4 to the end gets grey.
			var sp = new SpannableString(ViewModel.InventoryViewList + " " + ViewModel.InventoryRequirementsText);
			sp.SetSpan(new ForegroundColorSpan(Colors.TalsaTixGreen), 0, ViewModel.InventoryViewList.Length, SpanTypes.ExclusiveExclusive);
			sp.SetSpan(new ForegroundColorSpan(Colors.GreyText), ViewModel.InventoryViewList.Length + 1, sp.Length(), SpanTypes.ExclusiveExclusive);
			requisitonText.SetText(sp, TextView.BufferType.Spannable);

			return _view;
		}

		public override void OnResume()
        {
            base.OnResume();

			// These calls are not awaited here, so the three fetches run concurrently on pool
			// threads and may finish in any order. Only the install fetch is followed by
			// ReLoadInstallItems.
			Task.Run(async () => { await ViewModel.FetchWorkOrderDetail(); });
			Task.Run(async () => { await ViewModel.FetchAssetSummary(); });
			Task.Run(async () => { await ViewModel.FetchInstallSummary(); ViewModel.ReLoadInstallItems(); });
        }

		/// <summary>
		/// Sums each row's measured height plus a divider between each pair of rows, then sets that
		/// as the list's height. Example: 3 rows of 50 with divider 2 gives 150 + 2×2 = 154.
		/// </summary>
		public void SetListViewHeightBasedOnChildren()
		{
			int totalHeight = 0;
			View view = null;
			var widthMeasureSpecVal = Android.Views.View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);

			for (int i = 0; i < _adapter.Count; i++)
			{
				// Passing the previous row back as convertView lets the adapter reuse one view for
				// all measurements.
				view = _adapter.GetView(i, view, _listView);

                    if (i == 0)
                    {
                        view.LayoutParameters = new ViewGroup.LayoutParams(widthMeasureSpecVal, WindowManagerLayoutParams.WrapContent);
                    }
					// A height spec of 0 is Unspecified mode with size 0, so each row measures to
					// its natural height.
					view.Measure(widthMeasureSpecVal, 0);
					totalHeight = totalHeight + view.MeasuredHeight;
			}

			ViewGroup.LayoutParams layoutParameters1 = _listView.LayoutParameters;
			layoutParameters1.Height = totalHeight + (_listView.DividerHeight * (_adapter.Count - 1));
			_listView.LayoutParameters = layoutParameters1;
		}

		WorkOrderViewModel viewModel;
		public new WorkOrderViewModel ViewModel
		{
			// The cast result is cached once it succeeds; a null result is retried on the next
			// access.
			get { return viewModel ?? (viewModel = base.ViewModel as WorkOrderViewModel); }
		}

		bool _hasFetched;
		public bool HasFetched 
		{ 
			get { return _hasFetched; }
			set
			{
				_hasFetched = value;
				// Only a true value triggers the resize and reload; false is just stored.
				if (_hasFetched)
				{
					SetListViewHeightBasedOnChildren();
					_view.RequestLayout();
					ViewModel.ReLoadInstallItems();
				}
			}		
		}
	}
}
