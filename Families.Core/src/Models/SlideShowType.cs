namespace Families.Core.Models
{
    /// <summary>
    /// Enum slide show type.
    /// </summary>
    public enum SlideShowType
    {
        /// <summary>
        /// The publication.
        /// </summary>
        Publication,
        /// <summary>
        /// The album.
        /// </summary>
        Album,
        /// <summary>
        /// The event.
        /// </summary>
        Event,
        /// <summary>
        /// The document.
        /// </summary>
        Document
    }
}
