namespace Families.Core.Models
{
    /// <summary>
    /// Enum push notification type.
    /// </summary>
    public enum PushNotificationType
    {
        /// <summary>
        /// The event.
        /// </summary>
        Event,
        /// <summary>
        /// The album.
        /// </summary>
        Album,
        /// <summary>
        /// The comment.
        /// </summary>
        Comment,
        /// <summary>
        /// The invite.
        /// </summary>
        Invite,
        /// <summary>
        /// The joined.
        /// </summary>
        Joined
    }
}
