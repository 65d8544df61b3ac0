namespace Families.Core.ViewModels
{
    /// <summary>
    /// The Home tab whose view (PhotoBoxFragment) holds two tabs: the album list and the photos.
    /// </summary>
    public class PhotoBoxViewModel : ViewModelBase
    {
    }
}
