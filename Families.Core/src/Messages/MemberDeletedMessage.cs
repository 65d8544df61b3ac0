/*
 * Messenger payload that names the deleted Member; the reference is read-only after construction.
 */
using Families.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class MemberDeletedMessage : MvxMessage
    {
        public Member DeletedMember { get; }

        public MemberDeletedMessage(object sender, Member deletedMember) : base(sender)
        {
            DeletedMember = deletedMember;
        }
    }
}
