/*
 * Has MvvmCross load its File plugin during Android app setup.
 */
using MvvmCross.Platform.Plugins;
namespace TechnicianTool.Droid.Bootstrap
{
	public class FilePluginBootstrap
		: MvxPluginBootstrapAction<MvvmCross.Plugins.File.PluginLoader>
	{
	}
}
