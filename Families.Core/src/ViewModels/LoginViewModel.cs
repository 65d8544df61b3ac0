using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services.Authentication;
using Families.Plugins.Authentication.Contract;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// The sign-in screen: password sign-in, registration, forgotten password and Facebook sign-in. Once
    /// signed in it gives way to Home, with the deep link that arrived before signing in, if any.
    /// </summary>
    public class LoginViewModel : FamiliesViewModelBase<DeepLinkData>
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IExternalAuthenticationProviderService _externalAuthenticationService;
        private readonly MvxAsyncCommand _loginCommand;
        private readonly MvxAsyncCommand _registerCommand;
        private readonly MvxAsyncCommand _forgotPasswordCommand;
        private readonly MvxAsyncCommand _loginWithFacebookCommand;

        /// <summary>
        /// The Facebook service comes from the authentication plug-in's platform half.
        /// </summary>
        public LoginViewModel(IAuthenticationService authenticationService = null,
            IExternalAuthenticationProviderService externalAuthenticationService = null)
        {
            _authenticationService = authenticationService ?? Mvx.Resolve<IAuthenticationService>();
            _externalAuthenticationService = externalAuthenticationService ?? Mvx.Resolve<IExternalAuthenticationProviderService>();

            _loginCommand = new MvxAsyncCommand(() => SignInAsync(async () =>
            {
                await _authenticationService.AuthenticateAsync(Email, Password);
                return true;
            }));
            _registerCommand = new MvxAsyncCommand(() => SignInAsync(async () =>
            {
                await _authenticationService.RegisterUserAsync(Email, Password, UserName);
                await _authenticationService.AuthenticateAsync(Email, Password);
                return true;
            }));
            _loginWithFacebookCommand = new MvxAsyncCommand(() => SignInAsync(LoginWithFacebookAsync));
            _forgotPasswordCommand = new MvxAsyncCommand(ForgotPasswordAsync);
        }

        public string Email { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The name a new account is registered under.
        /// </summary>
        public string UserName { get; set; }

        public ICommand LoginCommand => _loginCommand;

        public ICommand RegisterCommand => _registerCommand;

        public ICommand ForgotPasswordCommand => _forgotPasswordCommand;

        public ICommand LoginWithFacebookCommand => _loginWithFacebookCommand;

        /// <summary>
        /// Runs a sign-in; when it succeeds, Login closes and Home opens with the deep link.
        /// </summary>
        private async Task SignInAsync(Func<Task<bool>> signIn)
        {
            try
            {
                if (!await signIn())
                {
                    return;
                }
                await NavigationService.Close(this);
                await NavigationService.Navigate<HomeViewModel, OpenerData>(Parameter);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        /// <summary>
        /// A cancelled Facebook sign-in gives no token and leaves the screen as it was.
        /// </summary>
        private async Task<bool> LoginWithFacebookAsync()
        {
            var externalToken = await _externalAuthenticationService.AuthenticateFacebookAsync();
            if (externalToken == null)
            {
                return false;
            }
            await _authenticationService.RegisterExternalProvider(ExternalProvider.Facebook, externalToken);
            return true;
        }

        private async Task ForgotPasswordAsync()
        {
            var result = await DialogService.PromptAsync(new PromptConfig { Message = TextSource.GetText("ForgotPassword_Message") });
            if (!result.Ok)
            {
                return;
            }

            try
            {
                await _authenticationService.AskForPasswordAsync(result.Text);
                await ShowSuccess(TextSource.GetText("ForgotPassword_Success"));
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }
    }
}
