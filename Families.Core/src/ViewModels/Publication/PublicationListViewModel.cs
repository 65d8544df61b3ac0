/*
 * Backs the publication feed: it loads publications from the feed service 25 at a time and routes
 * taps to the right page. A publication opens the event or album detail of its album, a member
 * name opens that member's page unless it is the current user, and a picture opens a publication
 * slideshow whose album id is looked up in the loaded items. A DisconnectMessage clears the loaded
 * feed on the main thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Exceptions;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Core.ViewModels.Event;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.ViewModels.Publication
{
    public class PublicationListViewModel : ListViewModelBase<Models.Publication>
    {
        private readonly IFeedService _feedService;

        /// <summary>
        /// Keeping the token in a field keeps the disconnect subscription referenced for this view
        /// model's lifetime.
        /// </summary>
        private readonly MvxSubscriptionToken _disconnectSubscription;
        private readonly MvxCommand<Member> _navigateToMemberPageCommand;
        private readonly MvxCommand<PublicationSelection> _navigateToSlideShowCommand;

        public PublicationListViewModel(IFeedService feedService = null)
        {
            _feedService = feedService ?? Mvx.Resolve<IFeedService>();

            _navigateToSlideShowCommand = new MvxCommand<PublicationSelection>(NavigateToSlideShow);
            _navigateToMemberPageCommand = new MvxCommand<Models.Member>(NavigateToMemberPage);

            _disconnectSubscription = Messenger.SubscribeOnMainThread<DisconnectMessage>(OnDisconnectMessageReceived);
        }

        public ICommand NavigateToMemberPageCommand => _navigateToMemberPageCommand;
        public ICommand NavigateToSlideShowCommand => _navigateToSlideShowCommand;
        protected override int NumbesrOfItemsToFetch => 25;

        /// <summary>
        /// Reading this property throws; NavigateToDetail is overridden below and picks a page by
        /// publication type instead.
        /// </summary>
        protected override Type DetailViewModelType => throw new Exception("The publication has no detail page");

        /// <summary>
        /// OnGetItemsFailed runs only if the fetch faults; the returned task is the fetch itself.
        /// </summary>
        protected override Task<PaginationResult<Models.Publication>> GetItemsAsync(int pageIndex, int pageSize)
        {
            Task<PaginationResult<Models.Publication>> task = _feedService.GetPublicationsAsync(pageIndex, pageSize);
            task.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);

            return task;
        }

        /// <summary>
        /// Anything that is not a PublicationEvent is cast to PublicationAlbum, so any other type
        /// throws InvalidCastException.
        /// </summary>
        protected override void NavigateToDetail(Models.IEntity entity)
        {
            PublicationEvent publicationEvent = entity as PublicationEvent;
            if (publicationEvent != null)
            {
                ShowEventDetail(publicationEvent);
                return;
            }

            PublicationAlbum publicationAlbum = (PublicationAlbum)entity;
            ShowAlbumDetail(publicationAlbum);
        }

        /// <summary>
        /// Both detail pages are keyed by the publication's album, not by the publication's own Id.
        /// </summary>
        private void ShowEventDetail(PublicationEvent publicationEvent)
        {
            DetailData detailData = new DetailData
            {
                IsMine = publicationEvent.Album.IsMine,
                ItemIdentifier = publicationEvent.Album.Id
            };

            NavigationService.Navigate<EventDetailViewModel, DetailData>(detailData);
        }

        private void ShowAlbumDetail(PublicationAlbum publicationAlbum)
        {
            DetailData detailData = new DetailData
            {
                IsMine = publicationAlbum.Album.IsMine,
                ItemIdentifier = publicationAlbum.Album.Id
            };

            NavigationService.Navigate<AlbumDetailViewModel, DetailData>(detailData);
        }

        /// <summary>
        /// The current user's own name does nothing, so the IsMe value sent below is always false.
        /// </summary>
        private void NavigateToMemberPage(Models.Member member)
        {
            bool isMe = _feedService.IsObjectMine(member.Id);

            if (isMe)
                return;

            MemberDetailData data = new MemberDetailData
            {
                ItemIdentifier = member.Id,
                Name = member.Name,
                IsMe = isMe
            };

            NavigationService.Navigate<MemberDetailViewModel, MemberDetailData>(data);
        }

        /// <summary>
        /// The album id comes from the loaded items; First throws InvalidOperationException if the
        /// selected publication is no longer among them, for example after a disconnect clears the
        /// list.
        /// </summary>
        private void NavigateToSlideShow(PublicationSelection publicationSelection)
        {
            int albumId = _items.First(publication => publication.Id == publicationSelection.PublicationId).Album.Id;

            SlideShowData parameters = new SlideShowData
            {
                SlideShowType = SlideShowType.Publication,
                ItemIdentifier = publicationSelection.PublicationId,
                PictureId = publicationSelection.SelectedPictureId,
                AlbumIdentifier = albumId
            };
            NavigationService.Navigate<SlideShowViewModel, SlideShowData>(parameters);
        }

        /// <summary>
        /// Clearing through the incremental-loading interface empties the feed when a disconnect is
        /// announced.
        /// </summary>
        private void OnDisconnectMessageReceived(DisconnectMessage obj)
        {
            ((ICoreSupportIncrementalLoading)_items).Clear(false);
        }
    }
}
