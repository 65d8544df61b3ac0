namespace Families.Core.Models
{
    /// <summary>
    /// Enum notification type.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// The comment.
        /// </summary>
        Comment,
        /// <summary>
        /// The simple.
        /// </summary>
        Simple,
        /// <summary>
        /// The publication.
        /// </summary>
        Publication,
        /// <summary>
        /// The invitation.
        /// </summary>
        Invitation
    }
}
