/*
 * Adds Android service control to push registration. Registering runs the shared registration
 * first and then restarts the push plugin's service; unregistering does the reverse and stops it.
 * On KitKat and later both paths first cancel any alarm that would launch the service, using a
 * pending intent built the same way.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Families.Core.Services.PushNotification;

namespace Families.Droid.Services
{
    public class DroidPushNotificationService : PushNotificationService
    {
        public override void Register()
        {
            base.Register();
            StartPushService();
        }

        public override void UnRegister()
        {
            base.UnRegister();
            StopPushService();
        }

        /// <summary>
        /// Static so the service can also be started outside a registration call.
        /// </summary>
        public static void StartPushService()
        {
            var intent = new Intent(FamiliesApplication.AppContext, typeof(global::PushNotification.Plugin.PushNotificationService));
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                // Request code 0 and no flags rebuild the same pending intent an earlier alarm
                // would hold, so Cancel removes that alarm before the service is started directly.
                var pendingIntent = PendingIntent.GetService(FamiliesApplication.AppContext, 0, intent, 0);
                ((AlarmManager)(FamiliesApplication.AppContext.GetSystemService(Context.AlarmService))).Cancel(
                    pendingIntent);
            }
            FamiliesApplication.AppContext.StartService(intent);
        }

        public static void StopPushService()
        {
            var intent = new Intent(FamiliesApplication.AppContext, typeof(global::PushNotification.Plugin.PushNotificationService));
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                var pendingIntent = PendingIntent.GetService(FamiliesApplication.AppContext, 0, intent, 0);
                ((AlarmManager)(FamiliesApplication.AppContext.GetSystemService(Context.AlarmService))).Cancel(
                    pendingIntent);
            }

            // Stopping after the alarm is cancelled keeps the service from being relaunched by it.
            FamiliesApplication.AppContext.StopService(intent);
        }
    }
}
