namespace Families.Core.Models
{
    /// <summary>
    /// Enum container type.
    /// </summary>
    public enum ContainerType
    {
        /// <summary>
        /// The album.
        /// </summary>
        Album,
        /// <summary>
        /// The event.
        /// </summary>
        Event
    }
}
