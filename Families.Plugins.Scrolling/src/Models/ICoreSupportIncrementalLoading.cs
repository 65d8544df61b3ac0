/*
 * Describes an enumerable collection that loads pages on demand, reports its loading and empty
 * states, and can be cleared, refreshed or asked for an item's page.
 */
using System.Collections;
using System.Threading.Tasks;

namespace Families.Plugins.Scrolling.Models
{
    public interface ICoreSupportIncrementalLoading : IEnumerable
    {
        bool IsLoading { get; }
        bool IsEmpty { get; }

        void Clear(bool notifyChanges);
        Task<int> LoadMoreItemsAsync();
        Task<int> InitialLoadingAsync(int pageSize);
        Task<int> RefreshAsync();
        int GetPageNumber(object item);
    }
}
