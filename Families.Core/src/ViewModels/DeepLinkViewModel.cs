/*
 * Turns an event or member code from a deep link into a QR code payload and opens the app at the
 * right place. If the user is already registered, authentication is initialized and the home view
 * opens. Otherwise the login view opens. In both cases the view receives the QR code serialized to
 * JSON inside a DeepLinkData.
 */
using Families.Core.Parameters;
using Families.Core.Services.Authentication;
using Families.Plugins.BarCodeScanner.Models;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;
using System.Windows.Input;

namespace Families.Core.ViewModels
{
    public class DeepLinkViewModel : ViewModelBase
    {
        private IAuthenticationService _authenticationService;

        private readonly MvxCommand<string> _navigateToEventCommand;
        private readonly MvxCommand<string> _navigateToMemberCommand;

        public DeepLinkViewModel(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;

            _navigateToEventCommand = new MvxCommand<string>(NavigateToEvent);
            _navigateToMemberCommand = new MvxCommand<string>(NavigateToMember);
        }

        public ICommand NavigateToEventCommand => _navigateToEventCommand;

        public ICommand NavigateToMemberCommand => _navigateToMemberCommand;

        /// <summary>
        /// Event codes are wrapped as the FamilyAlbum QR type.
        /// </summary>
        private void NavigateToEvent(string code)
        {
            var qrCode = new QrCode(QrCodeType.FamilyAlbum, code);
            NavigateToPage(qrCode);
        }

        private void NavigateToMember(string code)
        {
            var qrCode = new QrCode(QrCodeType.Member, code);
            NavigateToPage(qrCode);
        }

        /// <summary>
        /// The QR code travels as a JSON string, so the receiving view must deserialize it back
        /// into a QrCode.
        /// </summary>
        private async void NavigateToPage(QrCode qrCode)
        {
            var isAlreadyRegister = await _authenticationService.IsAlreadyRegisterAsync();
            var data = JsonConvert.SerializeObject(qrCode);
            var parameters = new DeepLinkData { Data = data };
            if (isAlreadyRegister)
            {
                // InitializeAsync is awaited before navigating, so the home view starts with
                // authentication already set up.
                await _authenticationService.InitializeAsync();
                await NavigationService.Navigate<HomeViewModel, OpenerData>(parameters);
            }
            else
            {
                await NavigationService.Navigate<LoginViewModel, DeepLinkData>(parameters);
            }
        }
    }
}
