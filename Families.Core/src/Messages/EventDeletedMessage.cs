/*
 * Internal messenger payload carrying the deleted Event, which only the constructor assigns.
 */
using Families.Core.Models;using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
	internal class EventDeletedMessage : MvxMessage
	{
		public EventDeletedMessage(object sender, Event deletedEvent) : base(sender)
		{
			DeletedEvent = deletedEvent;
		}

		public Event DeletedEvent { get; private set; }

	}
}
