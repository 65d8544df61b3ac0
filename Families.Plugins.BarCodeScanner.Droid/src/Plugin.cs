/*
 * Load registers MvxScanService as the IMvxScanService singleton, built the first time it is
 * resolved.
 */
using Families.Plugins.BarCodeScanner.Contract;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Plugins.BarCodeScanner.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.LazyConstructAndRegisterSingleton<IMvxScanService, MvxScanService>();
        }
    }
}
