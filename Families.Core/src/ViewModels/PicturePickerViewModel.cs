/*
 * Lists pictures from the device library, in pages loaded on demand, through an incremental
 * collection that also tracks which items are selected. The Select command closes this screen and
 * passes the collection's SelectedItems, wrapped in SelectedPicturesData, as the close result.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// Picks pictures of the device's library to upload and gives them back as SelectedPicturesData
    /// when Select closes it.
    /// </summary>
    public class PicturePickerViewModel : ViewModelBase, IMvxViewModelResult<SelectedPicturesData>
    {
        private readonly ICoreSelectedIncrementalLoading<LocalPictureInfo> _pictures;
        private readonly MvxAsyncCommand _selectPicturesCommand;

        public PicturePickerViewModel(IPictureService pictureService = null)
        {
            var service = pictureService ?? Mvx.Resolve<IPictureService>();
            // Nothing is selected at first.
            _pictures = Mvx.Resolve<IIncrementalCollectionFactory>().GetCollection<LocalPictureInfo>(service.GetPicturesFromLibraryAsync, picture => false, 30);
            _selectPicturesCommand = new MvxAsyncCommand(() => NavigationService.Close(this, new SelectedPicturesData(_pictures.SelectedItems)));
        }

        /// <summary>
        /// Required by IMvxViewModelResult: the navigation service sets this and completes it with
        /// the close result to hand the selection back.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public ICoreSelectedIncrementalLoading<LocalPictureInfo> Pictures => _pictures;

        public ICommand SelectPicturesCommand => _selectPicturesCommand;
    }
}
