/*
 * Keeps a paged list of albums in step with the rest of the app. Pages come from the album
 * service. Messenger subscriptions, delivered on the main thread, patch the loaded list when an
 * album is deleted or updated elsewhere, and empty it on disconnect. Creating an album runs a
 * dialog, calls the service, puts the new album at the top of the list and opens its detail page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Services;
using Families.Core.Services.Dialog;
using Families.Core.Parameters;
using Families.Plugins.Scrolling.Models;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.ViewModels
{
    public class AlbumListViewModel : ListViewModelBase<Album>
    {
        private readonly IDialogService _dialogService;
        private readonly IAlbumService _albumService;
        private MvxSubscriptionToken _deleteAlbumsMessageToken;
        private MvxSubscriptionToken _updatedAlbumMessageToken;
        private readonly MvxSubscriptionToken _disconnectSubscription;

        private readonly MvxAsyncCommand _createAlbumCommand;

        /// <summary>
        /// Either dependency may be passed in; a null argument falls back to the MvvmCross
        /// container.
        /// </summary>
        public AlbumListViewModel(IAlbumService albumService = null, IDialogService dialogService = null)
        {
            _createAlbumCommand = new MvxAsyncCommand(() => CreateAlbumAsync());

            _dialogService = dialogService ?? Mvx.Resolve<IDialogService>();
            _albumService = albumService ?? Mvx.Resolve<IAlbumService>();

            // The tokens are held in fields so these subscriptions are not dropped; MvvmCross
            // unsubscribes once a token is disposed or collected.
            _deleteAlbumsMessageToken = Messenger.SubscribeOnMainThread<AlbumDeletedMessage>(OnAlbumDelete);
            _updatedAlbumMessageToken = Messenger.SubscribeOnMainThread<AlbumUpdatedMessage>(OnAlbumUpdated);

            _disconnectSubscription = Messenger.SubscribeOnMainThread<DisconnectMessage>(OnDisconnectMessageReceived);
        }

        protected override Type DetailViewModelType
        {
            get { return typeof(AlbumDetailViewModel); }
        }

        public ICommand CreateAlbumCommand
        {
            get { return _createAlbumCommand; }
        }

        protected override int NumbesrOfItemsToFetch
        {
            get { return 75; }
        }

        /// <summary>
        /// The continuation runs only when the service task faults, so OnGetItemsFailed sees the
        /// error; the original task is still returned, so the caller observes the same result or
        /// fault.
        /// </summary>
        protected override Task<PaginationResult<Album>> GetItemsAsync(int pageIndex, int pageSize)
        {
            var getAlbumTask = _albumService.GetAlbumsAsync(pageIndex, pageSize);

            getAlbumTask.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);

            return getAlbumTask;
        }

        private void OnAlbumDelete(AlbumDeletedMessage albumDeletedMessage)
        {
            Logger.Log(MvxLogLevel.Debug, () => string.Format("Receive message, album {0} deleted", albumDeletedMessage.DeletedAlbum.Name));

            // Matched by Id, not by reference, because the message carries its own Album instance;
            // an album that is not among the loaded items is ignored.
            var albumToDelete = Items.FirstOrDefault(album => album.Id == albumDeletedMessage.DeletedAlbum.Id);

            if (albumToDelete != null)
            {
                Logger.Log(MvxLogLevel.Debug, () => string.Format("Remove album {0} from the list", albumDeletedMessage.DeletedAlbum.Name));
                _items.Remove(albumToDelete);
            }
        }

        /// <summary>
        /// The dialog fills in the same AlbumCreate object, which is read back afterwards; Result
        /// false means nothing is sent. If the service call throws, the error is handled and the
        /// dialog reopens on the same object, which still holds the entered Name and Date. This
        /// repeats until a create succeeds or the dialog returns Result false.
        /// </summary>
        private async Task CreateAlbumAsync(AlbumCreate albumCreate = null)
        {
            if (albumCreate == null)
            {
                albumCreate = new AlbumCreate();
            }

            await _dialogService.ShowCustomDialogAsync<AlbumCreateViewModel, AlbumCreate>(albumCreate);

            if (!albumCreate.Result)
            {
                return;
            }

            try
            {
                var album = await _albumService.CreateAlbumAsync(albumCreate.Name, albumCreate.Date);
                // Index 0 puts the new album first in the list before its detail page opens.
                _items.Insert(0, album);
                NavigateToDetail(album);
            }
            catch (Exception e)
            {
                await HandleException(e);

                // Retry creating the abum
                await CreateAlbumAsync(albumCreate);
            }
        }

        private void OnAlbumUpdated(AlbumUpdatedMessage albumUpdatedMessage)
        {
            // Find album in items by ID
            var albumToRefresh = _items.FirstOrDefault(album => album.Id == albumUpdatedMessage.UpdatedAlbum.Id);
            //Silently fail if no album is found

            if (albumToRefresh != null)
            {
                // Replacing at the found index keeps the album's position: an update to the album
                // at index 3 removes it there and inserts the message's instance back at index 3.
                var index = _items.IndexOf(albumToRefresh);

                _items.RemoveAt(index);
                _items.Insert(index, albumUpdatedMessage.UpdatedAlbum);
            }
        }

        private void OnDisconnectMessageReceived(DisconnectMessage obj)
        {
            // On disconnect every loaded album is dropped from the list.
            _items.Clear(false);
        }
    }
}
