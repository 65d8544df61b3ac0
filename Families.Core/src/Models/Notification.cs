/*
 * Base notification model built by Json.NET, with its date read through MicrosecondEpochConverter.
 * Message shows the text of the first message, and equality and hashing depend on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Families.Core.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Notification
    {
        [JsonConstructor]
        public Notification(NotificationType type, Member poster, bool seen, DateTime date, int id ,IEnumerable<Message> messages )
        {
            Type = type;
            Poster = poster;
            Seen = seen;
            Date = date;
            Id = id;
            Messages = messages;
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonConverter(typeof(MicrosecondEpochConverter))]
        [JsonProperty("date")]
        public DateTime Date { get; private set; }

        [JsonProperty("seen")]
        public bool Seen { get; private set; }

        [JsonProperty("origin")]
        public Member Poster { get; private set; }

        [JsonProperty("type")]
        public NotificationType Type { get; private set; }

        [JsonProperty("messages")]
        public IEnumerable<Message> Messages { get; private set; }

        public string Message
        {
            get
            {
                // Only the first message is used. An empty sequence gives the fixed text "[No
                // Message]", and a null Messages makes FirstOrDefault throw.
                Message message = Messages.FirstOrDefault();
                if (message == null)
                {
                    return "[No Message]";
                }
                else
                {
                    return message.Value;
                }
            }

        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The 'as' cast lets any subclass match. For example, a NotificationComment and a
            // NotificationInvitation that both have Id 5 compare equal.
            var other = obj as Notification;
            return other != null && Equals(other);
        }

        protected bool Equals(Notification other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since both depend only on Id.
            return Id;
        }
    }
}
