/*
 * Calls the API about families and relatives: it lists, creates and deletes families, adds and
 * removes members, reads and deletes members, and sends invitations by email or code. Each method
 * gets an authenticated client, builds a URI from ApiBase and sends through ExecuteRetryRequest;
 * DeleteFamilyAsync does this through the base DeleteAsync. Methods that change data check the
 * response status before reading any body. Members and families returned by the read methods get
 * their avatar or thumbnail URI set to api/profiles/avatars/{memberId}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform.Logging;
using Newtonsoft.Json;

namespace Families.Core.Services
{
    internal class RelativeService : RestApiServiceBase<Family>, IRelativeService
    {
        public override string ResourceName
        {
            get { return "families"; }
        }

        public async Task<PaginationResult<Family>> GetFamiliesAsync(int pageIndex, int pageSize)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            // No paging is sent. The response is read as a plain array and wrapped below.
            var familiesUri = new Uri($"{ApiBase}api/{ResourceName}");

            var content = await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(familiesUri)).ConfigureAwait(false);
            List<Family> families = JsonConvert.DeserializeObject<IEnumerable<Family>>(content).ToList();

            foreach (Family family in families)
            {
                // A family's thumbnail is its first member's avatar. A family with no members
                // keeps whatever thumbnail it had after deserialization.
                if (family.Members.Any())
                {
                    Member firstMembers = family.Members.First();
                    family.SetThumbnailUrl(new Uri($"{ApiBase}api/profiles/avatars/{firstMembers.Id}"));
                }
            }

            return new PaginationResult<Family>(families, true);
        }
        
        /// <summary>
        /// The payload is deserialized straight into T, which only has to be a Member so that the
        /// avatar URI can be set on each item.
        /// </summary>
        public async Task<PaginationResult<T>> GetMembersAsync<T>(int? familyId, int pageIndex, int pageSize) where T : Member
        {
            HttpClient httpClient = await GetAuthenticatedClient();
            // Without a familyId the filter is left out; with one, it is added as familiesId[].
            // For example, familyId 5, page 1 and size 20 give
            // {ApiBase}api/members/relatives?page=1&pageSize=20&familiesId[]=5.
            var membersUrl = familyId.HasValue ? $"{ApiBase}api/members/relatives?page={pageIndex}&pageSize={pageSize}&familiesId[]={familyId.Value}"
                : $"{ApiBase}api/members/relatives?page={pageIndex}&pageSize={pageSize}";
                
            var content = await ExecuteRetryRequest(() => httpClient.GetStringAsync(new Uri(membersUrl))).ConfigureAwait(false);
            var paginationResult = JsonConvert.DeserializeObject<PaginationResult<T>>(content);

            foreach (T member in paginationResult.Payload)
            {
                string avatarUrl = $"{ApiBase}api/profiles/avatars/{member.Id}";
                member.SetAvatarUri(new Uri(avatarUrl));
            }

            return paginationResult;
        }

        public async Task<Family> CreateFamilyAsync(string name)
        {
            HttpClient httpClient = await GetAuthenticatedClient();
            // The family name is posted as the raw body to api/families, and the created family is
            // read back from the response. No avatar or thumbnail URIs are set on it.
            HttpResponseMessage response = await ExecuteRetryRequest(() => httpClient.PostAsync(new Uri(string.Format("{0}api/{1}", ApiBase, ResourceName)),
                new StringContent(name, Encoding.UTF8, "application/json"))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);

            return JsonConvert.DeserializeObject<Family>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<Family> GetFamilyAsync(int familyId)
        {
            HttpClient httpClient = await GetAuthenticatedClient();
            var familyUri = new Uri($"{ApiBase}api/{ResourceName}/{familyId}");

            var response = await ExecuteRetryRequest(() => httpClient.GetStringAsync(familyUri)).ConfigureAwait(false);
            var family = JsonConvert.DeserializeObject<Family>(response);

            // Every member of the returned family gets an avatar URI built from that member's id.
            foreach (Member member in family.Members)
            {
                string avatarUrl = $"{ApiBase}api/profiles/avatars/{member.Id}";
                member.SetAvatarUri(new Uri(avatarUrl));
            }

            return family;
        }

        public async Task RemoveMemberFromFamilyAsync(int familyId, int memberId)
        {
            HttpClient httpClient = await GetAuthenticatedClient();
            var uri = new Uri($"{ApiBase}api/{ResourceName}/{familyId}/members");
            // HttpClient.DeleteAsync takes no body, so the DELETE is built by hand to carry the
            // member id. A new request object is built for every retry.
            Func<HttpRequestMessage> request = () => new HttpRequestMessage
            {
                Content = new StringContent(memberId.ToString(), Encoding.UTF8, "application/json"),
                Method = HttpMethod.Delete,
                RequestUri = uri,
            };
            HttpResponseMessage response = await ExecuteRetryRequest(() => httpClient.SendAsync(request())).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        public async Task<Member> GetMemberAsync(int memberIdentifier)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var memberUri = new Uri($"{ApiBase}api/members/{memberIdentifier}");

            var content = await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(memberUri)).ConfigureAwait(false);
            var member = JsonConvert.DeserializeObject<Member>(content);

            // The avatar URI is built from the requested id, not from the id in the response.
            string avatarUrl = $"{ApiBase}api/profiles/avatars/{memberIdentifier}";
            member.SetAvatarUri(new Uri(avatarUrl));

            return member;
        }

        public async Task DeleteMemberAsync(int memberIdentifier)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            // The member is removed with DELETE on api/members/{id}/delete.
            var deleteMemberUri = new Uri($"{ApiBase}api/members/{memberIdentifier}/delete");

            var response = await ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(deleteMemberUri)).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        public async Task DeleteFamilyAsync(int familyId)
        {
            // Delegates to the base DeleteAsync, which sends DELETE to api/families/{familyId}
            // through ResourceName and checks the status.
            await DeleteAsync(familyId);
        }

        public async Task AddMembersToFamilyAsync(int familyId, IEnumerable<MemberFamily> membersToAdd)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var addMembersUri = new Uri($"{ApiBase}api/families/{familyId}/members");

            // Only the ids are sent, as a JSON array, so members 3 and 7 give the body [3,7].
            int[] ids = membersToAdd.Select(member => member.Id).ToArray();
            string idsString = JsonConvert.SerializeObject(ids);

            HttpResponseMessage response = await ExecuteRetryRequest(() => authenticatedClient.PostAsync(addMembersUri, new StringContent(idsString, Encoding.UTF8, "application/json"))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        public async Task<PaginationResult<Member>> GetMembersByFamilyAsync(int familyId, int pageIndex, int pageSize)
        {
            HttpClient httpClient = await GetAuthenticatedClient();
            // The query asks for page 0 and sends no page size. The reply is read as a plain array
            // of MemberFamily and wrapped below.
            var membersUrl = $"{ApiBase}api/families/{familyId}/members?page=0"; 
            var content = await ExecuteRetryRequest(() => httpClient.GetStringAsync(new Uri(membersUrl))).ConfigureAwait(false);

            var members = JsonConvert.DeserializeObject<IEnumerable<MemberFamily>>(content);

            foreach (MemberFamily member in members)
            {
                string avatarUrl = $"{ApiBase}api/profiles/avatars/{member.Id}";
                member.SetAvatarUri(new Uri(avatarUrl));
            }

            // The MemberFamily items are returned typed as Member.
            return new PaginationResult<Member>(members, true);
        }

        public async Task RemoveMembersFromFamilyAsync(int familyId, IEnumerable<MemberFamily> membersToRemove)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var uri = new Uri($"{ApiBase}api/families/{familyId}/members");

            // This is the same id-array body as in AddMembersToFamilyAsync, but sent with DELETE.
            // The string is built once, and each request from the factory gets its own content
            // from it.
            string idsToRemove = JsonConvert.SerializeObject(membersToRemove.Select(member => member.Id).ToArray());
            Func<HttpRequestMessage> request = () => new HttpRequestMessage
            {
                Content = new StringContent(idsToRemove, Encoding.UTF8, "application/json"),
                Method = HttpMethod.Delete,
                RequestUri = uri,
            };
            HttpResponseMessage response = await ExecuteRetryRequest(() => authenticatedClient.SendAsync(request())).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        public async Task InviteByEmailAsync(string relativeEmail)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var inviteByEmailUri = new Uri($"{ApiBase}api/invitations/email");

            // The email address is sent as the raw body to api/invitations/email.
            var response = await ExecuteRetryRequest(() => authenticatedClient.PostAsync(inviteByEmailUri,
                new StringContent(relativeEmail, Encoding.UTF8, "application/json"))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        public async Task<Member> InviteByCodeAsync(string code)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var inviteByCodeUri = new Uri($"{ApiBase}api/invitations/code");

            // The code is posted as the raw body. The reply is read as a Member and returned
            // without an avatar URI.
            HttpResponseMessage response = await ExecuteRetryRequest(() => authenticatedClient.PostAsync(inviteByCodeUri,
                new StringContent(code, Encoding.UTF8, "application/json"))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);

            return JsonConvert.DeserializeObject<Member>(await response.Content.ReadAsStringAsync());
        }
    }
}
