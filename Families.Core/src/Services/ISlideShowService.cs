using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface slide show service.
    /// </summary>
    public interface ISlideShowService
    {
        /// <summary>
        /// Gets the pictures async of a given entity
        /// </summary>
        /// <returns>The pictures async.</returns>
        /// <param name="entityId">Entity identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Picture>> GetPicturesAsync(int entityId, int pageIndex, int pageSize);
    }
}
