namespace Families.Core.Models
{
    /// <summary>
    /// Enum external provider.
    /// </summary>
    public enum ExternalProvider
    {
        /// <summary>
        /// The facebook.
        /// </summary>
        Facebook
    }
}
