/*
 * Adds a list of selected items to an incremental collection, and an event raised when that list
 * changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Families.Plugins.Scrolling.Models
{
    public interface ICoreSelectedIncrementalLoading<T> : ICoreSupportIncrementalLoading<T>
    {
        ICollection<T> SelectedItems { get; }
        event System.EventHandler<NotifyCollectionChangedEventArgs> SelectedItemsChanged;
    }
}
