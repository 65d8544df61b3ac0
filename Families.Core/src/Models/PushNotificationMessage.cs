/*
 * Mutable data holder for a push notification: id, name, type and album id.
 */
namespace Families.Core.Models
{
    public class PushNotificationMessage
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public PushNotificationType Type { get; set; }

        public int AlbumId { get; set; }
    }
}
