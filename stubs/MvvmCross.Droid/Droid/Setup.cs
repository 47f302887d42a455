// Stand-in for MvvmCross 5's Android setup (MvvmCross.Droid.Platform, MvvmCross.Platform.Droid.Platform, MvvmCross.Droid.Support.V7.AppCompat): the start sequence, its singleton, the UI-thread dispatcher and the activity in front.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Converters;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.Visibility;

namespace MvvmCross.Platform.Droid.Platform
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    internal sealed class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => AndroidPlatform.CurrentActivity;
    }
}

namespace MvvmCross.Droid.Platform
{
    /// <summary>
    /// Runs actions on the Android UI thread (the main Looper).
    /// </summary>
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadDispatcher
    {
        public MvxAndroidMainThreadDispatcher()
            : base(Application.SynchronizationContext)
        {
        }

        public override bool IsOnMainThread => Looper.MainLooper.IsCurrentThread;
    }

    /// <summary>
    /// MvxSetup's start (IoC, dispatcher, plugin bootstraps of the setup's assembly, the app from
    /// CreateApp, the presenter from CreateViewPresenter, InitializeFirstChance and
    /// InitializeLastChance), then the Android parts: the activity in front, the target bindings
    /// (the Android ones, then FillTargetFactories) and the value converters of
    /// ValueConverterAssemblies by name (then FillValueConverters).
    /// </summary>
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());

            var targetFactories = new MvxTargetBindingFactoryRegistry();
            MvxAndroidTargetBindings.Fill(targetFactories);
            FillTargetFactories(targetFactories);
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targetFactories);

            var converters = new MvxValueConverterRegistry();
            foreach (var assembly in ValueConverterAssemblies.Distinct())
            {
                converters.AddOrOverwriteFrom(assembly);
            }

            FillValueConverters(converters);
            Mvx.RegisterSingleton<IMvxValueConverterRegistry>(converters);
        }

        protected override IMvxMainThreadDispatcher CreateMainThreadDispatcher()
        {
            return new MvxAndroidMainThreadDispatcher();
        }

        /// <summary>
        /// Where the presenter looks for views: the setup's assembly.
        /// </summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

        /// <summary>
        /// Where value converters are found: the setup's assembly, the app's and MvvmCross's own.
        /// </summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies
        {
            get
            {
                IMvxApplication app;
                var assemblies = new List<Assembly> { GetType().Assembly, typeof(MvxVisibilityValueConverter).Assembly };
                if (Mvx.TryResolve(out app))
                {
                    assemblies.Add(app.GetType().Assembly);
                }

                return assemblies;
            }
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
        }
    }

    /// <summary>
    /// The app's one Setup: the first activity to be created finds it (the non-abstract
    /// MvxAndroidSetup in the app's assembly or another loaded one, one called Setup first) and
    /// runs it; it runs again only when the IoC container it filled has been replaced.
    /// </summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static MvxAndroidSetupSingleton _instance;

        private readonly MvxAndroidSetup _setup;
        private IMvxIoCProvider _initialized;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            _setup = setup;
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Lock)
            {
                return _instance ?? (_instance = new MvxAndroidSetupSingleton(CreateSetup(applicationContext)));
            }
        }

        public void EnsureInitialized()
        {
            lock (Lock)
            {
                if (_initialized == Mvx.IoCProvider)
                {
                    return;
                }

                _setup.Initialize();
                _initialized = Mvx.IoCProvider;
            }
        }

        private static MvxAndroidSetup CreateSetup(Context applicationContext)
        {
            var setupType = new[] { AndroidPlatform.AppAssembly }.Where(a => a != null)
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                })
                .Where(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .OrderBy(t => t.Name == "Setup" ? 0 : 1)
                .FirstOrDefault()
                ?? throw new MvxException("No Setup (a class derived from MvxAndroidSetup) found in the loaded assemblies");
            return (MvxAndroidSetup)Activator.CreateInstance(setupType, applicationContext);
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    /// <summary>
    /// An Android setup whose presenter is an MvxAppCompatViewPresenter over AndroidViewAssemblies.
    /// </summary>
    public abstract class MvxAppCompatSetup : MvvmCross.Droid.Platform.MvxAndroidSetup
    {
        protected MvxAppCompatSetup(Context applicationContext)
            : base(applicationContext)
        {
        }

        protected override IMvxViewPresenter CreateViewPresenter()
        {
            return new MvxAppCompatViewPresenter(AndroidViewAssemblies);
        }
    }
}
