// Stand-in for MvvmCross 5's plugin framework (MvvmCross.Platform.Plugins): plugin loaders, their platform parts and bootstrap actions.
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    /// <summary>
    /// A platform's part of a plugin: Load registers its services.
    /// </summary>
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded<TLoader>() where TLoader : IMvxPluginLoader;

        void EnsurePlatformAdaptionLoaded<TLoader>() where TLoader : IMvxPluginLoader;
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly object _lock = new object();
        private readonly HashSet<Type> _loaded = new HashSet<Type>();
        private readonly HashSet<Type> _platformLoaded = new HashSet<Type>();
        private readonly Dictionary<Type, IMvxPlugin> _platformAdaptions = new Dictionary<Type, IMvxPlugin>();

        /// <summary>
        /// Names the platform's part of the plugin whose loader is TLoader.
        /// </summary>
        public void AddPlatformAdaption<TLoader>(IMvxPlugin plugin) where TLoader : IMvxPluginLoader
        {
            lock (_lock)
            {
                _platformAdaptions[typeof(TLoader)] = plugin;
            }
        }

        /// <summary>
        /// Runs the loader's EnsureLoaded once; the loader is its static Instance, or a new one.
        /// </summary>
        public void EnsurePluginLoaded<TLoader>() where TLoader : IMvxPluginLoader
        {
            lock (_lock)
            {
                if (!_loaded.Add(typeof(TLoader)))
                {
                    return;
                }
            }

            var instanceField = typeof(TLoader).GetField("Instance", BindingFlags.Public | BindingFlags.Static);
            var loader = (IMvxPluginLoader)(instanceField?.GetValue(null) ?? Activator.CreateInstance(typeof(TLoader)));
            loader.EnsureLoaded();
        }

        public void EnsurePlatformAdaptionLoaded<TLoader>() where TLoader : IMvxPluginLoader
        {
            IMvxPlugin plugin;
            lock (_lock)
            {
                if (_platformLoaded.Contains(typeof(TLoader)))
                {
                    return;
                }

                if (!_platformAdaptions.TryGetValue(typeof(TLoader), out plugin))
                {
                    throw new MvxException("No platform part registered for plugin " + typeof(TLoader).FullName);
                }

                _platformLoaded.Add(typeof(TLoader));
            }

            plugin.Load();
        }
    }

    /// <summary>
    /// Loads the plugin TLoader once the plugin manager is registered.
    /// </summary>
    public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            Mvx.CallbackWhenRegistered<IMvxPluginManager>(manager => manager.EnsurePluginLoaded<TLoader>());
        }
    }
}
