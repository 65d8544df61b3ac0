/*
 * Wraps the Facebook SDK's callback-based login in a Task. It starts a ProfilTracker, registers a
 * handler on the shared FacebookCallback, then launches login from the current top activity. The
 * SDK result comes back through MvxFacebookActivity to FacebookCallback, which calls the handler.
 * The handler then completes the task with a token, with null on cancel, or with a
 * FacebookException on error.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Families.Plugins.Authentication.Contract;
using Families.Plugins.Authentication.Droid.Models;
using Families.Plugins.Authentication.Models;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace Families.Plugins.Authentication.Droid.Implementation
{
    public class DroidExternalAuthenticationProviderService : MvxAndroidTask, IExternalAuthenticationProviderService
    {
        public Task<ExternalToken> AuthenticateFacebookAsync()
        {
            var taskCompletionSource = new TaskCompletionSource<ExternalToken>();

            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            var profilTracker = new ProfilTracker();
            profilTracker.StartTracking();

            // The handler is registered before LogInWithReadPermissions so it is in place when the
            // result arrives, and it replaces any handler left by an earlier call.
            FacebookCallback.Instance.RegisterCallback(async (state, token) =>
            {
                switch (state)
                {
                    case ConnectionStatus.Cancel:
                        profilTracker.StopTracking();
                        taskCompletionSource.SetResult(null);
                        break;
                    case ConnectionStatus.Error:
                        profilTracker.StopTracking();
                        LoginManager.Instance.LogOut();
                        taskCompletionSource.SetException(new FacebookException());
                        break;
                    case ConnectionStatus.Success:
                        // On success the profile may not be loaded yet, so this waits for it and
                        // stops tracking only afterwards, letting a change event still complete
                        // the wait.
                        var profil = await profilTracker.GetCurrentProfilAsync();
                        profilTracker.StopTracking();
                        taskCompletionSource.SetResult(new ExternalToken(token.AccessToken.Token, token.AccessToken.UserId, profil.Name));
                        break;
                }
            });

            LoginManager.Instance.LogInWithReadPermissions(currentActivity.Activity, new List<string>{ "public_profile", "email" });

            return taskCompletionSource.Task;
        }
    }
}
