/*
 * Has MvvmCross load its Color plugin during Android app setup.
 */
using MvvmCross.Platform.Plugins;
namespace TechnicianTool.Droid.Bootstrap
{
	public class ColorPluginBootstrap
		: MvxPluginBootstrapAction<MvvmCross.Plugins.Color.PluginLoader>
	{
	}
}
