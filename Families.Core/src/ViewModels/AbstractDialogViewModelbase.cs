/*
 * Base for dialog view models: holds the item the dialog works on and a settable close callback
 * taking a bool.
 */
using System;

using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class AbstractDialogViewModelbase<T> : ViewModelBase
    {
        public AbstractDialogViewModelbase() : base(null, null)
        {
        }

        public virtual T Item { get; set; }
        public Action<bool> CloseDialog { get; set; }
    }
}
