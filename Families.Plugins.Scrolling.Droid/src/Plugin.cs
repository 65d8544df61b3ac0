/*
 * When MvvmCross loads the plugin, it registers an incremental collection factory singleton that
 * is built only on first resolve.
 */
using Families.Plugins.Scrolling.Factories;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Plugins.Scrolling.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.LazyConstructAndRegisterSingleton<IIncrementalCollectionFactory>(
                () => new IncrementalCollectionFactory());
        }
    }
}
