/*
 * Shows a paged slideshow of pictures whose source service is chosen at runtime from
 * SlideShowData.SlideShowType. Initialize picks the service, loads the first pictures through the
 * incremental collection, and selects the picture whose id matches the parameter. The collection
 * fetches further pages by calling GetPicturesAsync, which reads Parameter and the chosen service.
 * Parameter is saved to and restored from the state bundle, and an open comments dialog is
 * dismissed whenever state is saved. Commands open the comments dialog for the current picture and
 * save the selected picture to the device library.
 */
using System.Collections.Generic;
using Families.Core.Extensions;
using Families.Core.Helpers;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Core.Services.Dialog;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Families.Core.ViewModels
{
    public class SlideShowViewModel : FamiliesViewModelBase<SlideShowData>
    {


        #region Fields

        /// <summary>
        /// Holds the comments dialog last opened by DisplayCommand so SaveStateToBundle can dismiss
        /// it.
        /// </summary>
        private IDismissDialog _commentsDialog;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set in Initialize by InjectPictureService; it stays null until then.
        /// </summary>
        private ISlideShowService _slideShowService;
        private readonly IPictureService _pictureService;
        private Picture _selectedPicture;
        private readonly MvxCommand _displayCommentsCommand;
        private readonly MvxCommand _savePictureToLibraryCommand;
        private readonly IListSupportIncrementalLoading<Picture> _items;

        #endregion

        #region CTOR

        public SlideShowViewModel(IDialogService dialogService, IPictureService pictureService)
        {
            _dialogService = dialogService;
            // A null pictureService argument falls back to the container's registration.
            _pictureService = pictureService ?? Mvx.Resolve<IPictureService>();
            var incrementalCollectionFactory = Mvx.Resolve<IIncrementalCollectionFactory>();
            // The collection calls GetPicturesAsync to fetch each page; 10 is passed as the page
            // size argument.
            _items = incrementalCollectionFactory.GetCollection<Picture>(GetPicturesAsync, 10);
            _savePictureToLibraryCommand = new MvxCommand(SavePictureToLibrary);
            _displayCommentsCommand = new MvxCommand(DisplayCommand);
        }

        #endregion

        #region Properties

        public Picture SelectedPicture
        {
            get => _selectedPicture;
            set
            {
                SetProperty(ref _selectedPicture, value);
                // SelectedIndex is computed from the selected picture, so bindings to it are
                // notified whenever the picture changes.
                RaisePropertyChanged(() => SelectedIndex);
            }
        }

        public ICommand DisplayCommentsCommand => _displayCommentsCommand;

        public ICommand SavePictureToLibraryCommand => _savePictureToLibraryCommand;

        public int SelectedIndex
        {
            // With no picture selected the index reads as 0.
            get => _selectedPicture != null ? _items.IndexOf(_selectedPicture) : 0;

            // The setter writes the backing field directly, so it raises no SelectedPicture or
            // SelectedIndex change notification.
            set => _selectedPicture = _items[value];
        }

        public ICoreSupportIncrementalLoading<Picture> Items => _items;

        #endregion

        #region Methods

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Only Parameter is written, which is enough for ReloadFromBundle to rebuild the view
            // and reload its pictures.
            bundle.Write(Parameter);

            // The comments dialog is closed here because it is not part of the saved state.
            _commentsDialog?.Dismiss();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            Parameter = state.Read<SlideShowData>();
        }

        public override async Task Initialize()
        {
            try
            {
                InjectPictureService(Parameter.SlideShowType);
                // The argument is Parameter.PageToFetch times 20; for example PageToFetch 3 gives
                // 60.
                await Items.InitialLoadingAsync(Parameter.PageToFetch * 20);
                // If the wanted id is not among the loaded pictures, SelectedPicture becomes null
                // and SelectedIndex reads 0.
                SelectedPicture = Items.FirstOrDefault(picture => picture.Id == Parameter.PictureId);
            }
            catch (Exception e)
            {
                await HandleException(e);
                // On any load failure the error is shown and the slideshow closes.
                await NavigationService.Close(this);
            }
        }

        private void InjectPictureService(SlideShowType slideShowType)
        {
            // A SlideShowType not listed here leaves _slideShowService unchanged.
            switch (slideShowType)
            {
                case SlideShowType.Publication:
                    _slideShowService = Mvx.Resolve<IFeedService>();
                    break;
                case SlideShowType.Album:
                    _slideShowService = Mvx.Resolve<IAlbumService>();
                    break;
                case SlideShowType.Event:
                    _slideShowService = Mvx.Resolve<IEventService>();
                    break;
                case SlideShowType.Document:
                    _slideShowService = Mvx.Resolve<IDocumentService>();
                    break;
            }
        }

        private async Task<PaginationResult<Picture>> GetPicturesAsync(int pageIndex, int pageSize) => await _slideShowService.GetPicturesAsync(Parameter.ItemIdentifier, pageIndex, pageSize);

        /// <summary>
        /// async void: exceptions thrown here are not caught by the command. With no
        /// SelectedPicture the picture shown at SelectedIndex 0 is used; with no pictures nothing is shown.
        /// </summary>
        private async void DisplayCommand()
        {
            var picture = SelectedPicture ?? _items.FirstOrDefault();
            if (picture == null)
            {
                return;
            }
            // The comments view receives the picture id under PictureIdentifier and the album id
            // under the AlbumIdentifier property name.
            var parameters = new Dictionary<string, string> {
                { "PictureIdentifier", picture.Id.ToString() },
                { nameof(Parameter.AlbumIdentifier), Parameter.AlbumIdentifier.ToString() }
            };
            _commentsDialog = await _dialogService.ShowBottomDialog<CommentListViewModel>(parameters);
        }

        public async void SavePictureToLibrary()
        {
            try
            {
                // Unlike DisplayCommand, this passes SelectedPicture as it is, with no fallback to
                // the first item.
                await _pictureService.SavePictureToLibrary(SelectedPicture);
                await ShowSuccess(TextSource.GetText("Save_Success"));
            }
            catch (global::System.Exception exception)
            {
                await HandleException(exception);
            }
        }

        #endregion
    }
}
