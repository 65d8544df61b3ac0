/*
 * Pages the event's pictures from the event service using the shared ItemIdentifier. The action
 * sheet is built from two independent checks. For example, the event's owner sees both
 * set-as-cover and delete, while someone who posted a picture to another person's event sees only
 * delete for that picture. Setting the cover publishes an EventCoverUpdateMessage that the event's
 * detail screen matches by id. Deleting asks first, removes the picture on the server and only
 * then drops it from the local list.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Services;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;

namespace Families.Core.ViewModels.Event
{
    /// <summary>
    /// The pictures tab of an event's screen; the owner can make a picture the cover, and a picture can
    /// be removed by the event's owner or by whoever posted it.
    /// </summary>
    public class EventPicturesViewModel : ImageListViewModelBase
    {
        private readonly IEventService _eventService;

        public EventPicturesViewModel(IEventService eventService = null)
        {
            _eventService = eventService ?? Mvx.Resolve<IEventService>();
        }

        public override SlideShowType SlideShowType => SlideShowType.Event;

        protected override Task<PaginationResult<Picture>> GetPicturesAsync(int pageIndex, int pageSize) =>
            _eventService.GetEventPicturesAsync(ItemIdentifier, pageIndex, pageSize);

        protected override Task PopulateActionSheet(Picture picture, ActionSheetConfig actionSheetConfig)
        {
            if (IsMine)
            {
                actionSheetConfig.Add(TextSource.GetText("ItemMenu_SetCover"), () => SetCoverAsync(picture));
            }
            // This check is separate from the one above, so delete can appear without set-as-cover
            // when only the picture belongs to the user.
            if (IsMine || _eventService.IsPhotoMine(picture))
            {
                actionSheetConfig.Add(TextSource.GetText("ItemMenu_DeletePicture"), () => DeletePictureAsync(picture));
            }
            return Task.CompletedTask;
        }

        private async Task SetCoverAsync(Picture picture)
        {
            try
            {
                var coverUri = await _eventService.UpdateCoverAsync(ItemIdentifier, picture.Id);
                // Sent only after the server returns the new cover; a failure publishes nothing
                // and goes to HandleException.
                Messenger.Publish(new EventCoverUpdateMessage(this, coverUri, ItemIdentifier));
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        private async Task DeletePictureAsync(Picture picture)
        {
            if (!await DialogService.ConfirmAsync(TextSource.GetText("DeletePicture_Confirm")))
            {
                return;
            }

            try
            {
                await _eventService.DeletePictureFromEventAsync(ItemIdentifier, picture.Id);
                // Removal from the shown list waits for the server delete, so a failure leaves the
                // picture in place.
                _pictures.Remove(picture);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }
    }
}
