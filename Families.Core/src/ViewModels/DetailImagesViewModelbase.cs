/*
 * Base for detail screens of a picture container where the user adds pictures, either by importing
 * them from a picker page or by taking a photo. The pictures go to a background upload service
 * rather than being uploaded here. When the view appears, the screen fetches the service's upload
 * job for this item and republishes each uploaded picture as a messenger message; it stops
 * listening when the view disappears. Subclasses supply the share type, the container type passed
 * to the service and an upload method, and can build tab view models bound to the same item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Families.Core.Events;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Plugins.PictureChooser.Contracts;
using Families.Plugins.PictureChooser.Models;

using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;

namespace Families.Core.ViewModels
{
    public abstract class DetailImagesViewModelBase<T> : DetailViewModelBase<T> where T : IPictureContainer
    {
        private readonly IMvxPictureChooser _pictureChooser;
        private readonly IPictureService _pictureService;
        private readonly IUploadBackgroundService _uploadBackgroundService;

        private readonly MvxCommand _importImagesCommand;
        private readonly MvxCommand _takePhotoCommand;
        private readonly MvxCommand _navigateToShareCommand;

        /// <summary>
        /// Starts as an EmptyBackgroundJob, so bindings to IsWorking and Progress read false and 0
        /// until ViewAppeared replaces it.
        /// </summary>
        private IBackgroundUploadJob _job;


        public abstract ShareType ShareType { get; }

        protected DetailImagesViewModelBase(
            IMvxPictureChooser pictureChooser = null,
            IPictureService pictureService = null,
            IUploadBackgroundService uploadBackgroundService = null
            )
        {
            _pictureChooser = pictureChooser ?? Mvx.Resolve<IMvxPictureChooser>();
            _pictureService = pictureService ?? Mvx.Resolve<IPictureService>();
            _uploadBackgroundService = uploadBackgroundService ?? Mvx.Resolve<IUploadBackgroundService>();

            // Both picture commands share CanImportImages, so one override enables or disables
            // importing and taking photos together.
            _importImagesCommand = new MvxCommand(ImportImages, CanImportImages);
            _takePhotoCommand = new MvxCommand(TakePhoto, CanImportImages);
            _navigateToShareCommand = new MvxCommand(NavigateToShare);

            _job = new EmptyBackgroundJob();
        }

        public ICommand ImportImagesCommand
        {
            get { return _importImagesCommand; }
        }

        public ICommand TakePhotoCommand
        {
            get { return _takePhotoCommand; }
        }

        public ICommand NavigateToShareCommand
        {
            get { return _navigateToShareCommand; }
        }

        public IBackgroundUploadJob Job
        {
            get { return _job; }
            private set { SetProperty(ref _job, value); }
        }

        /// <summary>
        /// The command does not await this method; it resumes when the picker page closes with its
        /// result.
        /// </summary>
        private async void ImportImages()
        {
            var selectionData = await NavigationService.Navigate<PicturePickerViewModel, SelectedPicturesData>();

            // Not awaited; the upload job runs in the background. A cancelled pick (null) or an
            // empty one starts none.
            if (selectionData?.SelectedPictures.Any() == true)
                _uploadBackgroundService.GenerateUploadJobAsync(GetUploadServiceType(), Item, selectionData.SelectedPictures);
        }

        /// <summary>
        /// The job is looked up by container type and this item's identifier. The handler is
        /// attached after the await, to whichever job the service returned. PictureAdded is a
        /// property of delegate type, so += reads it, adds the handler and writes it back.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            Job = await _uploadBackgroundService.GetUploadJobByAlbumIdAsync(GetUploadServiceType(), ItemIdentifier);
            Job.PictureAdded += OnPictureAdded;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            // The null check covers a lookup that yielded no job.
            if (Job != null)
            {
                Job.PictureAdded -= OnPictureAdded;
            }
        }

        /// <summary>
        /// Placeholder job: idle, zero progress, container 0. Its PictureAdded is a plain settable
        /// delegate that no code in it invokes, so handlers attached to it are never called.
        /// </summary>
        private class EmptyBackgroundJob : IBackgroundUploadJob
        {
            public bool IsWorking { get { return false; } }
            public int Progress { get { return 0; } }
            public int PictureContainerId { get { return 0; } }
            public EventHandler<PictureUploadedEventArgs> PictureAdded { get; set; }
        }

        protected virtual void OnPictureAdded(object sender, PictureUploadedEventArgs e)
        {
            // Publishes with this view model as sender, along with the uploaded picture and the
            // item identifier, so subscribers can tell which container received it.
            Messenger.Publish(new PictureAddedMessage(this, e.UploadedPicture, ItemIdentifier));
        }

        private void TakePhoto()
        {
            // Subscribing before TakePicture puts the handler in place before the chooser reports;
            // the handler removes itself, so each call handles one result.
            _pictureChooser.PicturesSelected += OnPicturesSelected;
            _pictureChooser.TakePicture();
        }

        private void OnPicturesSelected(object sender, SelectedPicturesEventArgs e)
        {
            Logger.Log(MvxLogLevel.Debug, () => "Unsubscribe to the PictureSelectedEvent");
            _pictureChooser.PicturesSelected -= OnPicturesSelected;

            // As in ImportImages, the upload job is started without awaiting it, here for the
            // chooser's local picture infos.
            _uploadBackgroundService.GenerateUploadJobAsync(GetUploadServiceType(), Item, e.SelectedLocalPicturesInfos);
        }

        protected virtual async void OnPictureUploadError(Exception e)
        {
            await HandleException(e);
        }

        protected abstract Task<Picture> UploadPictureAsync(PictureInfo pictureInfo);
        protected abstract ContainerType GetUploadServiceType();

        private void NavigateToShare()
        {
            var shareData = new ShareData()
            {
                ItemIdentifier = ItemIdentifier,
                ShareType = ShareType,
            };

            // The share page gets this item's identifier and the subclass's ShareType.
            NavigationService.Navigate<ShareToRelativesViewModel, ShareData>(shareData);
        }

        /// <summary>
        /// A tab of this screen (its pictures, its comments), told which item it shows through the
        /// bundle keys that the tabs' bases read.
        /// </summary>
        protected TTab CreateTab<TTab>() where TTab : class, IMvxViewModel
        {
            // IocConstruct builds the tab with its constructor dependencies from the container.
            // Init then passes the identifier and IsMine as strings, for example "42" and "True",
            // which bool.Parse and int.Parse read back on the tab side.
            var tab = Mvx.IocConstruct<TTab>();
            tab.Init(new MvxBundle(new Dictionary<string, string>
            {
                { Constants.NavigationParameters.DetailEntityIdentifier, ItemIdentifier.ToString() },
                { Constants.NavigationParameters.DetailIsMine, IsMine.ToString() }
            }));
            return tab;
        }

        /// <summary>
        /// By default both picture commands are allowed; subclasses override this to disable them.
        /// </summary>
        internal virtual bool CanImportImages()
        {
            return true;
        }
    }
}
