/*
 * Notification about a comment that adds the commented Picture, read from "targetFile", and the id
 * of its album.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class NotificationComment : Notification
    {
        public NotificationComment(NotificationType type, Member poster, bool seen, DateTime date, int id, IEnumerable<Message> messages, Picture picture, int albumId) : base(type, poster, seen, date, id, messages)
        {
            AlbumId = albumId;
            Picture = picture;
        }

        [JsonProperty("targetFile")]
        public Picture Picture { get; private set; }

        /// <summary>
        /// Not nullable, so JSON without "albumId" leaves it at 0.
        /// </summary>
        [JsonProperty("albumId")]
        public int AlbumId { get; private set; }
    }
}
