/*
 * Declares how incremental collections are built from a fetch delegate taking a page number and
 * page size, optionally with a selection predicate.
 */
using System;
using Families.Plugins.Scrolling.Models;

namespace Families.Plugins.Scrolling.Factories
{
    public interface IIncrementalCollectionFactory
    {
        IListSupportIncrementalLoading<T> GetCollection<T>(Func<int, int, System.Threading.Tasks.Task<PaginationResult<T>>> getItemsMethod, int pageSize = 10);
        ICoreSelectedIncrementalLoading<T> GetCollection<T>(Func<int, int, System.Threading.Tasks.Task<PaginationResult<T>>> getItemsMethod, Func<T, bool> canAddToSelectedItems, int pageSize = 10);
    }
}
