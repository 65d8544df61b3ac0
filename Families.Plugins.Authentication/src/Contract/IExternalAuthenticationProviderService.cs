using System.Threading.Tasks;
using Families.Plugins.Authentication.Models;

namespace Families.Plugins.Authentication.Contract
{
    public interface IExternalAuthenticationProviderService
    {
        /// <summary>
        /// Signs in with Facebook; gives null when the user cancels.
        /// </summary>
        Task<ExternalToken> AuthenticateFacebookAsync();
    }
}
