using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services.Comments
{
    /// <summary>
    /// Interface comment service.
    /// </summary>
    public interface ICommentService
    {
        /// <summary>
        /// Gets the picture comments async.
        /// </summary>
        /// <returns>The picture comments async.</returns>
        /// <param name="albumIdentifier">Album identifier.</param>
        /// <param name="pictureIdentifier">Picture identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Comment>> GetPictureCommentsAsync(int albumIdentifier, int pictureIdentifier, int pageIndex, int pageSize);

        /// <summary>
        /// Posts the comment async.
        /// </summary>
        /// <returns>The comment async.</returns>
        /// <param name="albumIdentifier">Album identifier.</param>
        /// <param name="pictureIdentifier">Picture identifier.</param>
        /// <param name="newComment">New comment.</param>
        Task<Comment> PostCommentAsync(int albumIdentifier, int pictureIdentifier, string newComment);
    }
}
