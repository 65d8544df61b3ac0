/*
 * Notification for an invitation that adds the Accepted flag read from "accepted"; when the flag
 * is missing it stays false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class NotificationInvitation : Notification
    {
        public NotificationInvitation(NotificationType type, Member poster, bool seen, DateTime date, int id, IEnumerable<Message> messages, bool accepted) : base(type, poster, seen, date, id, messages)
        {
            Accepted = accepted;
        }

        [JsonProperty("accepted")]
        public bool Accepted { get; private set; }
    }
}
