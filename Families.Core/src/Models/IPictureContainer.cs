namespace Families.Core.Models
{
    /// <summary>
    /// Interface Picture container.
    /// </summary>
    public interface IPictureContainer
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is mine.
        /// </summary>
        bool IsMine { get; }
    }
}
