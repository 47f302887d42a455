// Stand-in for the loaders of MvvmCross 5's File and DownloadCache plugins, which the Android bootstraps name; nothing in the program uses their services, so loading registers nothing.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.File
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.DownloadCache
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}
