using Families.Core.Models;
using Families.Core.ViewModels;

namespace Families.Droid.Views
{
    /// <summary>
    /// The dialog creating an album, as DroidDialogService finds it for AlbumCreateViewModel.
    /// </summary>
    internal class AlbumCreateFragment : MvxFamiliesDialogFragment<AlbumCreateViewModel, AlbumCreate>
    {
    }
}
