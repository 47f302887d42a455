namespace TechnicianTool.Core.Settings
{
    using MvvmCross.Platform;
    using MvvmCross.Platform.Plugins;

    /// <summary>
    /// Plugin loader.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// The instance.
        /// </summary>
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>
        /// Ensures the loaded.
        /// </summary>
        public void EnsureLoaded()
        {
            // Resolve throws if no plugin manager is registered yet.
            var manager = Mvx.Resolve<IMvxPluginManager>();
            // Loads the platform-specific part registered for this plugin type; this is the
            // UserInteraction loader, distinct from the Settings one.
            manager.EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
