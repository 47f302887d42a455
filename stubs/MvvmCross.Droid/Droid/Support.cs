// Stand-in for MvvmCross 5's support-library views (MvvmCross.Droid.Support.V4, MvvmCross.Droid.Support.V7.AppCompat): MvxFragment, MvxDialogFragment, MvxSwipeRefreshLayout and MvxAppCompatActivity.
using System;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;

namespace MvvmCross.Droid.Support.V4
{
    /// <summary>
    /// Inflates with the LayoutInflater of the activity the fragment is in, or, once the fragment
    /// has left it, of the activity it was last in (a list of a removed fragment may still bind rows).
    /// </summary>
    internal sealed class MvxFragmentLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        private readonly Fragment _fragment;
        private LayoutInflater _inflater;

        public MvxFragmentLayoutInflaterHolder(Fragment fragment)
        {
            _fragment = fragment;
        }

        public LayoutInflater LayoutInflater => _fragment.Activity == null ? _inflater : (_inflater = LayoutInflater.From(_fragment.Activity));
    }

    /// <summary>
    /// A fragment with a view model (DataContext) and a binding context; the view model hears
    /// ViewCreated (OnCreate), ViewAppearing (OnStart), ViewAppeared (OnResume), ViewDisappearing
    /// (OnPause), ViewDisappeared (OnStop) and ViewDestroy (OnDestroy); the bindings of the
    /// fragment's view end with it (OnDestroyView).
    /// </summary>
    public class MvxFragment : Fragment, IMvxFragmentView
    {
        protected MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentLayoutInflaterHolder(this));
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentLayoutInflaterHolder(this));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsRemoving || Activity == null || Activity.IsFinishing);
        }
    }

    /// <summary>
    /// A dialog fragment with a view model and a binding context, as MvxFragment.
    /// </summary>
    public class MvxDialogFragment : DialogFragment, IMvxFragmentView
    {
        /// <summary>
        /// This stub has only the parameterless constructor. The MvvmCross class also has a
        /// (IntPtr, JniHandleOwnership) constructor, which Xamarin.Android needs to rebuild the
        /// managed peer from a Java handle.
        /// </summary>
        protected MvxDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentLayoutInflaterHolder(this));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsRemoving || Activity == null || Activity.IsFinishing);
        }
    }

    /// <summary>
    /// Pulling down runs RefreshCommand.
    /// </summary>
    public class MvxSwipeRefreshLayout : SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Refresh += (sender, e) =>
            {
                var command = RefreshCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            };
        }

        public ICommand RefreshCommand { get; set; }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    /// <summary>
    /// An AppCompat activity with a view model and a binding context, as MvxActivity.
    /// </summary>
    public class MvxAppCompatActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner, IMvxDataConsumer, IMvxLayoutInflaterHolder
    {
        /// <summary>
        /// As with MvxDialogFragment, the MvvmCross class also has a (IntPtr, JniHandleOwnership)
        /// constructor, which this stub lacks, so the runtime cannot rebuild the managed peer from
        /// a Java handle.
        /// </summary>
        protected MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// The view model type loaded when the Intent names none.
        /// </summary>
        internal virtual Type ViewModelTypeToLoad => null;

        public override void SetContentView(int layoutResID)
        {
            SetContentView(this.BindingInflate(layoutResID, null));
        }

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidViewHelper.OnCreate(this, Intent, ViewModelTypeToLoad);
            base.OnCreate(bundle);
            ViewModel?.ViewCreated();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            MvxAndroidViewHelper.OnResumed(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        protected override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
            BindingContext.ClearAllBindings();
        }
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity
        where TViewModel : class, IMvxViewModel
    {
        protected MvxAppCompatActivity()
        {
        }

        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        internal override Type ViewModelTypeToLoad => typeof(TViewModel);
    }
}
