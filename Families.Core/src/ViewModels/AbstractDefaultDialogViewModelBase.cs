/*
 * Gives a dialog view model a bindable command that closes the dialog by calling its CloseDialog
 * delegate with false.
 */
using System.Windows.Input;

using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class AbstractDefaultDialogViewModelBase<T> : AbstractDialogViewModelbase<T>
    {
        private readonly MvxCommand _closeDialogCommand;

        public AbstractDefaultDialogViewModelBase()
        {
            // The lambda reads CloseDialog only when the command runs, so the delegate may be
            // assigned after construction.
            _closeDialogCommand = new MvxCommand(() => CloseDialog(false));
        }

        public ICommand CloseDialogCommand
        {
            get { return _closeDialogCommand; }
        }
    }
}
