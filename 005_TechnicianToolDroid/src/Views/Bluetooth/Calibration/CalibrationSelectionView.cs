/*
 * Shows a list of calibration choices in a fragment placed in the navigation host, with a back
 * button and a prompt bound to CalibrationSelectionViewModel. OnCreateView builds the whole view
 * through InitView in a fixed order: inflate the bound layout, attach the adapter, apply the
 * bindings, then size the list. The list is given an explicit height from its measured rows rather
 * than scrolling within its own bounds.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Linq.Expressions;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid.Views.Bluetooth.Calibration
{
    /// <summary>
    /// Shown inside the navigationContent container of the NavigationViewModel host and added to
    /// the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.navigationContent, true, addtobackstack: true, PopBackStack = MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.All)]
    [Register("techniciantool.droid.views.bluetooth.calibration.CalibrationSelectionView")]
    public class CalibrationSelectionView : MvxFragment
    {
        View _view;
        MvxListView _listView;
        CalibrationSelectionAdapter _adapter;

        public CalibrationSelectionView()
        {
            // Keeps this fragment instance, with its cached fields and view model, when the
            // hosting activity is recreated.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the returned view is the one inflated by
            // BindingInflate.
            base.OnCreateView(inflater, container, savedInstanceState);
            InitView();

            return _view;
        }

        void InitView()
        {
            HasOptionsMenu = true;

            // Inflated with no parent, so layout parameters come from the fragment container when
            // the view is attached.
            _view = this.BindingInflate(Resource.Layout.fragment_calibration_selection_mobile, null);
            InitViewControls();
            InitBindings();
            // Must run after InitViewControls, because it reads _listView and counts the rows of
            // the adapter attached there.
            SetListViewHeightBasedOnChildren();
        }

        void InitViewControls()
        {
            _listView = _view.FindViewById<MvxListView>(Resource.Id.calibration_selection_list);
            // Throws InvalidCastException if the fragment's binding context is not an
            // IMvxAndroidBindingContext.
            _adapter = new CalibrationSelectionAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
            _listView.Adapter = _adapter;
        }

        void InitBindings()
        {
            var bindingSet = this.CreateBindingSet<CalibrationSelectionView, CalibrationSelectionViewModel>();
            bindingSet.Bind(_view.FindViewById<Button>(Resource.Id.calibrationselection_backbutton)).For(v => v.Text)
                .To(vm => vm.BackButtonLabel);
            bindingSet.Bind(_view.FindViewById<Button>(Resource.Id.calibrationselection_backbutton)).For("Click")
                .To(vm => vm.CancelCommand);
            bindingSet.Bind(_view.FindViewById<TextView>(Resource.Id.calibrationselection_prompt)).For(v => v.Text)
                .To(vm => vm.CalibrationPromptText);

            bindingSet.Apply();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public void SetListViewHeightBasedOnChildren()
        {
            var adapter = _adapter;

            int totalHeight = 0;
            // Builds an unspecified-mode measure spec, so the width acts only as a hint to each
            // row.
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);

            View view = null;
            for (int i = 0; i < adapter.Count; i++)
            {
                // Passes the previous row back as the convert view, so the adapter may reuse one
                // view for every row.
                view = adapter.GetView(i, view, _listView);
                if (i == 0)
                    view.LayoutParameters = new ViewGroup.LayoutParams(desiredWidth, ViewGroup.LayoutParams.WrapContent);

                // A height spec of 0 means unspecified mode, so each row takes its natural height.
                view.Measure(desiredWidth, 0);
                totalHeight += view.MeasuredHeight * 2; // doubled because only half of the height is measured
            }

            ViewGroup.LayoutParams listViewLayoutParams = _listView.LayoutParameters;
            // Three rows measured at 40 with a divider of 2 give 240 + 4 + 10 = 254; an empty
            // adapter gives 10 minus one divider height.
            listViewLayoutParams.Height = totalHeight + (_listView.DividerHeight * (adapter.Count - 1)) + 10; // 10 for some padding at the bottom
            _listView.LayoutParameters = listViewLayoutParams;
        }

        public new CalibrationSelectionViewModel ViewModel
        {
            get
            {
                // Casts once and caches the result; a null result is not cached, so the cast is
                // tried again on the next read.
                return viewModel ?? (viewModel = base.ViewModel as CalibrationSelectionViewModel);
            }
        }

        CalibrationSelectionViewModel viewModel;
    }
}
