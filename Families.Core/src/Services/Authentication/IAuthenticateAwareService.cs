using System.Threading.Tasks;
using Families.Core.Models;

namespace Families.Core.Services.Authentication
{
    /// <summary>
    /// Abstract authentication service
    /// </summary>
    public interface IAuthenticateAwareService
    {
        /// <summary>
        /// Call when initialize this service with a validate model
        /// </summary>
        /// <param name="connectionContext">The connection context.</param>
        Task InitializeAuthentication(ConnectionContext connectionContext);

        /// <summary>
        /// Call when clear the service. (disconnection).
        /// </summary>
        Task ClearAuthentication();
    }
}
