/*
 * Base for notification builders, where subclasses supply the small icon and BuildNotification
 * assembles a notification whose tap opens the given activity type. The launch intent carries the
 * optional action and the string and string-array extras, and is wrapped in a one-shot
 * PendingIntent with a fresh request code. An action button, a group and a determinate progress
 * bar are added only when given.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;

namespace Families.Droid.Platform.Builders
{
    public abstract class NotificationsBuilder
    {
        /// <summary>
        /// Static, so one counter is shared by every instance and subclass in the process; the
        /// first notification gets request code 1.
        /// </summary>
        private static int _nextRequestCode;
        protected Notification BuildNotification(
            Type launchViewType,
            string title,
            string content,
            string channelId,
            bool onGoing = false,
            string ationFilter = null,
            string groupIdentifier = null,
            int? progress = null,
            Dictionary<string, string> data = null,
            Dictionary<string, string[]> dataArray = null,
            NotificationCompat.Action action = null)
        {
            var backIntent = new Intent(FamiliesApplication.AppContext, launchViewType);
            // NewTask is needed to start an activity from the application context, and ClearTask
            // replaces the running task so a tap opens a fresh stack.
            backIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            if (!string.IsNullOrEmpty(ationFilter))
            {
                backIntent.SetAction(ationFilter);
            }

            if (data != null)
            {
                foreach (var dataKey in data)
                {
                    backIntent.PutExtra(dataKey.Key, dataKey.Value);
                }
            }

            if (dataArray != null)
            {
                foreach (var dataKey in dataArray)
                {
                    backIntent.PutExtra(dataKey.Key, dataKey.Value);
                }
            }

            // Each notification built here gets its own request code, so each keeps its own
            // PendingIntent identity and extras.
            var requestCode = System.Threading.Interlocked.Increment(ref _nextRequestCode);
            // OneShot lets this PendingIntent be sent only once.
            var pendingIntent = PendingIntent.GetActivity(Application.Context, requestCode, backIntent, PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(Application.Context, channelId);

            // Auto-cancel removes the notification once the user taps it.
            notificationBuilder
                .SetContentTitle(title)
                .SetOngoing(onGoing)
                .SetContentText(content)
                .SetSmallIcon(SmallIcon)
                .SetContentIntent(pendingIntent)
                .SetAutoCancel(true);

            if (action != null)
            {
                notificationBuilder
                    .AddAction(action);
            }

            if (!string.IsNullOrEmpty(groupIdentifier))
            {
                notificationBuilder.SetGroup("com.families.PICTURES_UPLOAD");
            }

            if (progress.HasValue)
            {
                // The maximum is fixed at 100, so progress is a percentage, and false makes the
                // bar determinate.
                notificationBuilder.SetProgress(100, progress.Value, false);
            }

            return notificationBuilder.Build();
        }

        protected abstract int SmallIcon { get; }
    }
}
