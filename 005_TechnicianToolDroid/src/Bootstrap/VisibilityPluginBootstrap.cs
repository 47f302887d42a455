/*
 * Has MvvmCross load its Visibility plugin during Android app setup.
 */
using MvvmCross.Platform.Plugins;
namespace TechnicianTool.Droid.Bootstrap
{
	public class VisibilityPluginBootstrap
		: MvxPluginBootstrapAction<MvvmCross.Plugins.Visibility.PluginLoader>
	{
	}
}
