using Families.Core.Models;
using Families.Core.Services.PushNotification;
using MvvmCross.Platform;
using System.Threading.Tasks;

namespace Families.Core.Services.Authentication
{
    /// <summary>
    /// Implementation of the IAuthenticateAwareService interface
    /// </summary>
    public class AuthenticateAwareService : IAuthenticateAwareService
    {
        /// <summary>
        /// Unregisters the device from push notifications when the authentication is cleared
        /// </summary>
        /// <returns>Task</returns>
        public virtual Task ClearAuthentication()
        {
            // Unregistering does not wait for the platform callback; the returned task is already
            // complete.
            Mvx.Resolve<IPushNotificationService>().UnRegister();
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Registers the device for push notifications when the authentication is initialized
        /// </summary>
        /// <returns>Task</returns>
        public virtual Task InitializeAuthentication(ConnectionContext connectionContext)
        {
            // Registering only starts it; the token reaches the API later through OnRegistered.
            Mvx.Resolve<IPushNotificationService>().Register();
            return Task.FromResult<object>(null);
        }
    }
}
