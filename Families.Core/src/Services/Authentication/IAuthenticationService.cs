using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Authentication.Models;

namespace Families.Core.Services.Authentication
{
    /// <summary>
    /// Service to manage authentication
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// Authenticate user with the eamil
        /// </summary>
        /// <returns>A task awaiting for the appMember</returns>
        /// <param name="email">Eamil for the user.</param>
        /// <param name="password">Password for the user.</param>
        Task<AppMember> AuthenticateAsync(string email, string password);

        /// <summary>
        /// Determines whether this instance is already register.
        /// </summary>
        /// <returns>The default member or not.</returns>
        Task<bool> IsAlreadyRegisterAsync();

        /// <summary>
        /// Call when application is started.
        /// </summary>
        Task InitializeAsync();

        /// <summary>
        /// Gets the current user if any otherwise null.
        /// </summary>
        /// <returns>The current user.</returns>
        Task<AppMember> GetCurrentUserAsync();

        /// <summary>
        /// Gets the profil of the current user.
        /// </summary>
        /// <returns>The profil async.</returns>
        Task<Profil> GetProfilAsync();

        /// <summary>
        /// Updates the notification level of the user
        /// </summary>
        /// <param name="notificationLevel">Notification level.</param>
        Task UpdateNotificationLevel(NotificationLevel notificationLevel);

        /// <summary>
        /// Takes the tour as well
        /// </summary>
        Task TourTakedAsync();

        /// <summary>
        /// Disconnects the current.
        /// </summary>
        Task DisconnectAsync();

        /// <summary>
        /// Registers the external provider.
        /// </summary>
        /// <returns>The external provider.</returns>
        /// <param name="externalProvider">External provider (i.e. Google, Facebook).</param>
        /// <param name="externalToken">External token.</param>
        Task RegisterExternalProvider(ExternalProvider externalProvider, ExternalToken externalToken);

        /// <summary>
        /// Asks for password async, wich result in a generation of a new password 
        /// in Family Api and a sending of a mail to the user.
        /// </summary>
        /// <param name="email">Email.</param>
        Task AskForPasswordAsync(string email);

        /// <summary>
        /// Updates the password async.
        /// </summary>
        /// <returns>The password async.</returns>
        /// <param name="currentPassword">Current password.</param>
        /// <param name="newPassword">New password.</param>
        /// <param name="newConfirmPassword">New confirm password.</param>
        Task UpdatePasswordAsync(string currentPassword, string newPassword, string newConfirmPassword);

        /// <summary>
        /// Registers the user async with an email, a password and username
        /// </summary>
        /// <returns>The user between a AppMember or null</returns>
        /// <param name="email">Email.</param>
        /// <param name="password">Password.</param>
        /// <param name="username">Username.</param>
        Task<Member> RegisterUserAsync(string email, string password, string username);
    }
}
