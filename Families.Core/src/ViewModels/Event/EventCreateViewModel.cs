using System;
using System.Windows.Input;
using Families.Core.Models;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels.Event
{
    /// <summary>
    /// Dialog filling an EventCreate: name, date and whether a QR code is enabled. Create closes it
    /// confirmed.
    /// </summary>
    public class EventCreateViewModel : AbstractDefaultDialogViewModelBase<EventCreate>
    {
        private readonly MvxCommand _createCommand;

        public EventCreateViewModel()
        {
            _createCommand = new MvxCommand(() => CloseDialog(true));
        }

        public string Name { get => Item.Name; set => Item.Name = value; }

        public DateTime Date { get => Item.Date; set => Item.Date = value; }

        public bool EnableQrCode { get => Item.EnableQrCode; set => Item.EnableQrCode = value; }

        public ICommand CreateCommand => _createCommand;
    }
}
