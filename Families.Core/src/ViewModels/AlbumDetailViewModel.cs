/*
 * Loads one album by its identifier through the album service and shows it alongside two child
 * tabs. Edit fills an AlbumEdit dialog with a copy of the current name and date, sends the change
 * to the server, announces it and reloads the album. Delete asks first, deletes on the server,
 * publishes the deletion and closes the screen. A cover change published by the pictures tab is
 * matched by album id and updates the thumbnail in place.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Services;
using Families.Core.Services.Dialog;
using Families.Plugins.PictureChooser.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// An album's screen, opened from lists, notifications, the feed and pushes with the album's
    /// DetailData: the album, with its pictures and comments as tabs; it edits and deletes the album.
    /// </summary>
    public class AlbumDetailViewModel : DetailImagesViewModelBase<Album>
    {
        private readonly IAlbumService _albumService;
        private readonly IDialogService _dialogService;
        private readonly MvxAsyncCommand _editCommand;
        /// <summary>
        /// The token is kept in a field because the MvvmCross messenger holds subscriptions weakly
        /// by default, so dropping the token would end the subscription.
        /// </summary>
        private readonly MvxSubscriptionToken _coverUpdatedToken;

        public AlbumDetailViewModel(IAlbumService albumService = null, IDialogService dialogService = null)
        {
            _albumService = albumService ?? Mvx.Resolve<IAlbumService>();
            _dialogService = dialogService ?? Mvx.Resolve<IDialogService>();
            _editCommand = new MvxAsyncCommand(EditAsync);
            _coverUpdatedToken = Messenger.SubscribeOnMainThread<AlbumCoverUpdatedMessage>(OnCoverUpdated);
        }

        public override ShareType ShareType => ShareType.Album;

        public AlbumPicturesViewModel Pictures { get; private set; }

        public AlbumCommentsViewModel Comments { get; private set; }

        public ICommand EditCommand => _editCommand;

        public override Task Initialize()
        {
            // Both tabs are assigned before the base initialization is awaited, so they exist
            // whatever that initialization goes on to do.
            Pictures = CreateTab<AlbumPicturesViewModel>();
            Comments = CreateTab<AlbumCommentsViewModel>();
            return base.Initialize();
        }

        protected override Task<Album> GetItem(int itemIdentifier) => _albumService.GetAlbumAsync(itemIdentifier);

        protected override Task<Picture> UploadPictureAsync(PictureInfo pictureInfo) => _albumService.UploadPictureAsync(ItemIdentifier, pictureInfo);

        protected override ContainerType GetUploadServiceType() => ContainerType.Album;

        /// <summary>
        /// The lists drop the album through the message once the server has deleted it.
        /// </summary>
        protected override async Task DeleteItem()
        {
            // Declining returns before any server call; the album's name fills the placeholder of
            // the localized confirmation text.
            if (!await DialogService.ConfirmAsync(string.Format(TextSource.GetText("DeleteItem_Confirm"), Item.Name)))
            {
                return;
            }

            try
            {
                await _albumService.DeleteAlbumAsync(ItemIdentifier);
                // The message goes out only after the server delete succeeds; if the delete
                // throws, nothing is published and the screen stays open.
                Messenger.Publish(new AlbumDeletedMessage(this, Item));
                await NavigationService.Close(this);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        private async Task EditAsync()
        {
            // The dialog edits a fresh AlbumEdit built from the current values, so a cancelled
            // dialog leaves Item untouched.
            var albumEdit = new AlbumEdit(Item.Name, Item.Date);
            await _dialogService.ShowCustomDialogAsync<AlbumEditViewModel, AlbumEdit>(albumEdit);
            // A false Result stops here, before any server call is made.
            if (!albumEdit.Result)
            {
                return;
            }

            try
            {
                var album = await _albumService.UpdateAlbumAsync(ItemIdentifier, albumEdit.Name, albumEdit.Date);
                Messenger.Publish(new AlbumUpdatedMessage(this, album));
                // The returned album is published for other screens, and then this screen reloads
                // its own item.
                await RefreshItem();
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        private void OnCoverUpdated(AlbumCoverUpdatedMessage message)
        {
            // Messages for other albums are ignored, and Item may still be null if loading has not
            // finished, which is why the call is null-conditional.
            if (message.AlbumId == ItemIdentifier)
            {
                Item?.SetThumbnailUrl(message.CoverUri);
            }
        }
    }
}
