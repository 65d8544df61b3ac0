using System;
using Families.Core.Models;
using Newtonsoft.Json.Linq;

namespace Families.Core.Converters
{
    /// <summary>
    /// Picks the subtype from "type": a comment gives NotificationComment, an invitation
    /// NotificationAccepted once "accepted" and NotificationInvitation before. Any other kind that
    /// carries an "album" is an event when that album has "albums", as for publications, and an
    /// album otherwise; the rest stay plain notifications.
    /// </summary>
    internal class NotificationJsonCreationConverter : JsonCreationConverterBase<Notification>
    {
        protected override Notification Create(Type objectType, JObject jObject)
        {
            switch (jObject["type"]?.ToObject<NotificationType>())
            {
                case NotificationType.Comment:
                    return jObject.ToObject<NotificationComment>();
                case NotificationType.Invitation:
                    if (jObject.Value<bool?>("accepted") == true)
                        return jObject.ToObject<NotificationAccepted>();
                    return jObject.ToObject<NotificationInvitation>();
            }

            if (FieldExists("album", jObject) && jObject["album"].HasValues)
            {
                if (jObject["album"]["albums"] != null)
                    return jObject.ToObject<NotificationEvent>();
                return jObject.ToObject<NotificationAlbum>();
            }

            return jObject.ToObject<Notification>();
        }
    }
}
