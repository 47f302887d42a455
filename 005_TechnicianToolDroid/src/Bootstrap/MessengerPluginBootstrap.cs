/*
 * Has MvvmCross load its Messenger plugin during Android app setup.
 */
using MvvmCross.Platform.Plugins;

namespace TechnicianTool.Droid.Bootstrap
{
	public class MessengerPluginBootstrap
		: MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
	{
	}
}
