/*
 * Messenger payload carrying an Event after it changed, fixed at construction together with the
 * sender.
 */
using Families.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class EventUpdatedMessage : MvxMessage
    {
        public Event UpdatedEvent { get; }

        public EventUpdatedMessage(object sender, Event updatedEvent) : base(sender)
        {
            UpdatedEvent = updatedEvent;
        }
    }
}
