/*
 * MvvmCross plugin entry point: EnsureLoaded asks the plugin manager to load this plugin's
 * platform-specific adaptation.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Plugins.PictureChooser
{
	public class PluginLoader
		: IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
		}
	}
}
