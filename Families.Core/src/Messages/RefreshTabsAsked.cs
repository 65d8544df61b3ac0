/*
 * Messenger signal with no data beyond its sender; subscribers react to its arrival alone.
 */
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class RefreshTabsAsked : MvxMessage
    {
        public RefreshTabsAsked(object sender) : base(sender)
        {
        }
    }
}
