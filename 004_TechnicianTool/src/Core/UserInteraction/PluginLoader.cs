namespace TechnicianTool.Core.UserInteraction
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
            // The plugin manager must already be registered in the container, or Resolve throws.
            var manager = Mvx.Resolve<IMvxPluginManager>();
            // Loads the platform-specific part registered for this plugin type; this is the
            // Settings loader, distinct from the UserInteraction one.
            manager.EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
