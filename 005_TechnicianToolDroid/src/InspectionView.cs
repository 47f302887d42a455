/*
 * Shows the inspection screen as a fragment in the navigation content frame, inflating
 * FragmentInspection through MvvmCross binding. It loads the inspection sections in the background
 * each time the fragment resumes. IsCheckedDashboard recolours an image button with a multiply
 * filter and gives its background a state-based tint from GreyTint.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using TechnicianTool.Core;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Common;
using TechnicianTool.Mobile.Api.Client;
using Android.Support.Design.Widget;
using Java.IO;
using Android.Content.Res;
using Color = Android.Graphics.Color;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.InspectionView")]
    public class InspectionView : MvxFragment
    {
        private View _view;
        private InspectionViewModel viewModel;
        private bool _isCheckedDashboard;

        private ImageButton _isChecked;


        public InspectionView()
        {
            // Retains the fragment instance across activity recreation such as rotation.
            RetainInstance = true;

        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.FragmentInspection, null);
            _view.FindViewById<ProgressBar>(Resource.Id.progress).IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);
            this.CreateBindingSet<InspectionView, InspectionViewModel>().Apply();

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // GetSections is started on a thread-pool task and not awaited. It reruns on every
            // resume without blocking the UI thread.
            Task.Run(async () =>
            {
                await ViewModel.GetSections();
            });
        }

        public InspectionViewModel ViewModel
        {
            // Casts and caches the view model on first use; a failed cast leaves null and is
            // retried next time.
            get { return viewModel ?? (viewModel = base.ViewModel as InspectionViewModel); }
        }
        public bool IsCheckedDashboard
        {
            get { return _isCheckedDashboard; }
            set
            {
                _isCheckedDashboard = value;
                // True tints the icon TalsaTixGreen and false tints it Colors.Light. PorterDuff
                // Multiply multiplies each icon pixel by that colour.
                _isChecked.SetColorFilter(_isCheckedDashboard ? Colors.TalsaTixGreen : Colors.Light, PorterDuff.Mode.Multiply);
                _isChecked.BackgroundTintList = _isCheckedDashboard ? GreyTint() : GreyTint();
            }
        }

        private ColorStateList GreyTint()
        {
            // A ColorStateList uses the first state set the view matches. Pressed therefore wins
            // over focused, and the empty set, listed last, is the default that gives white when
            // neither state applies.
            return new ColorStateList(new[]
            {
                new int[]{Android.Resource.Attribute.StatePressed},
                new int[]{ Android.Resource.Attribute.StateFocused},
                new int[]{ }
            },
            new int[] {  Color.Rgb(255, 128, 192), Color.Rgb(100, 200, 192), Color.White });
        }

    }
}
