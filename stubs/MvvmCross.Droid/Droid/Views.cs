// Stand-in for MvvmCross 5's Android views (MvvmCross.Droid.Views): the fragment view contracts, MvxActivity and the splash screen that runs Setup and the app start.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platform;

namespace MvvmCross.Droid.Views
{
    public interface IMvxFragmentView : IMvxView, IMvxBindingContextOwner, IMvxDataConsumer
    {
    }

    public interface IMvxFragmentView<TViewModel> : IMvxFragmentView
        where TViewModel : class, IMvxViewModel
    {
        new TViewModel ViewModel { get; set; }
    }

    /// <summary>
    /// What every Mvx activity does: Setup is made sure of, the view model is taken from the
    /// Intent (the instance the presenter cached, or the request it carries, loaded through
    /// IMvxViewModelLoader) or, without one, loaded for the activity's own view model type.
    /// </summary>
    internal static class MvxAndroidViewHelper
    {
        internal const string SubViewModelKey = "MvxSubViewModelKey";
        internal const string LaunchDataKey = "MvxLaunchData";

        internal static void OnCreate(IMvxView view, Intent intent, Type viewModelType)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(Application.Context).EnsureInitialized();
            if (view.ViewModel == null)
            {
                view.ViewModel = LoadViewModel(intent, viewModelType);
            }
        }

        private static IMvxViewModel LoadViewModel(Intent intent, Type viewModelType)
        {
            if (intent != null && intent.HasExtra(SubViewModelKey))
            {
                var cache = Mvx.Resolve<IMvxChildViewModelCache>();
                var key = intent.GetIntExtra(SubViewModelKey, 0);
                var cached = cache.Get(key);
                cache.Remove(key);
                if (cached != null)
                {
                    return cached;
                }
            }

            var launchData = intent?.GetStringExtra(LaunchDataKey);
            var request = launchData != null
                ? new MvxStringDictionaryNavigationSerializer().DeserializeObject<MvxViewModelRequest>(launchData)
                : viewModelType != null ? new MvxViewModelRequest(viewModelType) : null;
            return request == null ? null : Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }

        /// <summary>
        /// Tells the presenter that the activity is in front (it may have a fragment waiting for it).
        /// </summary>
        internal static void OnResumed(Activity activity)
        {
            IMvxViewPresenter presenter;
            if (Mvx.TryResolve(out presenter))
            {
                (presenter as MvxAppCompatViewPresenter)?.OnActivityResumed(activity);
            }
        }
    }

    /// <summary>
    /// An activity with a view model (DataContext) and a binding context: SetContentView(layout)
    /// inflates with bindings; the view model hears ViewCreated, ViewAppearing, ViewAppeared,
    /// ViewDisappearing, ViewDisappeared and ViewDestroy from the activity's lifecycle.
    /// </summary>
    public class MvxActivity : Activity, IMvxView, IMvxBindingContextOwner, IMvxDataConsumer, IMvxLayoutInflaterHolder
    {
        protected MvxActivity()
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

        public override void SetContentView(int layoutResID)
        {
            SetContentView(this.BindingInflate(layoutResID, null));
        }

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidViewHelper.OnCreate(this, Intent, null);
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

    /// <summary>
    /// The launcher: its OnCreate runs Setup (through MvxActivity), then, the first time it is in
    /// front, the registered IMvxAppStart starts the app.
    /// </summary>
    public abstract class MvxSplashScreenActivity : MvxActivity
    {
        public const int NoContent = 0;

        private readonly int _resourceId;
        private bool _started;

        protected MvxSplashScreenActivity(int resourceId = NoContent)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (_resourceId != NoContent)
            {
                SetContentView(_resourceId);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_started)
            {
                _started = true;
                TriggerFirstNavigate();
            }
        }

        protected virtual void TriggerFirstNavigate()
        {
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }
}
