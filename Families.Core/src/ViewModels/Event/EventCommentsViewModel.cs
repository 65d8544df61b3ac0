using System.Threading.Tasks;
using Families.Core.Models;
using Families.Core.Services;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;

namespace Families.Core.ViewModels.Event
{
    /// <summary>
    /// The comments tab of an event's screen: the comments on all its pictures.
    /// </summary>
    public class EventCommentsViewModel : CommentListViewModelbase
    {
        private readonly IEventService _eventService;

        public EventCommentsViewModel(IEventService eventService = null)
        {
            _eventService = eventService ?? Mvx.Resolve<IEventService>();
        }

        protected override Task<PaginationResult<Comment>> GetAlbumCommentsAsync(int pageIndex, int pageSize) =>
            _eventService.GetEventCommentsAsync(ItemIdentifier, pageIndex, pageSize);
    }
}
