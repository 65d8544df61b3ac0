using Families.Core.Models;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// Dialog filling an AlbumCreate: name and date.
    /// </summary>
    public class AlbumCreateViewModel : AbstractDialogViewModelbase<AlbumCreate>
    {
    }
}
