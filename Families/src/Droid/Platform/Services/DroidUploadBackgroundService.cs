/*
 * Starts and queries picture uploads that run in a separate Android service. A new job shows a
 * pending notification, packs the container as JSON, its type and the local file paths into an
 * intent, and starts the upload service in the foreground. Lookups bind to that same service and
 * ask it for the job of a given album.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Families.Core.ViewModels;
using Android.App;
using Android.Graphics;
using Android.Support.V4.Content;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.IoC;
using Newtonsoft.Json;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using Square.Picasso;
using Families.Core.Services;
using Families.Droid.Platform.Builders;
using Android.Support.V4.App;
using Families.Core.Exceptions;
using Notification = Android.App.Notification;

namespace Families.Droid.Platform.Services
{
    /// <summary>
    /// Intent extra keys for the upload data; the code that reads them must use the same strings.
    /// </summary>
    internal class UploadConstants
    {
        public const string UploadData = "UploadData";
        public const string UploadType = "UploadType";
        public const string PicturesPaths = "PicturesPaths";
    }

    internal class DroidUploadBackgroundService : OauthServiceBase, IUploadBackgroundService
    {
        private readonly UploadServiceConnection _connection;

        public DroidUploadBackgroundService()
        {
            this._connection = new UploadServiceConnection();
        }

        /// <summary>
        /// The notification id is the container's Id, so a second upload to the same container
        /// replaces its pending notification. Despite the name, this method returns nothing and
        /// runs synchronously.
        /// </summary>
        public void GenerateUploadJobAsync(ContainerType containerType, IPictureContainer pictureContainer,
            IEnumerable<LocalPictureInfo> picturesToUpload)
        {
            var pictures = picturesToUpload.ToList();
            UploadNotificationBuilder uploadNotificationBuilder = new UploadNotificationBuilder();

            Notification notification = uploadNotificationBuilder.GetPendingNotification(containerType, pictureContainer);

            NotificationManagerCompat notificationManager = NotificationManagerCompat.From(FamiliesApplication.AppContext);
            notificationManager.Notify(pictureContainer.Id, notification);
            var intent = new Intent(FamiliesApplication.AppContext, typeof(UploadJobIntentService));

            intent.PutExtra(UploadConstants.UploadData, JsonConvert.SerializeObject(pictureContainer));
            intent.PutExtra(UploadConstants.UploadType, containerType.ToString());
            // Only the file paths are sent; the upload service works from the paths, not the
            // LocalPictureInfo objects.
            intent.PutExtra(UploadConstants.PicturesPaths, pictures.Select(p => p.FilePath).ToArray());

            // The foreground start is used because the upload keeps running after the app's
            // screens go away.
            ContextCompat.StartForegroundService(Application.Context, intent);
        }

        /// <summary>
        /// Awaits the bound service, then asks it for the album's job of the given container type.
        /// </summary>
        public async Task<IBackgroundUploadJob> GetUploadJobByAlbumIdAsync(ContainerType containerType, int albumId)
        {
            IDroidUploadIntentService service = await GetBackgroundServiceAsync().ConfigureAwait(false);
            return service.GetUploadJobByAlbum(containerType, albumId);
        }

        private Task<IDroidUploadIntentService> GetBackgroundServiceAsync()
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            // AutoCreate starts the service if it is not running. Each call binds again with the
            // same shared connection, using whichever activity is on top at that moment.
            var bindSucceeded = activity.BindService(
                new Intent(
                    FamiliesApplication.AppContext,
                    typeof(UploadJobIntentService)),
                    _connection,
                    Bind.AutoCreate);

            if (!bindSucceeded)
            {
                // A refused bind throws right away, before any task is returned.
                throw new Exception("Cannot bind to android service");
            }

            // do not unbind here, this class is singleton and activities are not!
            return _connection.GetServiceAsync();
        }
    }
}
