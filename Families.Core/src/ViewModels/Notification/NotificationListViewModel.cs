/*
 * Backs the notification feed: it loads pages of notifications and, when a notification is tapped,
 * opens the page it refers to. NavigateToPage tests the runtime type of the notification and
 * builds the matching navigation parameter: event and album notifications open their album's event
 * or album detail, comment notifications open the picture in its album, and accepted notifications
 * open the poster's member page. A DisconnectMessage clears the loaded items on the main thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Exceptions;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services.Notification;
using Families.Core.ViewModels.Event;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.ViewModels.Notification
{
    public class NotificationListViewModel : ListViewModelBase<Models.Notification>
    {
        private readonly INotificationService _notificationService;
        private readonly MvxSubscriptionToken _disconnectSubscription;
        private readonly MvxCommand<Models.Notification> _navigateToPageCommand;

        public NotificationListViewModel(INotificationService notificationService = null)
        {
            _notificationService = notificationService ?? Mvx.Resolve<INotificationService>();

            _navigateToPageCommand = new MvxCommand<Models.Notification>(NavigateToPage);
            // The token is kept in a field so the subscription stays referenced for as long as
            // this view model lives.
            _disconnectSubscription = Messenger.SubscribeOnMainThread<DisconnectMessage>(OnDisconnectMessageReceived);
        }

        /// <summary>
        /// Reading this property throws, so this list has no single detail type; taps go through
        /// NavigateToPageCommand instead.
        /// </summary>
        protected override Type DetailViewModelType => throw new Exception();

        public ICommand NavigateToPageCommand => _navigateToPageCommand;

        /// <summary>
        /// The continuation runs only when the fetch faults and reports it through
        /// OnGetItemsFailed; the caller still gets the original task.
        /// </summary>
        protected override Task<PaginationResult<Models.Notification>> GetItemsAsync(int pageIndex, int pageSize)
        {
            Task<PaginationResult<Models.Notification>> task = _notificationService.GetNotificationsAsync(pageIndex, pageSize);
            task.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);

            return task;
        }

        /// <summary>
        /// The checks run in a fixed order and each match returns right after navigating. A
        /// notification of any other type does nothing.
        /// </summary>
        private void NavigateToPage(Models.Notification notification)
        {

            // Event notifications pass the album's Id and IsMine, not an id of the notification
            // itself.
            if (notification is NotificationEvent)
            {
                DetailData eventData = new DetailData
                {
                    ItemIdentifier = ((NotificationEvent)notification).Album.Id,
                    IsMine = ((NotificationEvent)notification).Album.IsMine
                };

                NavigationService.Navigate<EventDetailViewModel, DetailData>(eventData);
                return;
            }

            if (notification is NotificationAlbum)
            {
                DetailData albumData = new DetailData
                {
                    ItemIdentifier = ((NotificationAlbum)notification).Album.Id,
                    IsMine = ((NotificationAlbum)notification).Album.IsMine
                };

                NavigationService.Navigate<AlbumDetailViewModel, DetailData>(albumData);
                return;
            }

            // A comment opens its picture: the picture Id together with the AlbumId carried on the
            // notification.
            if (notification is NotificationComment)
            {
                PictureData pictureData = new PictureData
                {
                    PictureId = ((NotificationComment)notification).Picture.Id,
                    AlbumId =((NotificationComment)notification).AlbumId
                };
                NavigationService.Navigate<PictureViewModel, PictureData>(pictureData);
                return;
            }

            // Accepted notifications take the member from Poster, which every notification has,
            // and IsMe is always false.
            if (notification is NotificationAccepted)
            {
                MemberDetailData memberDetailsData = new MemberDetailData
                {
                    ItemIdentifier = notification.Poster.Id,
                    Name = notification.Poster.Name,
                    IsMe = false
                };

                NavigationService.Navigate<MemberDetailViewModel, MemberDetailData>(memberDetailsData);
                return;
            }
        }

        /// <summary>
        /// Clearing goes through the incremental-loading interface of _items, so a disconnect
        /// empties the feed.
        /// </summary>
        private void OnDisconnectMessageReceived(DisconnectMessage obj)
        {
            ((ICoreSupportIncrementalLoading)_items).Clear(false);
        }
    }
}
