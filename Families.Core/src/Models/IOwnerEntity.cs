namespace Families.Core.Models
{
    /// <summary>
    /// Interface Owner entity.
    /// </summary>
    public interface IOwnerEntity
    {
        /// <summary>
        /// Gets a value indicating whether this instance is mine.
        /// </summary>
        bool IsMine { get; }
    }
}
