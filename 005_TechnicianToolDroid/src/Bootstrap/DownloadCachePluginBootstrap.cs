/*
 * Has MvvmCross load its DownloadCache plugin during Android app setup.
 */
using MvvmCross.Platform.Plugins;

namespace TechnicianTool.Droid.Bootstrap
{
	public class DownloadCachePluginBootstrap
		: MvxPluginBootstrapAction<MvvmCross.Plugins.DownloadCache.PluginLoader>
	{
	}
}
