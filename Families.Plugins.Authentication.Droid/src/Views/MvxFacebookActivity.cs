/*
 * Base activity for screens that start Facebook login. It links the SDK's LoginManager to the
 * shared FacebookCallback through a callback manager and forwards activity results to that
 * manager, which is how login results reach the handler.
 */
using Android.App;
using Android.Content;
using Families.Plugins.Authentication.Droid.Models;
using MvvmCross.Droid.Views;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace Families.Plugins.Authentication.Droid.Views
{
    public class MvxFacebookActivity : MvxActivity
    {
        private readonly ICallbackManager _callbackManager;

        public MvxFacebookActivity()
        {
            _callbackManager = CallbackManagerFactory.Create();
            // Done in the constructor so the link exists before any login launched from this
            // activity returns.
            LoginManager.Instance.RegisterCallback(_callbackManager, FacebookCallback.Instance);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Without this forwarding the callback manager never sees the login result and no
            // FacebookCallback method runs.
            _callbackManager.OnActivityResult(requestCode, (int)resultCode, data);
        }
    }
}
