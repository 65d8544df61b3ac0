using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface feed service.
    /// </summary>
    public interface IFeedService : ISlideShowService, IOauthServiceBase
    {
        /// <summary>
        /// Gets the publications async.
        /// </summary>
        /// <returns>The publications async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Publication>> GetPublicationsAsync(int pageIndex, int pageSize);

        /// <summary>
        /// Gets the publication async.
        /// </summary>
        /// <returns>The publication async.</returns>
        /// <param name="publicationid">Publicationid.</param>
        Task<Publication> GetPublicationAsync(int publicationid);
    }
}
