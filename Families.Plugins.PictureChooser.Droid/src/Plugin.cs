using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Plugins.PictureChooser.Droid
{
    /// <summary>
    ///     MvvmCross plugin
    /// </summary>
    public class Plugin : IMvxPlugin
    {
        /// <summary>
        ///     Load the plugin
        /// </summary>
        public void Load()
        {
            // Lazy registration means one shared instance, built on first resolve, so every caller
            // shares the same selection flag.
            Mvx.LazyConstructAndRegisterSingleton<Contracts.IMvxPictureChooser, MvxPictureChooser>();
        }
    }
}
