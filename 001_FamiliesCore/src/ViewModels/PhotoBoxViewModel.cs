using Families.Core.ViewModels.Photos;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// The Home tab holding two tabs of its own: the album list and the photos.
    /// </summary>
    public class PhotoBoxViewModel : ViewModelBase
    {
        public PhotoBoxViewModel()
        {
            Albums = Mvx.IocConstruct<AlbumListViewModel>();
            Photos = Mvx.IocConstruct<PhotosViewModel>();
        }

        public AlbumListViewModel Albums { get; }

        public PhotosViewModel Photos { get; }
    }
}
