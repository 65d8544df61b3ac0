using Families.Core.Models;
using Families.Core.ViewModels.Event;

namespace Families.Droid.Views
{
    /// <summary>
    /// The dialog creating an event, as DroidDialogService finds it for EventCreateViewModel.
    /// </summary>
    internal class EventCreateFragment : MvxFamiliesDialogFragment<EventCreateViewModel, EventCreate>
    {
    }
}
