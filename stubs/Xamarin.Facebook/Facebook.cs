// Stand-in for the Facebook SDK binding (Xamarin.Facebook, Xamarin.Facebook.Login). There is no Facebook
// app and no sign-in service on this device: a login starts the SDK's login screen for a result from the
// given activity, and it comes back cancelled, as when the user backs out; the activity hands that result
// to the callback manager, which tells the callback registered for logins (OnCancel). No token is made.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Xamarin.Facebook
{
    public class FacebookException : Exception
    {
        public FacebookException() { }

        public FacebookException(string message) : base(message) { }
    }

    public interface IFacebookCallback : IJavaObject
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager : IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() { return new CallbackManager(); }

        /// <summary>Hands each activity result to the callback registered for its request code.</summary>
        internal sealed class CallbackManager : Java.Lang.Object, ICallbackManager
        {
            private readonly Dictionary<int, Action<int, Intent>> callbacks = new Dictionary<int, Action<int, Intent>>();

            internal void Register(int requestCode, Action<int, Intent> callback) { callbacks[requestCode] = callback; }

            public bool OnActivityResult(int requestCode, int resultCode, Intent data)
            {
                Action<int, Intent> callback;
                if (!callbacks.TryGetValue(requestCode, out callback))
                    return false;
                callback(resultCode, data);
                return true;
            }
        }
    }

    /// <summary>None is made: nobody signs in here.</summary>
    public class AccessToken : Java.Lang.Object
    {
        public string Token { get; }
        public string UserId { get; }
    }

    public class Profile : Java.Lang.Object
    {
        /// <summary>None: nobody signs in here.</summary>
        public static Profile CurrentProfile { get; internal set; }

        public string Name { get; }
    }

    /// <summary>Hears of profile changes while tracking; with nobody signed in, there are none.</summary>
    public abstract class ProfileTracker : Java.Lang.Object
    {
        protected abstract void OnCurrentProfileChanged(Profile oldProfile, Profile currentProfile);

        public void StartTracking() { }

        public void StopTracking() { }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        /// <summary>The request code the SDK starts its login screen with.</summary>
        internal const int LoginRequestCode = 64206;

        public static LoginManager Instance { get; } = new LoginManager();

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManagerFactory.CallbackManager)callbackManager).Register(LoginRequestCode, (resultCode, data) =>
            {
                if (resultCode == (int)Result.Canceled)
                    callback.OnCancel();
                else
                    callback.OnError(new FacebookException("Unexpected login result " + resultCode));
            });
        }

        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
        {
            var login = new Intent("com.facebook.FacebookActivity");
            login.PutExtra("permissions", new List<string>(permissions).ToArray());
            activity.StartActivityForResult(login, LoginRequestCode);
        }

        public void LogOut()
        {
            Profile.CurrentProfile = null;
        }
    }
}
