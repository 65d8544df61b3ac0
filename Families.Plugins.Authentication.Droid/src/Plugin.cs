/*
 * MvvmCross plugin entry point that makes the Android Facebook login service resolvable through
 * IExternalAuthenticationProviderService.
 */
using Families.Plugins.Authentication.Contract;
using Families.Plugins.Authentication.Droid.Implementation;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Plugins.Authentication.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            // The service is created on first resolve and shared from then on.
            Mvx.LazyConstructAndRegisterSingleton<IExternalAuthenticationProviderService, DroidExternalAuthenticationProviderService>();
        }
    }
}
