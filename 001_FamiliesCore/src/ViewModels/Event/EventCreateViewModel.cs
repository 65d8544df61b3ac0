using Families.Core.Models;

namespace Families.Core.ViewModels.Event
{
    /// <summary>
    /// Dialog filling an EventCreate: name, date and whether a QR code is enabled.
    /// </summary>
    public class EventCreateViewModel : AbstractDialogViewModelbase<EventCreate>
    {
    }
}
