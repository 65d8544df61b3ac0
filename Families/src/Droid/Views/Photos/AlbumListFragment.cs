using Families.Core.ViewModels;
using MvvmCross.Droid.Support.V4;

namespace Families.Droid.Views.Photos
{
    /// <summary>
    /// The photo box's Albums tab.
    /// </summary>
    internal class AlbumListFragment : MvxFragment<AlbumListViewModel>
    {
    }
}
