using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services.Notification
{
    /// <summary>
    /// Interface notification service.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Gets the notifications async.
        /// </summary>
        /// <returns>The notifications async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Models.Notification>> GetNotificationsAsync(int pageIndex, int pageSize);
    }
}
