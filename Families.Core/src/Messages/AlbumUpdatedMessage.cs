/*
 * Messenger payload carrying an Album after it changed, set once through the constructor together
 * with the sender.
 */
using Families.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class AlbumUpdatedMessage : MvxMessage
    {
        public Album UpdatedAlbum { get; }

        public AlbumUpdatedMessage(object sender, Album updatedAlbum) : base(sender)
        {
            UpdatedAlbum = updatedAlbum;
        }
    }
}
