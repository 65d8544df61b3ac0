/*
 * Messenger payload that names the deleted Family; the reference is read-only after construction.
 */
using Families.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    public class FamilyDeletedMessage : MvxMessage
    {
        public Family DeletedFamily { get; }

        public FamilyDeletedMessage(object sender, Family deletedFamily) : base(sender)
        {
            DeletedFamily = deletedFamily;
        }
    }
}
