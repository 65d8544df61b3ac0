/*
 * Pages the album's pictures from the album service using the ItemIdentifier this tab shares with
 * its album screen. For the album's owner, each picture's action sheet gets two entries: set as
 * cover and delete. Setting the cover publishes the new cover address with the album id, and the
 * album's detail screen matches that id to refresh its thumbnail. Deleting asks first, removes the
 * picture on the server and then drops it from the local list.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Services;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// The pictures tab of an album's screen; the owner can make a picture the cover or remove it.
    /// </summary>
    public class AlbumPicturesViewModel : ImageListViewModelBase
    {
        private readonly IAlbumService _albumService;

        public AlbumPicturesViewModel(IAlbumService albumService = null)
        {
            _albumService = albumService ?? Mvx.Resolve<IAlbumService>();
        }

        public override SlideShowType SlideShowType => SlideShowType.Album;

        protected override Task<PaginationResult<Picture>> GetPicturesAsync(int pageIndex, int pageSize) =>
            _albumService.GetAlbumPicturesAsync(ItemIdentifier, pageIndex, pageSize);

        protected override Task PopulateActionSheet(Picture picture, ActionSheetConfig actionSheetConfig)
        {
            // IsMine comes from the base; for anyone else this method adds no entries, so the
            // sheet carries only what the base puts in it.
            if (IsMine)
            {
                actionSheetConfig.Add(TextSource.GetText("ItemMenu_SetCover"), () => SetCoverAsync(picture));
                actionSheetConfig.Add(TextSource.GetText("ItemMenu_DeletePicture"), () => DeletePictureAsync(picture));
            }
            return Task.CompletedTask;
        }

        private async Task SetCoverAsync(Picture picture)
        {
            try
            {
                var coverUri = await _albumService.UpdateCoverAsync(ItemIdentifier, picture.Id);
                // Published only once the server returns the new cover; on failure no message is
                // sent and the error goes to HandleException.
                Messenger.Publish(new AlbumCoverUpdatedMessage(this, coverUri, ItemIdentifier));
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
                await _albumService.DeletePictureFromAlbumAsync(ItemIdentifier, picture.Id);
                // The local list changes only after the server delete succeeds, so a failed delete
                // leaves the picture on screen.
                _pictures.Remove(picture);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }
    }
}
