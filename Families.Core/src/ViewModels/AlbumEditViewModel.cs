using System;
using System.Windows.Input;
using Families.Core.Models;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// Dialog changing an album's name and date (AlbumEditFragment binds both). Save closes it confirmed.
    /// </summary>
    public class AlbumEditViewModel : AbstractDefaultDialogViewModelBase<AlbumEdit>
    {
        private readonly MvxCommand _saveCommand;

        public AlbumEditViewModel()
        {
            _saveCommand = new MvxCommand(() => CloseDialog(true));
        }

        public string Name { get => Item.Name; set => Item.Name = value; }

        public DateTime Date { get => Item.Date; set => Item.Date = value; }

        public ICommand SaveCommand => _saveCommand;
    }
}
