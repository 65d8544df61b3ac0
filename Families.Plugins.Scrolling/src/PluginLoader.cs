/*
 * Exposes one shared loader whose EnsureLoaded asks the MvvmCross plugin manager to load this
 * plugin's platform adaptation.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Platform.Platform;

namespace Families.Plugins.Scrolling
{
	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			var manager = Mvx.Resolve<IMvxPluginManager>();
			manager.EnsurePlatformAdaptionLoaded<PluginLoader>();
		}

	}
}
