/*
 * Builds the Android notifications that follow a background picture upload for one album or event:
 * pending, progress, success and error. Each public getter first makes sure the Upload channel
 * exists and packs the container type and its serialized detail data as extras. It then passes
 * them to the base BuildNotification with the same channel, action filter and group, so tapping
 * any of these opens NotificationHandlerView for that container. The error variant also attaches a
 * Retry button whose PendingIntent restarts UploadJobIntentService with only the failed picture
 * paths.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Families.Core.Extensions;
using Families.Core.Models;
using Families.Droid.Platform.Services;
using Families.Droid.Views;
using Families.Plugins.PictureChooser.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using Newtonsoft.Json;
using Notification = Android.App.Notification;

namespace Families.Droid.Platform.Builders
{
    /// <summary>
    /// Notifications for background uploads. The pending and progress ones are ongoing, while
    /// success and error can be dismissed.
    /// </summary>
    public class UploadNotificationBuilder : NotificationsBuilder
    {
        /// <summary>
        /// Resolves the localized texts under the UploadNotificationBuilder name, such as
        /// Pending_Content, Progress_Content, Retry and the container type labels.
        /// </summary>
        private readonly MvxLanguageBinder _mvxLanguageBinder;

        public UploadNotificationBuilder()
        {
            _mvxLanguageBinder = new MvxLanguageBinder(string.Empty, nameof(UploadNotificationBuilder));
        }

        private string ChannelId => "Upload";

        public string ActionFilter => "com.Families.PICTURE_UPLOAD";

        public string GroupIdentifier => "com.Families.PICTURE_UPLOAD";

        /// <summary>
        /// Raw resource id. It must match the generated drawable id.
        /// </summary>
        protected override int SmallIcon => 2130837704;

        /// <summary>
        /// Ongoing notification shown before any picture is sent. No progress value is passed, so
        /// it has no progress bar.
        /// </summary>
        public Notification GetPendingNotification(ContainerType containerType, IPictureContainer pictureContainer)
        {
            EnsureNotificationChannelCreated();

            // Every notification carries the container type and its detail data, so the handler
            // view can open that container.
            var data = new Dictionary<string, string>
            {
                {"CONTAINER_TYPE", containerType.ToString()},
                {"ALBUM_DATA", JsonConvert.SerializeObject(pictureContainer.ToDetailData())}
            };

            return BuildNotification(typeof(NotificationHandlerView), GetTitle(containerType, pictureContainer.Name), _mvxLanguageBinder.GetText("Pending_Content"), ChannelId, true, ActionFilter, GroupIdentifier, data: data);
        }

        /// <summary>
        /// progress goes straight to the bar, which is out of 100, and current and total are
        /// formatted into Progress_Content as arguments 0 and 1. For example, 34, 1 and 3 give a
        /// third-full bar with the text for picture 1 of 3.
        /// </summary>
        public Notification GetProgressNotification(int progress, int current, int total, ContainerType containerType, IPictureContainer data)
        {
            EnsureNotificationChannelCreated();

            var notificationData = new Dictionary<string, string>
            {
                {"CONTAINER_TYPE", containerType.ToString()},
                {"ALBUM_DATA", JsonConvert.SerializeObject(data.ToDetailData())}
            };

            return BuildNotification(typeof(NotificationHandlerView), GetTitle(containerType, data.Name), string.Format(_mvxLanguageBinder.GetText("Progress_Content"), current, total), ChannelId, true, ActionFilter, GroupIdentifier, progress, notificationData);
        }

        /// <summary>
        /// onGoing is false, so the user can swipe it away, and auto-cancel removes it once it is
        /// tapped.
        /// </summary>
        public Notification GetSuccessNotification(ContainerType containerType, int total, IPictureContainer data)
        {
            EnsureNotificationChannelCreated();

            var notificationData = new Dictionary<string, string>
            {
                {"CONTAINER_TYPE", containerType.ToString()},
                {"ALBUM_DATA", JsonConvert.SerializeObject(data.ToDetailData())}
            };

            return BuildNotification(typeof(NotificationHandlerView), GetTitle(containerType, data.Name), _mvxLanguageBinder.GetText("Success_Content"), ChannelId, false, ActionFilter, GroupIdentifier, data: notificationData);
        }

        /// <summary>
        /// pictures are the ones the upload reported as failed. They are used only to build the
        /// Retry button, not the visible text.
        /// </summary>
        public Notification GetErrorNotification(ContainerType containerType, IPictureContainer data, IEnumerable<LocalPictureInfo> pictures)
        {
            EnsureNotificationChannelCreated();

            var notificationData = new Dictionary<string, string>
            {
                {"CONTAINER_TYPE", containerType.ToString()},
                {"ALBUM_DATA", JsonConvert.SerializeObject(data.ToDetailData())}
            };

            var retryAction = GetRetryAction(data, containerType, pictures);

            return BuildNotification(typeof(NotificationHandlerView), GetTitle(containerType, data.Name), _mvxLanguageBinder.GetText("Error_Content"), ChannelId, false, ActionFilter, GroupIdentifier, data: notificationData, action: retryAction);
        }

        private NotificationCompat.Action GetRetryAction(IPictureContainer pictureContainer, ContainerType containerType, IEnumerable<LocalPictureInfo> picturesToUpload)
        {
            // Copies the sequence once before the file paths are read from it.
            var uploadPictures = picturesToUpload.ToList();

            var uploadService = new Intent(FamiliesApplication.AppContext, typeof(UploadJobIntentService));
            // Re-sends the same extras that UploadJobIntentService.OnHandleIntent reads, listing
            // only the failed picture paths.
            var uploadData = JsonConvert.SerializeObject(pictureContainer);
            uploadService.PutExtra("UploadData", uploadData);
            uploadService.PutExtra("UploadType", containerType.ToString());
            uploadService.PutExtra("PicturesPaths", uploadPictures.Select(p => p.FilePath).ToArray());

            // The request code is derived from the container, so retry intents from different
            // containers get their own PendingIntent identity.
            var requestCode = (containerType.ToString() + uploadData).GetHashCode();
            // UpdateCurrent replaces the extras of an existing matching PendingIntent with the
            // newest failed list, and OneShot lets the intent fire only once.
            var pendingIntent = PendingIntent.GetService(Application.Context, requestCode, uploadService, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            return new NotificationCompat.Action(2130837706, _mvxLanguageBinder.GetText("Retry"), pendingIntent);
        }

        private void EnsureNotificationChannelCreated()
        {
            // Notification channels exist only from Android O. Creating an existing channel again
            // is a no-op.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O) return;

            // Low importance posts these notifications without sound. The id must equal ChannelId,
            // which every notification from this class uses.
            var channel = new NotificationChannel(ChannelId, "Notifications used to upload pictures in background", NotificationImportance.Low);
            var notificationManager = NotificationManager.FromContext(Application.Context);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Joins the localized type label to the container name with a bar. For example, an album
        /// named Summer gives the Album label, then " | ", then Summer.
        /// </summary>
        private string GetTitle(ContainerType containerType, string containerName)
        {
            var containerTypeLabel = string.Empty;
            switch (containerType)
            {
                case ContainerType.Album:
                    containerTypeLabel = _mvxLanguageBinder.GetText("ContainerType_Album");
                    break;
                case ContainerType.Event:
                    containerTypeLabel = _mvxLanguageBinder.GetText("ContainerType_Event");
                    break;
            }

            // An unknown container type gives a title beginning with " | ".
            return $"{containerTypeLabel} | {containerName}";
        }
    }
}
