/*
 * Internal messenger payload carrying the deleted Album. Its setter is private, so only the
 * constructor assigns it.
 */
using Families.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    internal class AlbumDeletedMessage : MvxMessage
    {
        public AlbumDeletedMessage(object sender, Album deletedAlbum) : base(sender)
        {
            DeletedAlbum = deletedAlbum;
        }

        public Album DeletedAlbum { get; private set; }
    }
}
