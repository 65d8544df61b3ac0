// Stand-in for the push-notification plug-in's Android service (PushNotification.Plugin.PushNotificationService),
// which keeps the connection to the push service. There is no push service here: the class is no Android
// service, so an intent starting or stopping it starts and stops nothing.
namespace PushNotification.Plugin
{
    public class PushNotificationService
    {
    }
}
