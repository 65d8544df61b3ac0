/*
 * Single receiver for Facebook login results registered with the SDK's LoginManager; it turns
 * OnCancel, OnError and OnSuccess into one ConnectionStatus-tagged call to the handler registered
 * last.
 */
using System;
using Android.Runtime;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace Families.Plugins.Authentication.Droid.Models
{
    public class FacebookCallback : Java.Lang.Object, IFacebookCallback
    {
        private Action<ConnectionStatus, LoginResult> _registerCallback;
        private static FacebookCallback _instance;

        /// <summary>
        /// Lazily created shared instance, so the activity that registers it with the SDK and the
        /// service that sets the handler use the same object.
        /// </summary>
        public static FacebookCallback Instance => _instance ?? (_instance = new FacebookCallback());

        private FacebookCallback()
        {
        }

        public void RegisterCallback(Action<ConnectionStatus, LoginResult> callback)
        {
            // Overwrites rather than adds, so only the latest caller is notified.
            _registerCallback = callback;
        }

        public void OnCancel()
        {
            // Cancel and error pass a null result, so handlers should read it only on Success.
            _registerCallback.Invoke(ConnectionStatus.Cancel, null);
        }

        public void OnError(FacebookException p0)
        {
            _registerCallback.Invoke(ConnectionStatus.Error, null);
        }

        public void OnSuccess(Java.Lang.Object p0)
        {
            // The SDK hands over a Java object; JavaCast yields the LoginResult whose access token
            // the handler reads.
            var loginResult = p0.JavaCast<LoginResult>();

            _registerCallback.Invoke(ConnectionStatus.Success, loginResult);
        }
    }
}
