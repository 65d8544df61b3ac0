/*
 * Internal messenger signal that carries no data beyond its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
	internal class DisconnectMessage : MvxMessage
	{
		public DisconnectMessage(object sender) : base(sender)
		{
		}
	}
}
