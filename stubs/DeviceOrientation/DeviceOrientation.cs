// Stand-in for the DeviceOrientation plug-in: the Android side sends a message through the
// Xamarin.Forms MessagingCenter when the configuration's orientation changes.
using Xamarin.Forms;
using DeviceOrientation.Forms.Plugin.Abstractions;

namespace DeviceOrientation.Forms.Plugin.Abstractions
{
    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait,
    }

    public class DeviceOrientationChangeMessage
    {
        public const string MessageId = "DeviceOrientationChangeMessage";

        public DeviceOrientations Orientation { get; set; }
    }
}

namespace DeviceOrientation.Forms.Plugin.Droid
{
    public static class DeviceOrientationImplementation
    {
        public static void Init() { }

        public static void NotifyOrientationChange(global::Android.Content.Res.Configuration newConfig)
        {
            var orientation = newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape ? DeviceOrientations.Landscape
                : newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait ? DeviceOrientations.Portrait : DeviceOrientations.Undefined;
            MessagingCenter.Send(new DeviceOrientationChangeMessage { Orientation = orientation }, DeviceOrientationChangeMessage.MessageId);
        }
    }
}
