/*
 * Background service that runs one picture upload per intent and reports it through notifications.
 * OnHandleIntent reads the container JSON, the container type name and the picture paths from the
 * extras, goes foreground, runs the cached job for that container and waits for it. Afterwards the
 * foreground notification is removed and a success or error notification is posted under the same
 * container id. Clients bound through UploadBinder reach this instance and can fetch the same jobs
 * to follow progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Families.Core.Models;
using Families.Core.Services;
using Families.Droid.Platform.Builders;
using Families.Plugins.PictureChooser.Models;
using Newtonsoft.Json;
using Exception = System.Exception;
using Object = Java.Lang.Object;
using Thread = Java.Lang.Thread;

namespace Families.Droid.Platform.Services
{
    /// <summary>
    /// Jobs are cached per container type and id for the lifetime of this service instance.
    /// </summary>
    [Service(Name = "com.families.UploadService")]
    internal class UploadJobIntentService : IntentService, IDroidUploadIntentService
    {
        private readonly List<BackgroundUploadJob> _backgroundUploadJob;

        public UploadJobIntentService()
        {
            _backgroundUploadJob = new List<BackgroundUploadJob>();
        }

        /// <summary>
        /// Returns the existing job for the container, or creates and caches one, so intents and
        /// bound clients share one job per container.
        /// </summary>
        public BackgroundUploadJob GetUploadJobByAlbum(ContainerType containerType, int albumId)
        {
            // The lookup matches on container type and id, so an album and an event with the same
            // id get separate jobs.
            var uploadJob = _backgroundUploadJob.FirstOrDefault(b => b.PictureContainerId == albumId && b.ContainerType == containerType);
            if (uploadJob != null)
            {
                return uploadJob;
            }

            var newUploadJob = new BackgroundUploadJob(containerType, albumId);
            _backgroundUploadJob.Add(newUploadJob);
            return newUploadJob;
        }

        IBackgroundUploadJob IDroidUploadIntentService.GetUploadJobByAlbum(ContainerType containerType, int albumId)
        {
            return GetUploadJobByAlbum(containerType, albumId);
        }

        public override IBinder OnBind(Intent intent)
        {
            return new UploadBinder(this);
        }

        /// <summary>
        /// IntentService calls this on its worker thread, one intent at a time, so blocking on the
        /// upload here is expected.
        /// </summary>
        protected override void OnHandleIntent(Intent p0)
        {
            try
            {
                var uploadBuilder = new UploadNotificationBuilder();

                var data = JsonConvert.DeserializeObject<DroidPictureContainer>(p0.GetStringExtra("UploadData"));
                var type = (ContainerType) Enum.Parse(typeof(ContainerType), p0.GetStringExtra("UploadType"));
                var picturePaths = p0.GetStringArrayExtra("PicturesPaths");

                // The first notification shows 0 of the total pictures with progress 1.
                var initialPendingNotification = uploadBuilder.GetProgressNotification(1, 0, picturePaths.Count(), type, data);

                // The container id doubles as the notification id, so the job's updates and the
                // final notification replace this one.
                StartForeground(data.Id, initialPendingNotification);
                var uploadJob = GetUploadJobByAlbum(type, data.Id);

                var localPictures = new List<LocalPictureInfo>();
                foreach (var picturePath in picturePaths)
                {
                    localPictures.Add(new LocalPictureInfo(string.Empty, picturePath));
                }

                var result = uploadJob.Upload(localPictures, data);
                // Wait blocks until every picture has been tried; per-picture failures come back
                // in the result rather than as exceptions.
                result.Wait();

                StopForeground(true);

                var notificationManager = NotificationManagerCompat.From(this);
                if (result.Result.Count() == 0)
                {
                    notificationManager.Notify(data.Id, uploadBuilder.GetSuccessNotification(type, picturePaths.Count(), data));
                }
                else
                {
                    notificationManager.Notify(data.Id, uploadBuilder.GetErrorNotification(type, data, result.Result));
                }
            }
            catch (Exception e)
            {
                // Any failure here, such as a missing or unparsable extra, logs its message and
                // interrupts the current thread.
                Log.Error("UploadService", e.Message);

                Thread.CurrentThread().Interrupt();
            }
        }
    }
}
