/*
 * Handles invitations for the signed-in member: it lists unseen invitations, accepts one by POST
 * and declines one by DELETE, both on api/invitations/{id}. Every call gets an authenticated
 * client and goes through ExecuteRetryRequest. The two actions return nothing and only check the
 * response status.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Families.Core.Services.Invitation
{
    internal class InvitationService : OauthServiceBase, IInvitationService
    {
        public async Task<PaginationResult<NotificationInvitation>> GetInvitationsAsync()
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var invitationsUri = new Uri($"{ApiBase}api/invitations/unseen");

            var jsonContent = await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(invitationsUri)).ConfigureAwait(false);
            // The unseen endpoint is read as a plain JSON array rather than a pagination envelope,
            // so it becomes a list here and is wrapped in a PaginationResult below.
            List<NotificationInvitation> unseenInviations = JsonConvert.DeserializeObject<IEnumerable<NotificationInvitation>>(jsonContent).ToList();

            foreach (var notification in unseenInviations)
            {
                // Each poster's avatar points at api/profiles/avatars/{posterId}.
                notification.Poster.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{notification.Poster.Id}"));
            }

            return new PaginationResult<NotificationInvitation>(unseenInviations, true);
        }

        public async Task AcceptInvitationAsync(int invitationId)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var invitationUri = new Uri($"{ApiBase}api/invitations/{invitationId}");

            // Accepting posts an empty body. The same URI with DELETE declines.
            var response = await ExecuteRetryRequest(() => authenticatedClient.PostAsync(invitationUri,
                new StringContent(string.Empty))).ConfigureAwait(false);
            await EnsureResponseMessageStatusCode(response);
        }

        public async Task DeclineInvitationAsync(int invitationId)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var invitationUri = new Uri($"{ApiBase}api/invitations/{invitationId}");

            var response = await ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(invitationUri)).ConfigureAwait(false);
            await EnsureResponseMessageStatusCode(response);
        }
    }
}
