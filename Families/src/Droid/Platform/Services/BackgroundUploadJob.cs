/*
 * Uploads a batch of local pictures to one album or event and reports progress through bindable
 * properties, an event and a system notification. Upload picks the album or event service, sets
 * Progress to 1, then for each picture loads its local data, advances progress, uploads it and
 * raises PictureAdded. Pictures that fail are collected and returned, and Progress goes back to 0
 * at the end. IsWorking derives from Progress, whose setter raises its change as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Support.V4.App;
using Families.Core.Events;
using Families.Core.Extensions;
using Families.Core.Models;
using Families.Core.Services;
using Families.Droid.Platform.Builders;
using Families.Plugins.PictureChooser.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using Newtonsoft.Json;

namespace Families.Droid.Platform.Services
{
    internal class BackgroundUploadJob : MvxNotifyPropertyChanged, IBackgroundUploadJob
    {
        private readonly ContainerType _containerType;
        private readonly IPictureService _pictureService;
        private readonly MvxLanguageBinder _mvxLanguageBinder;
        /// <summary>
        /// Static, so every job shares one builder for its progress notifications.
        /// </summary>
        private static readonly UploadNotificationBuilder notificationBuilder = new UploadNotificationBuilder();
        private string _text;
        private int _progress;

        public BackgroundUploadJob(ContainerType containerType, int pictureContainerId)
        {
            _pictureService = Mvx.Resolve<IPictureService>();
            _mvxLanguageBinder = new MvxLanguageBinder(string.Empty, nameof(BackgroundUploadJob));
            PictureContainerId = pictureContainerId;
            _containerType = containerType;
        }

        public int PictureContainerId { get; }

        public ContainerType ContainerType => _containerType;
        /// <summary>
        /// 0 means idle and 100 means every share has been added; any value between counts as
        /// working.
        /// </summary>
        public bool IsWorking => _progress != 100 && _progress != 0;

        public string Text
        {
            get => _text;
            private set => this.SetProperty(ref _text, value);
        }

        public int Progress
        {
            get => _progress;
            private set
            {
                this.SetProperty(ref _progress, value);
                // IsWorking has no setter of its own, so its change is raised here whenever
                // Progress is set.
                RaisePropertyChanged(() => IsWorking);
            }
        }

        public EventHandler<PictureUploadedEventArgs> PictureAdded { get; set; }

        internal async Task<IEnumerable<LocalPictureInfo>> Upload(IEnumerable<LocalPictureInfo> picturesToUpload, IPictureContainer pictureContainer)
        {
            IUploadable uploadable = null;
            // Any other ContainerType leaves uploadable null, so each upload throws inside the try
            // below and every picture is returned as failed.
            switch (_containerType)
            {
                case ContainerType.Album:
                    uploadable = Mvx.Resolve<IAlbumService>();
                    break;
                case ContainerType.Event:
                    uploadable = Mvx.Resolve<IEventService>();
                    break;
            }

            // Starting at 1 makes IsWorking true before the first picture is read.
            Progress = 1;
            
            var localPicturesToUpload = picturesToUpload.ToList();

            // Integer share of 100 per picture. For example, 3 pictures give 33 each, so Progress
            // tops out at 1 + 99 = 100. With 7 pictures it reaches only 1 + 98 = 99. An empty list
            // would divide by zero, so an empty pick starts no job (ImportImages).
            var picturesToUploadPercent = 100 / localPicturesToUpload.Count();
            var failedPictures = new List<LocalPictureInfo>();

            for (int i = 0; i < localPicturesToUpload.Count(); i++)
            {
                try
                {
                    using (var pictureToUpload = await _pictureService.GetPictureInfoFromLocalAsync(localPicturesToUpload[i]))
                    {
                        // Progress advances before the picture is sent, so with 3 pictures it
                        // reads 34, 67 and then 100 as the first, second and third start
                        // uploading.
                        UpdateProgress(picturesToUploadPercent, i + 1, localPicturesToUpload.Count(), pictureContainer);
                        var picture = await uploadable.UploadPictureAsync(PictureContainerId, pictureToUpload);
                        PictureAdded?.Invoke(this, new PictureUploadedEventArgs(picture));
                    }
                }
                catch (Exception ex)
                {
                    // One failing picture, one that can no longer be read included, does not
                    // stop the batch. It is collected and returned so a retry can resend only the
                    // failures.
                    failedPictures.Add(localPicturesToUpload[i]);
                }
            }
            
            // Resetting to 0 marks the job idle; the service caches jobs, so the same instance can
            // run a later batch.
            Progress = 0;
            
            return failedPictures;
        }

        private void UpdateProgress(int pictureUploadInterval, int current, int total, IPictureContainer pictureContainer)
        {
            Progress = Progress + pictureUploadInterval;
            // The localized Progress text is a format string filled with the current picture
            // number and the total.
            Text = string.Format(_mvxLanguageBinder.GetText("Progress"), current, total);

            // The notification id is PictureContainerId, the same id the service uses for its
            // foreground and final notifications, so each update replaces the previous one.
            NotificationManagerCompat
                .From(Application.Context)
                .Notify(PictureContainerId, notificationBuilder.GetProgressNotification(Progress, current, total, _containerType, pictureContainer));
        }
    }
}
