using Families.Core.Parameters;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// An album's screen, opened from lists, notifications, the feed and pushes with the album's
    /// DetailData.
    /// </summary>
    public class AlbumDetailViewModel : FamiliesViewModelBase<DetailData>
    {
    }
}
