// Stand-in for the push-notification plug-in (namespaces PushNotification.Plugin and
// PushNotification.Plugin.Abstractions). There is no push service here: registering is printed, no
// token is handed out and no message arrives.
using System;
using Newtonsoft.Json.Linq;
using PushNotification.Plugin.Abstractions;

namespace PushNotification.Plugin.Abstractions
{
    public enum DeviceType
    {
        Android
    }

    /// <summary>What the app hears from the push service.</summary>
    public interface IPushNotificationListener
    {
        void OnMessage(JObject values, DeviceType deviceType);
        void OnRegistered(string token, DeviceType deviceType);
        void OnUnregistered(DeviceType deviceType);
        void OnError(string message, DeviceType deviceType);
        bool ShouldShowNotification();
    }

    public interface IPushNotification
    {
        string Token { get; }
        void Register();
        void Unregister();
    }
}

namespace PushNotification.Plugin
{
    public static class CrossPushNotification
    {
        public static IPushNotification Current { get; set; } = new PushNotificationImplementation();
    }

    /// <summary>Prints what the app asks of the push service.</summary>
    public class PushNotificationImplementation : IPushNotification
    {
        /// <summary>Always null: no push service hands out a token here.</summary>
        public string Token { get; }

        public void Register()
        {
            Console.Error.WriteLine("[push] register asked (no push service here)");
        }

        public void Unregister()
        {
            Console.Error.WriteLine("[push] unregister asked");
        }
    }
}
