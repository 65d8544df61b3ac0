using Families.Core.Parameters;
using Families.Core.Services.Authentication;
using Families.Core.ViewModels;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core
{
    /// <summary>
    /// Decides the first screen as DeepLinkViewModel does: a stored session is loaded and Home opens,
    /// else Login. What the platform was opened with (a deep link or a notification) goes along.
    /// </summary>
    public class AppStart : IMvxAppStart
    {
        public async void Start(object hint = null)
        {
            var authenticationService = Mvx.Resolve<IAuthenticationService>();
            var navigationService = Mvx.Resolve<IMvxNavigationService>();
            if (await authenticationService.IsAlreadyRegisterAsync())
            {
                await authenticationService.InitializeAsync();
                await navigationService.Navigate<HomeViewModel, OpenerData>(hint as OpenerData);
            }
            else
            {
                await navigationService.Navigate<LoginViewModel, DeepLinkData>(hint as DeepLinkData);
            }
        }
    }
}
