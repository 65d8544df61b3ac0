using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface document service.
    /// </summary>
    public interface IDocumentService : ISlideShowService
    {
        /// <summary>
        /// Gets the picture document async.
        /// </summary>
        /// <returns>The picture document async.</returns>
        /// <param name="pictureId">Picture identifier.</param>
        Task<Picture> GetPictureDocumentAsync(int pictureId);

        /// <summary>
        /// Gets the pictures async.
        /// </summary>
        /// <returns>The pictures async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Picture>> GetPicturesAsync(int pageIndex, int pageSize);

        /// <summary>
        /// Deletes the picture async.
        /// </summary>
        /// <returns>The picture async.</returns>
        /// <param name="pictureId">Picture identifier.</param>
        Task DeletePictureAsync(int pictureId);
    }
}
