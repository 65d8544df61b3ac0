using System.Threading.Tasks;

namespace Families.Core.Services.Contact
{
    /// <summary>
    /// Class contact service.
    /// </summary>
    public interface IContactService
    {
        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <returns>The message.</returns>
        /// <param name="subject">Subject.</param>
        /// <param name="message">Message.</param>
        Task SendMessage(string subject, string message);
    }
}
