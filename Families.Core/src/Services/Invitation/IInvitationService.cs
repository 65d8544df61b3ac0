/*
 * Declares async invitation operations: fetching invitations as a pagination result, and accepting
 * or declining one invitation by its integer identifier.
 */
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services.Invitation
{
    public interface IInvitationService
    {
        Task<PaginationResult<NotificationInvitation>> GetInvitationsAsync();

        Task AcceptInvitationAsync(int invitationId);

        Task DeclineInvitationAsync(int invitationId);
    }
}
