/*
 * Builds IncrementalCollection instances for both factory methods, passing along the fetch
 * delegate, the page size and, in the second overload, the predicate that picks items for
 * SelectedItems.
 */
using System;
using System.Threading.Tasks;
using Families.Plugins.Scrolling.Models;

namespace Families.Plugins.Scrolling.Factories
{
    public class IncrementalCollectionFactory : IIncrementalCollectionFactory
    {
        /// <summary>
        /// Only calls made through the interface get the default page size of 10.
        /// </summary>
        public IListSupportIncrementalLoading<T> GetCollection<T>(Func<int, int, Task<PaginationResult<T>>> getItemsMethod, int pageSize)
        {
            return new IncrementalCollection<T>(getItemsMethod, pageSize);
        }

        public ICoreSelectedIncrementalLoading<T> GetCollection<T>(Func<int, int, Task<PaginationResult<T>>> getItemsMethod, Func<T, bool> canAddToSelectedItems, int pageSize = 10)
        {
            return new IncrementalCollection<T>(getItemsMethod, canAddToSelectedItems, pageSize);
        }
    }
}
