/*
 * Opener data carrying a raw push notification string; the caller has to set OpeningType.
 */
using PushNotification.Plugin.Abstractions;

namespace Families.Core.Parameters
{
    public class PushNotificationData : OpenerData
    {
        public string Data { get; set; }
    }
}
