using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Plugins.Authentication
{
    /// <summary>
    /// Entry point MvvmCross uses to load this plugin; platform projects supply the sign-in
    /// implementation.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
