namespace Families.Core.Parameters
{
    /// <summary>
    /// Enum opening type.
    /// </summary>
    public enum OpeningType
    {
        /// <summary>
        /// The deep link.
        /// </summary>
        DeepLink,
        /// <summary>
        /// The push notification.
        /// </summary>
        PushNotification,
        /// <summary>
        /// The local notification.
        /// </summary>
        LocalNotification
    }
}
