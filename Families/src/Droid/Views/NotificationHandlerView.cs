using System;
using Android.App;
using Families.Core.Models;
using Families.Core.Parameters;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Families.Droid.Views
{
    /// <summary>
    /// Opened by a tap on an upload notification: the app starts as from the launcher, with the
    /// notification's album or event, which Home then opens.
    /// </summary>
    [Activity]
    public class NotificationHandlerView : MvxSplashScreenAppCompatActivity
    {
        protected override object GetAppStartHint(object hint = null)
        {
            // The extras UploadNotificationBuilder puts on every notification.
            var containerType = (ContainerType)Enum.Parse(typeof(ContainerType), Intent.GetStringExtra("CONTAINER_TYPE"));
            return new LocalNotificationData(containerType, Intent.GetStringExtra("ALBUM_DATA"));
        }
    }
}
