// Stand-in for MvvmCross 5's application and app start (MvvmCross.Core.ViewModels).
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxApplication
    {
        void LoadPlugins(IMvxPluginManager pluginManager);

        void Initialize();
    }

    /// <summary>
    /// The first navigation: the platform calls Start once its setup is done.
    /// </summary>
    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The creatable classes of the application's own assembly.
        /// </summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return CreatableTypes(GetType().Assembly);
        }

        protected IEnumerable<Type> CreatableTypes(Assembly assembly)
        {
            return assembly.CreatableTypes();
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton(appStart);
        }
    }
}
