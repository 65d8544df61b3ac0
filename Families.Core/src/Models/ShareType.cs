namespace Families.Core.Models
{
    /// <summary>
    /// Enum share type.
    /// </summary>
    public enum ShareType
    {
        /// <summary>
        /// The event.
        /// </summary>
        Event,
        /// <summary>
        /// The album.
        /// </summary>
        Album
    }
}
