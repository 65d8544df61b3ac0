/*
 * Binds a dialog's name and date fields straight through to the AlbumCreate item held by the base
 * class, so every edit lands on that object.
 */
using System;
using System.Windows.Input;
using Families.Core.Models;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// Dialog filling an AlbumCreate: name and date. Create closes it confirmed.
    /// </summary>
    public class AlbumCreateViewModel : AbstractDefaultDialogViewModelBase<AlbumCreate>
    {
        private readonly MvxCommand _createCommand;

        public AlbumCreateViewModel()
        {
            // Create only closes the dialog with true; no separate commit step is needed because
            // the properties have already written into Item.
            _createCommand = new MvxCommand(() => CloseDialog(true));
        }

        public string Name { get => Item.Name; set => Item.Name = value; }

        public DateTime Date { get => Item.Date; set => Item.Date = value; }

        public ICommand CreateCommand => _createCommand;
    }
}
