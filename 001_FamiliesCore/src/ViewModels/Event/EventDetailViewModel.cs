using Families.Core.Parameters;

namespace Families.Core.ViewModels.Event
{
    /// <summary>
    /// An event's screen, opened from lists, notifications, the feed, pushes and scanned codes with
    /// the event's DetailData.
    /// </summary>
    public class EventDetailViewModel : FamiliesViewModelBase<DetailData>
    {
    }
}
