using Families.Core.ViewModels.Photos;
using MvvmCross.Droid.Support.V4;

namespace Families.Droid.Views.Photos
{
    /// <summary>
    /// The photo box's Photos tab.
    /// </summary>
    internal class PhotosFragment : MvxFragment<PhotosViewModel>
    {
    }
}
