// Stand-in for MvvmCross 5's MvxSetup (MvvmCross.Core.Platform): the platform-neutral start-up a platform setup derives from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Logging;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.Platform
{
    /// <summary>
    /// Initialize, in order: a fresh IoC container; the main-thread dispatcher; the settings and the log provider;
    /// InitializeFirstChance; the plugin manager, then each IMvxBootstrapAction class of the
    /// bootstrap assemblies is run; the child view model cache, the view model loader and the
    /// navigation service; the application (CreateApp, LoadPlugins, Initialize); the view
    /// presenter (CreateViewPresenter); InitializeLastChance. Then the platform starts the
    /// registered IMvxAppStart.
    /// </summary>
    public abstract class MvxSetup
    {
        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        public virtual void Initialize()
        {
            MvxSimpleIoCContainer.Initialize();
            Mvx.RegisterSingleton(CreateMainThreadDispatcher());
            Mvx.RegisterSingleton<IMvxSettings>(new MvxSettings());
            Mvx.RegisterSingleton<IMvxLogProvider>(new MvxLogProvider());
            InitializeFirstChance();

            var pluginManager = CreatePluginManager();
            Mvx.RegisterSingleton(pluginManager);
            PerformBootstrapActions();

            Mvx.RegisterSingleton<IMvxChildViewModelCache>(new MvxChildViewModelCache());
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            Mvx.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(null, null));

            var app = CreateApp();
            Mvx.RegisterSingleton(app);
            app.LoadPlugins(pluginManager);
            app.Initialize();

            Mvx.RegisterSingleton(CreateViewPresenter());
            InitializeLastChance();
        }

        /// <summary>
        /// Posts to the SynchronizationContext of the thread that runs the setup (the UI
        /// thread's), or runs inline when it has none.
        /// </summary>
        protected virtual IMvxMainThreadDispatcher CreateMainThreadDispatcher()
        {
            return new MvxMainThreadDispatcher(SynchronizationContext.Current);
        }

        protected virtual IMvxPluginManager CreatePluginManager()
        {
            return new MvxPluginManager();
        }

        /// <summary>
        /// The assemblies whose IMvxBootstrapAction classes are run: the setup's own.
        /// </summary>
        protected virtual IEnumerable<Assembly> GetBootstrapOwningAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected virtual void PerformBootstrapActions()
        {
            var actions = GetBootstrapOwningAssemblies()
                .SelectMany(a => a.CreatableTypes())
                .Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t));
            foreach (var type in actions)
            {
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            }
        }

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }
    }
}
