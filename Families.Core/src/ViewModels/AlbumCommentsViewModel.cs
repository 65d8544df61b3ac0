using System.Threading.Tasks;
using Families.Core.Models;
using Families.Core.Services;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// The comments tab of an album's screen: the comments on all its pictures.
    /// </summary>
    public class AlbumCommentsViewModel : CommentListViewModelbase
    {
        private readonly IAlbumService _albumService;

        public AlbumCommentsViewModel(IAlbumService albumService = null)
        {
            _albumService = albumService ?? Mvx.Resolve<IAlbumService>();
        }

        protected override Task<PaginationResult<Comment>> GetAlbumCommentsAsync(int pageIndex, int pageSize) =>
            _albumService.GetAlbumCommentsAsync(ItemIdentifier, pageIndex, pageSize);
    }
}
