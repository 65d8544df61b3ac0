using Families.Core.Parameters;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// One picture of an album, opened from comments, notifications and pushes with its PictureData.
    /// </summary>
    public class PictureViewModel : FamiliesViewModelBase<PictureData>
    {
    }
}
