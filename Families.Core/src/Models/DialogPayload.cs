/*
 * Base for every dialog payload; Result is a plain settable flag and raises no change
 * notification.
 */
using MvvmCross.Core.ViewModels;

namespace Families.Core.Models
{
    public abstract class DialogPayload : MvxNotifyPropertyChanged
    {
        protected DialogPayload()
        {
        }

        public bool Result { get; set; }
    }
}
