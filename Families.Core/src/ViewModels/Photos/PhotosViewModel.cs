/*
 * Backs the document photo grid: it loads pictures from the document service, 75 per page, and
 * offers three commands. A tap opens a slideshow that starts at the page holding the chosen
 * picture; a long press shows an action sheet whose one option runs the delete command. Deleting
 * asks for confirmation, deletes on the server, and only then removes the picture from the loaded
 * items.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Families.Core.Exceptions;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Plugins.Scrolling.Models;
using Families.Core.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Splat;

namespace Families.Core.ViewModels.Photos
{
    public class PhotosViewModel : ListViewModelBase<Picture>
    {
        private readonly IDocumentService _documentService;

        private readonly MvxCommand<Picture> _navigateToSlideshowCommand;
        private readonly MvxCommand<Picture> _displayActionsCommand;
        private readonly MvxAsyncCommand<Picture> _deletePictureCommand;

        public PhotosViewModel(IDocumentService documentService = null)
        {
            _documentService = documentService ?? Mvx.Resolve<IDocumentService>();

            _navigateToSlideshowCommand = new MvxCommand<Picture>(NavigateToSlideshow);
            _displayActionsCommand = new MvxCommand<Picture>(DisplayActions);
            _deletePictureCommand = new MvxAsyncCommand<Picture>(DeletePictureAsync);
        }

        public ICommand NavigateToSlideshowCommand => _navigateToSlideshowCommand;

        public ICommand DisplayActionsCommand => _displayActionsCommand;

        public ICommand DeletePictureCommand => _deletePictureCommand;

        protected override int NumbesrOfItemsToFetch => 75;

        /// <summary>
        /// Reading this property throws; pictures open through NavigateToSlideshowCommand, not
        /// through a detail page.
        /// </summary>
        protected override System.Type DetailViewModelType => throw new System.Exception();

        protected override Task<PaginationResult<Picture>> GetItemsAsync(int pageIndex, int pageSize) => _documentService.GetPicturesAsync(pageIndex, pageSize);

        /// <summary>
        /// async void: the icon loads before the sheet is built, and exceptions here are not caught
        /// by this method.
        /// </summary>
        private async void DisplayActions(Picture picture)
        {
            // The cancel option gets an empty label and DisplayCancel is false, so the sheet shows
            // only the options added below.
            ActionSheetConfig actionSheetConfig = new ActionSheetConfig()
            {
                UseBottomSheet = true,
                DisplayCancel = false,
                Cancel = new ActionSheetOption("")
            };

            IBitmap deleteIcon = await BitmapLoader.Current.LoadFromResource("ic_delete_black_48dp", null, null);
            // The option runs DeletePictureCommand rather than calling DeletePictureAsync
            // directly, so the delete still asks for confirmation.
            actionSheetConfig.Add(TextSource.GetText("ItemMenu_DeletePicture"), () => DeletePictureCommand.Execute(picture), deleteIcon);

            if (actionSheetConfig.Options.Any())
            {
                DialogService.ActionSheet(actionSheetConfig);
            }
        }

        /// <summary>
        /// Document slideshows carry 0 for both ItemIdentifier and AlbumIdentifier. PageToFetch is
        /// the page of the loaded collection that holds the chosen picture, so the slideshow can
        /// load from that page.
        /// </summary>
        private void NavigateToSlideshow(Picture selectedPicture)
        {
            SlideShowData parameters = new SlideShowData
            {
                SlideShowType = SlideShowType.Document,
                ItemIdentifier = 0,
                AlbumIdentifier = 0,
                PictureId = selectedPicture.Id,
                PageToFetch = ((ICoreSupportIncrementalLoading)Items).GetPageNumber(selectedPicture)
            };

            NavigationService.Navigate<SlideShowViewModel, SlideShowData>(parameters);
        }

        private async Task DeletePictureAsync(Picture pictureToDelete)
        {
            try
            {
                bool confirm = await DialogService.ConfirmAsync(TextSource.GetText("DeletePicture_Confirm"));
                if(!confirm)
                    return;

                // The server delete comes before the local removal, so when it throws, the picture
                // stays in the list and the error goes to HandleException.
                await _documentService.DeletePictureAsync(pictureToDelete.Id);

                _items.Remove(pictureToDelete);

                await ShowSuccess(TextSource.GetText("DeletePicture_Success"));
            }
            catch (System.Exception ex)
            {
                await HandleException(ex);
            }
        }
    }
}
