namespace Families.Core.Models
{
    /// <summary>
    /// Enum push notification protocol.
    /// </summary>
    public enum PushNotificationProtocol
    {
        /// <summary>
        /// The GCM.
        /// </summary>
        Gcm,
        /// <summary>
        /// The MPNS.
        /// </summary>
        Mpns
    }
}
