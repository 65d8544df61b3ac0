using System.Collections.Generic;

namespace Families.Plugins.Scrolling.Models
{
    /// <summary>
    /// Incremental list that its owner can also change item by item.
    /// </summary>
    public interface IListSupportIncrementalLoading<T> : IList<T>, ICoreSupportIncrementalLoading<T>
    {
    }
}
