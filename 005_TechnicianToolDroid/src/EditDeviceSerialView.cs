/*
 * Fragment that shows a list of device serial numbers through an MvvmCross list view and adapter.
 * Each time the fragment resumes, it starts the view model's serial fetch on a background task.
 * HasFetched is bound from the view model. When it turns true, the fragment requests a new layout
 * and asks the view model to reload, so the list shows the fetched data. The adapter has a single
 * item view type and hands view creation to the MvvmCross base adapter.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.Util;
using Android.Support.V4.App;
using TechnicianTool.Core;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform.Converters;
using MvvmCross.Binding.Converters;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
        addToBackStack: true)]
    [Register("techniciantool.droid.EditDeviceSerialView")]
    public class EditDeviceSerialView : MvxFragment
    {
        View _view;
        private MvvmCross.Binding.Droid.Views.MvxListView listView;
        private EditDeviceSerialViewModel _viewModel;
        private bool _hasFetched;
        public EditDeviceSerialView()
        {
            // Keeps this fragment instance when the activity is recreated, instead of building a
            // new one.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.edit_device_serial, null);

            listView = _view.FindViewById<MvvmCross.Binding.Droid.Views.MvxListView>(Resource.Id.edit_device_serial_list_view);
            // The adapter gets the fragment's binding context, so list items bind against the same
            // MvvmCross context.
            var adapter = new SerialsAdapter(this.Activity, (IMvxAndroidBindingContext)this.BindingContext, this);

            listView.Adapter = adapter;

            var progressBar = _view.FindViewById<ProgressBar>(Resource.Id.edit_device_serial_busy);
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            var set = this.CreateBindingSet<EditDeviceSerialView, EditDeviceSerialViewModel>();
            // Binds the fragment's HasFetched property to the view model's HasFetched, so a change
            // in the view model runs the setter below.
            set.Bind(this).For(nameof(HasFetched)).To(vm => vm.HasFetched);
            set.Apply();

            return _view;
        }


        public override void OnResume()
        {
            base.OnResume();
            // The fetch runs on the thread pool and is not awaited, so OnResume returns at once. A
            // new fetch starts on every resume.
            Task.Run(async () =>
            {
                await ViewModel.FetchSerialNumbers();
            });
        }


        public EditDeviceSerialViewModel ViewModel
        {
            get { return _viewModel ?? (_viewModel = base.ViewModel as EditDeviceSerialViewModel); }
        }

        public bool HasFetched
        {
            get => _hasFetched; 
            // Only a true value refreshes: the layout is requested and the view model reloads;
            // false just stores the flag.
            set
            {
                _hasFetched = value;
                if (_hasFetched)
                {
                    _view.RequestLayout();
                    ViewModel.Reload();
                }
            }
        }
    }

    public class SerialsAdapter : MvvmCross.Binding.Droid.Views.MvxAdapter
    {
        readonly Context _context;
        EditDeviceSerialView _view;
        LinearLayout _backgroundStatus;

        public SerialsAdapter(Context context, IMvxAndroidBindingContext bindingContext, EditDeviceSerialView view) 
            : base(context, bindingContext)
        {
            _context = context;
            _view = view;
        }

        /// <summary>
        /// Every row uses view type 0, which agrees with ViewTypeCount being 1.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return 0;
        }

        public override int ViewTypeCount
        {
            get
            {
                return 1;
            }
        }

        protected override MvvmCross.Binding.Droid.Views.IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            return base.CreateBindableView(dataContext, parent, templateId);
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            return base.GetBindableView(convertView, dataContext, parent, templateId);
        }
    }
}
