using System.Threading.Tasks;
using Families.Core.Parameters;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// Picks pictures to upload and gives them back as SelectedPicturesData when it closes.
    /// </summary>
    public class PicturePickerViewModel : ViewModelBase, IMvxViewModelResult<SelectedPicturesData>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }
}
