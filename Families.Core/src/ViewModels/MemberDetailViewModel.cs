/*
 * Shows one member, loaded by ItemIdentifier, together with that member's albums in pages of 10,
 * and opens an album's detail page on request. The member name comes from Parameter, or from a
 * MemberName bundle entry when one exists, so it can display before the member loads. Deleting
 * asks for confirmation, runs the delete without awaiting it, publishes MemberDeletedMessage so
 * family pages drop the member, and closes this page.
 */
namespace Families.Core.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Families.Core.Helpers;
    using Families.Core.Messages;
    using Families.Core.Models;
    using Families.Core.Parameters;
    using Families.Core.Services;
    using Families.Plugins.Scrolling.Factories;
    using Families.Plugins.Scrolling.Models;

    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;

    public class MemberDetailViewModel : FamiliesDetailViewModelBase<Member, MemberDetailData>
    {
        private readonly IAlbumService _albumService;
        private readonly IRelativeService _relativeService;
        private readonly IListSupportIncrementalLoading<Album> _albums;
        private readonly MvxCommand<Album> _navigateToAlbumCommand;

        /// <summary>
        /// Either service may be omitted, and a missing one is resolved from the MvvmCross
        /// container.
        /// </summary>
        public MemberDetailViewModel(IRelativeService relativeService = null, IAlbumService albumService = null)
        {
            _albumService = albumService ?? Mvx.Resolve<IAlbumService>();
            _relativeService = relativeService ?? Mvx.Resolve<IRelativeService>();
            _navigateToAlbumCommand = new MvxCommand<Album>(NavigateToAlbum);
            var incrementalCollectionFactory = Mvx.Resolve<IIncrementalCollectionFactory>();
            _albums = incrementalCollectionFactory.GetCollection<Album>(GetAlbumsAsync, 10);
        }

        public ICoreSupportIncrementalLoading<Album> Albums
        {
            get { return _albums; }
        }

        public ICommand NavigateToAlbumCommand
        {
            get { return _navigateToAlbumCommand; }
        }

        public string MemberName
        {
            get { return Parameter.Name; }
            // Writes through to Parameter, so the name is saved with it in SaveStateToBundle, and
            // notifies the binding.
            private set
            {
                Parameter.Name = value;
                RaisePropertyChanged(() => MemberName);
            }
        }

        public bool IsMe
        {
            get { return Parameter.IsMe; }
        }

        protected override Task<Member> GetItem(int itemIdentifier)
        {
            return _relativeService.GetMemberAsync(ItemIdentifier);
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
            // The name is replaced only when the bundle has a MemberName key; otherwise the name
            // from Parameter stays.
            if (parameters.Data.ContainsKey("MemberName"))
            {
                MemberName = parameters.Data["MemberName"];
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Write(Parameter);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            Parameter = state.Read<MemberDetailData>();
        }

        protected override async Task DeleteItem()
        {
            string confirmMessage = string.Format(TextSource.GetText("DeleteMember_Confirm"), Item.Name);
            if (!await DialogService.ConfirmAsync(confirmMessage))
            {
                return;
            }

            // DeleteMemberAsync is async void and is not awaited, so DeleteItem finishes as soon
            // as the delete starts. Errors are handled inside DeleteMemberAsync.
            DeleteMemberAsync();
        }

        private async void DeleteMemberAsync()
        {
            try
            {
                // The message is published only after the server delete succeeds, and before the
                // page closes. A throw skips every later step.
                await _relativeService.DeleteMemberAsync(ItemIdentifier);
                Messenger.Publish(new MemberDeletedMessage(this, Item));
                await ShowSuccess(TextSource.GetText("DeleteMember_Success"));
                await NavigationService.Close(this);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }

        /// <summary>
        /// Refreshing is held across the member reload and the album refresh, and finally resets
        /// it. Null is returned after a handled failure.
        /// </summary>
        protected override async Task<Member> RefreshItem()
        {
            try
            {
                Refreshing = true;
                Member item = await base.RefreshItem();
                await ((ICoreSupportIncrementalLoading)Albums).RefreshAsync();
                return item;
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
            finally
            {
                Refreshing = false;
            }
            return null;
        }

        private Task<PaginationResult<Album>> GetAlbumsAsync(int pageIndex, int pageSize)
        {
            return _albumService.GetAlbumsByRelativeAsync(ItemIdentifier, pageIndex, pageSize);
        }

        private void NavigateToAlbum(Album album)
        {
            var detailData = new DetailData
            {
                ItemIdentifier = album.Id,
                IsMine = album.IsMine
            };
            // IsMine is copied from the album into the navigation data.
            NavigationService.Navigate<AlbumDetailViewModel, DetailData>(detailData);
        }
    }
}
