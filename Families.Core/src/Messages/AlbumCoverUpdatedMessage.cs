/*
 * Messenger payload saying that the album with AlbumId now has its cover image at CoverUri; both
 * values are read-only.
 */
using MvvmCross.Plugins.Messenger;
using System;

namespace Families.Core.Messages
{
    public class AlbumCoverUpdatedMessage : MvxMessage
    {
        public Uri CoverUri { get; }
        public int AlbumId { get; }

        public AlbumCoverUpdatedMessage(object sender, Uri coverUri, int albumId) : base(sender)
        {
            CoverUri = coverUri;
            AlbumId = albumId;
        }
    }
}
