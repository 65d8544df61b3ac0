/*
 * Exposes the current Facebook profile as a task: it is returned at once when the SDK already has
 * one, otherwise the task waits for the first profile-change event this tracker receives.
 */
using System.Threading.Tasks;
using Xamarin.Facebook;

namespace Families.Plugins.Authentication.Droid.Implementation
{
    public class ProfilTracker : ProfileTracker
    {
        private readonly TaskCompletionSource<Profile> _profilLoadedTaskCompletionSource;

        public ProfilTracker()
        {
            _profilLoadedTaskCompletionSource = new TaskCompletionSource<Profile>();
        }

        protected override void OnCurrentProfileChanged(Profile p0, Profile p1)
        {
            _profilLoadedTaskCompletionSource.SetResult(p1);
        }

        public Task<Profile> GetCurrentProfilAsync()
        {
            // This is checked first because a profile loaded before tracking started may never
            // raise a change event to complete the pending task.
            if (Profile.CurrentProfile != null)
            {
                return Task.FromResult(Profile.CurrentProfile);
            }

            return _profilLoadedTaskCompletionSource.Task;
        }
    }
}
