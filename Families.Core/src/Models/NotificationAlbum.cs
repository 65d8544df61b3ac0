/*
 * Notification that also carries the Album read from the JSON "album" property, passed in through
 * the constructor along with the base fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class NotificationAlbum : Notification
    {
        public NotificationAlbum(NotificationType type, Member poster, bool seen, DateTime date, int id, IEnumerable<Message> messages, Album album) : base(type, poster, seen, date, id, messages)
        {
            Album = album;
        }

        [JsonProperty("album")]
        public Album Album { get; private set; }
    }
}
