/*
 * Chooses where the home screen goes first and drives its user actions. On each appearance the
 * navigation parameter is matched by its runtime type; its JSON payload is deserialized and turned
 * into a navigation to an album, event, picture, member or invitation page, and then cleared. The
 * deep-link path and the QR scan command share the two register-and-navigate helpers, which catch
 * their own errors and pass them to HandleException. Start triggers the first user load through
 * RefreshUserCommand. Logout asks for confirmation, then closes home, opens login and publishes a
 * message.
 */
using Acr.UserDialogs;
using Families.Core.Helpers;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Core.Services.Authentication;
using Families.Core.ViewModels.Event;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.BarCodeScanner.Models;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// Home screen: routes any opening deep link or notification, then refreshes the user, scans
    /// invitations and logs out.
    /// </summary>
    public class HomeViewModel : FamiliesViewModelBase<OpenerData>
    {
        #region Fields

        private readonly IEventService _eventService;
        private readonly IMvxScanService _scanService;
        private readonly IUserDialogs _dialogService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IRelativeService _relativeService;
        /// <summary>
        /// Backing field for CurrentUser; it stays null until a refresh succeeds.
        /// </summary>
        private Member _currentUser;

        private readonly MvxCommand<Type> _navigateToViewCommand;
        private readonly MvxAsyncCommand _refreshUserCommand;
        private readonly MvxAsyncCommand _disconnectCommand;
        private readonly MvxAsyncCommand _scanQrCodeCommand;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// Every parameter defaults to null and is then resolved from the Mvx container, so a
        /// caller may supply any subset of services and the rest come from registration.
        /// </summary>
        public HomeViewModel(IAuthenticationService authenticationService = null,
            IUserDialogs dialogService = null,
            IMvxScanService scanService = null,
            IEventService eventService = null,
            IRelativeService relativeService = null)
        {
            _eventService = eventService ?? Mvx.Resolve<IEventService>();
            _scanService = scanService ?? Mvx.Resolve<IMvxScanService>();
            _dialogService = dialogService ?? Mvx.Resolve<IUserDialogs>();
            _relativeService = relativeService ?? Mvx.Resolve<IRelativeService>();
            _authenticationService = authenticationService ?? Mvx.Resolve<IAuthenticationService>();

            // The commands are built once here and returned by the ICommand getters, so bindings
            // always receive the same instances.
            _navigateToViewCommand = new MvxCommand<Type>(NavigateToView);
            _refreshUserCommand = new MvxAsyncCommand(RefreshUserAsync);
            _disconnectCommand = new MvxAsyncCommand(DisconnectAsync);
            _scanQrCodeCommand = new MvxAsyncCommand(ScanQrCode);
        }

        #endregion Ctor

        #region Properties

        /// <summary>
        /// Only RefreshUserAsync assigns it; SetProperty raises the change notification, so
        /// bindings update when the asynchronous load completes.
        /// </summary>
        public Member CurrentUser { get => _currentUser; private set => SetProperty(ref _currentUser, value); }

        public ICommand NavigateToViewCommand => _navigateToViewCommand;

        public ICommand RefreshUserCommand => _refreshUserCommand;

        public ICommand DisconnectCommand => _disconnectCommand;

        public ICommand ScanQrCodeCommand => _scanQrCodeCommand;

        #endregion Properties

        /// <summary>
        /// async void override: the awaited navigations finish after ViewAppearing has already
        /// returned, and an exception from deserialization or navigation is not caught in this
        /// method.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            // Parameter is typed as OpenerData; the concrete subtype decides which redirect runs.
            if (Parameter is DeepLinkData deepLinkData)
            {
                // Payload produced by DeepLinkViewModel.NavigateToPage.
                var qrCode = JsonConvert.DeserializeObject<QrCode>(deepLinkData.Data);
                // Only FamilyAlbum and Member are handled; any other QR type leads to no
                // navigation.
                switch (qrCode.Type)
                {
                    case QrCodeType.FamilyAlbum:
                        await RegisterAndNavigateToEventAsync(qrCode.Code);
                        break;

                    case QrCodeType.Member:
                        await RegisterAndNavigateToMemberAsync(qrCode.Code);
                        break;
                }
            }

            // Push payloads are PushNotificationMessage objects serialized as JSON; their Type
            // picks the page in NavigateToPushNotificationPage.
            if (Parameter is PushNotificationData pushNotificationData)
            {
                var notificationData = JsonConvert.DeserializeObject<PushNotificationMessage>(pushNotificationData.Data);
                await NavigateToPushNotificationPage(notificationData);
            }

            if (Parameter is LocalNotificationData localNotificationData)
            {
                // ContainerType values other than Album and Event lead to no navigation.
                switch (localNotificationData.ContainerType)
                {
                    // Unlike the push path, the DetailData is not built here; the deserialized
                    // object goes straight to the detail page.
                    case ContainerType.Album:
                        // Local notifications carry DetailData serialized as JSON in Data.
                        await NavigationService.Navigate<AlbumDetailViewModel, DetailData>(JsonConvert.DeserializeObject<DetailData>(localNotificationData.Data));
                        break;

                    case ContainerType.Event:
                        await NavigationService.Navigate<EventDetailViewModel, DetailData>(JsonConvert.DeserializeObject<DetailData>(localNotificationData.Data));
                        break;
                }
            }
            //Let's reset so that it does not redirect if we come back
            Parameter = null;
        }

        /// <summary>
        /// Loads the current user once, when the view model starts.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Runs through the command instead of calling RefreshUserAsync; ICommand.Execute
            // returns nothing to await, so Start returns before the user is loaded and CurrentUser
            // is still null at that point.
            RefreshUserCommand.Execute(null);
        }

        /// <summary>
        /// Non-generic navigation by Type, so the binding passes the target view model type as the
        /// command parameter; the returned task is not awaited.
        /// </summary>
        private void NavigateToView(Type viewModelType) => NavigationService.Navigate(viewModelType);

        private async Task NavigateToPushNotificationPage(PushNotificationMessage pushNotification)
        {
            // Album and event targets are always opened as not owned by the user.
            var detailData = new DetailData
            {
                IsMine = false,
                ItemIdentifier = pushNotification.Id
            };

            // Five types have a case; any other value leads nowhere.
            switch (pushNotification.Type)
            {
                case PushNotificationType.Album:
                    await NavigationService.Navigate<AlbumDetailViewModel, DetailData>(detailData);
                    break;

                case PushNotificationType.Event:
                    await NavigationService.Navigate<EventDetailViewModel, DetailData>(detailData);
                    break;

                case PushNotificationType.Comment:
                    // For comments, Id is the picture and AlbumId its album.
                    var pictureData = new PictureData
                    {
                        AlbumId = pushNotification.AlbumId,
                        PictureId = pushNotification.Id
                    };
                    await NavigationService.Navigate<PictureViewModel, PictureData>(pictureData);
                    break;

                // The new member's page opens with the notification's Name as well as its Id, and
                // with IsMe false.
                case PushNotificationType.Joined:
                    var memberDetailData = new MemberDetailData
                    {
                        IsMe = false,
                        ItemIdentifier = pushNotification.Id,
                        Name = pushNotification.Name
                    };
                    await NavigationService.Navigate<MemberDetailViewModel, MemberDetailData>(memberDetailData);
                    break;

                // Invite takes no parameter, so the notification's Id is not used.
                case PushNotificationType.Invite:
                    await NavigationService.Navigate<InvitationListViewModel>();
                    break;
            }
        }

        /// <summary>
        /// Failures are swallowed, so CurrentUser keeps its previous value, which may be null.
        /// </summary>
        private async Task RefreshUserAsync()
        {
            try
            {
                CurrentUser = await _authenticationService.GetCurrentUserAsync();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Order: confirm, server logout, close home, open login, publish the message.
        /// </summary>
        private async Task DisconnectAsync()
        {
            // Returns when the user cancels, before any logout takes place.
            if (await _dialogService.ConfirmAsync(TextSource.GetText("Disconnect_Confirm")) == false)
            {
                return;
            }

            try
            {
                // Server logout errors are ignored; the local logout in finally still runs.
                await _authenticationService.DisconnectAsync();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Home is closed before login opens, and the disconnect message is sent only after
                // navigation.
                await NavigationService.Close(this);
                await NavigationService.Navigate<LoginViewModel>();
                // The message carries this view model as its sender and reaches subscribers only
                // after login is open.
                Messenger.Publish(new DisconnectMessage(this));
            }
        }

        /// <summary>
        /// Catches failures of the scan itself; the helpers below already handle their own errors,
        /// so those never reach this catch.
        /// </summary>
        private async Task ScanQrCode()
        {
            try
            {
                var qrCode = await _scanService.ScanInvitationCodeAsync(null);
                // Null means the scan returned no code, so there is nothing to do.
                if (qrCode == null)
                {
                    return;
                }
                // Same two-case dispatch as the deep-link path in ViewAppearing; other QR types
                // are ignored.
                switch (qrCode.Type)
                {
                    case QrCodeType.FamilyAlbum:
                        await RegisterAndNavigateToEventAsync(qrCode.Code);
                        break;

                    case QrCodeType.Member:
                        await RegisterAndNavigateToMemberAsync(qrCode.Code);
                        break;
                }
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        /// <summary>
        /// Reached from both a deep link and a scan. If CreateEventFromCodeAsync throws, detailData
        /// is never built and the user stays on home.
        /// </summary>
        private async Task RegisterAndNavigateToEventAsync(string code)
        {
            try
            {
                // Joins the event from its code and then opens its details; any error is shown and
                // no navigation happens.
                var eventScanned = await _eventService.CreateEventFromCodeAsync(code);
                // The event just joined opens with IsMine false.
                var detailData = new DetailData
                {
                    IsMine = false,
                    ItemIdentifier = eventScanned.Id
                };
                await NavigationService.Navigate<EventDetailViewModel, DetailData>(detailData);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        /// <summary>
        /// Reached from both a deep link and a scan; the member returned by InviteByCodeAsync
        /// supplies the Id and Name for the detail page, which opens with IsMe false.
        /// </summary>
        private async Task RegisterAndNavigateToMemberAsync(string code)
        {
            try
            {
                // Sends the invitation by code, then opens that member's details.
                var userScanned = await _relativeService.InviteByCodeAsync(code);
                var memberDetailData = new MemberDetailData
                {
                    IsMe = false,
                    ItemIdentifier = userScanned.Id,
                    Name = userScanned.Name
                };
                await NavigationService.Navigate<MemberDetailViewModel, MemberDetailData>(memberDetailData);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }
    }
}
