using System.Collections.Generic;

namespace Families.Plugins.Scrolling.Models
{
    /// <summary>
    /// Typed view of an incremental list, for view models that read its items.
    /// </summary>
    public interface ICoreSupportIncrementalLoading<T> : ICoreSupportIncrementalLoading, IEnumerable<T>
    {
    }
}
