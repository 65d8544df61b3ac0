/*
 * Notification that carries the Album from "album". It has the same shape as NotificationAlbum, so
 * only the runtime type tells the two apart.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Families.Core.Models
{
    public class NotificationEvent : Notification
    {
        public NotificationEvent(NotificationType type, Member poster, bool seen, DateTime date, int id, IEnumerable<Message> messages, Album album) : base(type, poster, seen, date, id, messages)
        {
            Album = album;
        }

        [JsonProperty("album")]
        public Album Album { get; private set; }

    }
}
