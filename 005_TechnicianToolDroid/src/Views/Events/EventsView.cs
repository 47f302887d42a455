/*
 * Shows the events screen as a fragment placed in the navigation screen's content frame and kept
 * on the back stack. OnCreateView inflates the layout into _view, and the binding and back-button
 * setup both read _view, so they run after it.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Binding.BindingContext;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Events;

namespace TechnicianTool.Droid.Views.Events
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("techniciantool.droid.views.trips.EventsView")]
    internal class EventsView : MvxFragment
    {
        private View _view;
        private EventsViewModel viewModel;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The null root leaves the layout unattached; the framework attaches the view this
            // method returns.
            _view = this.BindingInflate(Resource.Layout.view_events, null);

            InitBindings();

            InitBackButton();

            return _view;
        }

        /// <summary>
        /// Caches the cast on first read; if the bound view model is not an EventsViewModel, the
        /// cast gives null and is retried on each read.
        /// </summary>
        public EventsViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as EventsViewModel);

        private void InitBindings()
        {
            var set = this.CreateBindingSet<EventsView, EventsViewModel>();

            var progress = _view.FindViewById<ProgressBar>(Resource.Id.flm_loading);
            progress.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            // One-way, so IsLoading changes flow from the view model to the view and never back.
            set.Bind<EventsView>(this).For("IsLoading").To(vm => vm.IsLoading).OneWay();

            set.Apply();
        }

        private void InitBackButton()
        {
            var btnMenu = _view.FindViewById<ImageButton>(Resource.Id.toolbar_back_button);
            
            // The handler is async, so the click returns before DoBack finishes.
            btnMenu.Click += async (o, e) =>
            {
                await ViewModel.DoBack();
            };
        }
    }
}
