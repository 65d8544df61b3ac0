/*
 * Messenger payload pairing an event's id with the Uri of its new cover image, both read-only
 * after construction.
 */
using MvvmCross.Plugins.Messenger;
using System;

namespace Families.Core.Messages
{
    public class EventCoverUpdateMessage : MvxMessage
    {
        public Uri CoverUri { get; }
        public int EventId { get; }

        public EventCoverUpdateMessage(object sender, Uri coverUri, int eventId) : base(sender)
        {
            CoverUri = coverUri;
            EventId = eventId;
        }
    }
}
