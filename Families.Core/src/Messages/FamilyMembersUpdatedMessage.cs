/*
 * Messenger payload describing one change to a family's membership as two sequences: members added
 * and members removed. Both sequences are stored as passed, so a lazy query runs each time a
 * subscriber enumerates it.
 */
using System.Collections.Generic;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class FamilyMembersUpdatedMessage : MvxMessage
    {
        public IEnumerable<MemberFamily> AddedMembers { get; }
        public IEnumerable<MemberFamily> RemovedMembers { get; }

        public FamilyMembersUpdatedMessage(object sender, IEnumerable<MemberFamily> addedMembers, IEnumerable<MemberFamily> removedMembers) : base(sender)
        {
            AddedMembers = addedMembers;
            RemovedMembers = removedMembers;
        }
    }
}
