/*
 * Messenger payload for a Picture added to the entity with EntityId; the message does not record
 * what kind of entity that id refers to.
 */
using Families.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class PictureAddedMessage : MvxMessage
    {
        public int EntityId { get; }
        public Picture AddedPicture { get; }


        public PictureAddedMessage(object sender, Picture addedPicture, int entityId) : base(sender)
        {
            EntityId = entityId;
            AddedPicture = addedPicture;
        }

    }
}
