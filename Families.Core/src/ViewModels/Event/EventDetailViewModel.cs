/*
 * Loads one event by identifier through the event service and, like the album screen, creates its
 * pictures and comments tabs before the base initialization. Attendees is an incrementally loaded
 * list that fetches each page with the current ItemIdentifier when that page is requested. The QR
 * code command opens a dialog built from the event's invitation code. Delete uses Item.IsMine to
 * choose both the confirmation text and the server call, then publishes the removal and closes the
 * screen. Cover changes from the pictures tab are matched by event id and update the thumbnail.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Dialogs;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Services;
using Families.Core.Services.Dialog;
using Families.Plugins.BarCodeScanner.Models;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.ViewModels.Event
{
    /// <summary>
    /// An event's screen, opened from lists, notifications, the feed, pushes and scanned codes with
    /// the event's DetailData: the event, its attendees, its pictures and comments as tabs, and its QR
    /// code; the owner deletes it, anyone else leaves it.
    /// </summary>
    public class EventDetailViewModel : DetailImagesViewModelBase<Models.Event>
    {
        private readonly IEventService _eventService;
        private readonly IDialogService _dialogService;
        private readonly IListSupportIncrementalLoading<Member> _attendees;
        private readonly MvxAsyncCommand _showQrCodeCommand;
        private readonly MvxSubscriptionToken _coverUpdatedToken;

        public EventDetailViewModel(IEventService eventService = null, IDialogService dialogService = null)
        {
            _eventService = eventService ?? Mvx.Resolve<IEventService>();
            _dialogService = dialogService ?? Mvx.Resolve<IDialogService>();
            // The lambda reads ItemIdentifier each time a page is requested rather than once here,
            // so it uses whatever identifier is set at that moment.
            _attendees = Mvx.Resolve<IIncrementalCollectionFactory>().GetCollection<Member>((pageIndex, pageSize) =>
                _eventService.GetEventAttendeesAsync(ItemIdentifier, pageIndex, pageSize));
            // Item is read when the command runs, so the event must already be loaded by then; the
            // code shown carries the event's invitation code.
            _showQrCodeCommand = new MvxAsyncCommand(() =>
                _dialogService.ShowCustomDialogAsync<QrCodeViewModel, QrCodePayload>(new QrCodePayload(new QrCode(QrCodeType.FamilyAlbum, Item.InvitationCode))));
            _coverUpdatedToken = Messenger.SubscribeOnMainThread<EventCoverUpdateMessage>(OnCoverUpdated);
        }

        public override ShareType ShareType => ShareType.Event;

        public ICoreSupportIncrementalLoading<Member> Attendees => _attendees;

        public EventPicturesViewModel Pictures { get; private set; }

        public EventCommentsViewModel Comments { get; private set; }

        public ICommand ShowQrCodeCommand => _showQrCodeCommand;

        public override Task Initialize()
        {
            Pictures = CreateTab<EventPicturesViewModel>();
            Comments = CreateTab<EventCommentsViewModel>();
            return base.Initialize();
        }

        protected override Task<Models.Event> GetItem(int itemIdentifier) => _eventService.GetEventAsync(itemIdentifier);

        protected override Task<Picture> UploadPictureAsync(PictureInfo pictureInfo) => _eventService.UploadPictureAsync(ItemIdentifier, pictureInfo);

        protected override ContainerType GetUploadServiceType() => ContainerType.Event;

        /// <summary>
        /// The owner deletes the event; anyone else leaves it. Either way the lists drop it.
        /// </summary>
        protected override async Task DeleteItem()
        {
            // Owners get the delete text and everyone else the leave text; both take the event
            // name as their placeholder.
            var confirmKey = Item.IsMine ? "DeleteItem_Confirm" : "LeaveItem_Confirm";
            if (!await DialogService.ConfirmAsync(string.Format(TextSource.GetText(confirmKey), Item.Name)))
            {
                return;
            }

            try
            {
                // The same IsMine check picks the server call, so the call always matches the text
                // the user just confirmed.
                if (Item.IsMine)
                {
                    await _eventService.DeleteEventAsync(ItemIdentifier);
                }
                else
                {
                    await _eventService.LeaveEventAsync(ItemIdentifier);
                }
                // Published only after the delete or leave call succeeds; a failure keeps the
                // screen open and is reported through HandleException.
                Messenger.Publish(new EventDeletedMessage(this, Item));
                await NavigationService.Close(this);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        private void OnCoverUpdated(EventCoverUpdateMessage message)
        {
            // Messages for other events are ignored; Item may still be null while loading, hence
            // the null-conditional call.
            if (message.EventId == ItemIdentifier)
            {
                Item?.SetThumbnailUrl(message.CoverUri);
            }
        }
    }
}
