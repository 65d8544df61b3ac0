using System.Collections.Generic;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface relative service.
    /// </summary>
    public interface IRelativeService
    {
        /// <summary>
        /// Gets the families async.
        /// </summary>
        /// <returns>The families async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Family>> GetFamiliesAsync(int pageIndex, int pageSize);

        /// <summary>
        /// Gets the members async.
        /// </summary>
        /// <returns>The members async.</returns>
        /// <param name="familyId">Family identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task<PaginationResult<T>> GetMembersAsync<T>(int? familyId, int pageIndex, int pageSize) where T : Member;

        /// <summary>
        /// Creates the family async.
        /// </summary>
        /// <returns>The family async.</returns>
        /// <param name="name">Name.</param>
        Task<Family> CreateFamilyAsync(string name);

        /// <summary>
        /// Gets the family async.
        /// </summary>
        /// <returns>The family async.</returns>
        /// <param name="familyId">Family identifier.</param>
        Task<Family> GetFamilyAsync(int familyId);

        /// <summary>
        /// Deletes the family member async.
        /// </summary>
        /// <returns>The family member async.</returns>
        /// <param name="familyId">Family identifier.</param>
        /// <param name="memberId">Member identifier.</param>
        Task RemoveMemberFromFamilyAsync(int familyId, int memberId);

        /// <summary>
        /// Gets the member async.
        /// </summary>
        /// <returns>The member async.</returns>
        /// <param name="memberIdentifier">Member identifier.</param>
        Task<Member> GetMemberAsync(int memberIdentifier);

        /// <summary>
        /// Deletes the member async.
        /// </summary>
        /// <returns>The member async.</returns>
        /// <param name="memberIdentifier">Member identifier.</param>
        Task DeleteMemberAsync(int memberIdentifier);

        /// <summary>
        /// Deletes the family async.
        /// </summary>
        /// <returns>The family async.</returns>
        /// <param name="familyId">Family identifier.</param>
        Task DeleteFamilyAsync(int familyId);

        /// <summary>
        /// Adds the members to family async.
        /// </summary>
        /// <returns>The members to family async.</returns>
        /// <param name="familyId">Family identifier.</param>
        /// <param name="membersToAdd">Members to add.</param>
        Task AddMembersToFamilyAsync(int familyId, IEnumerable<MemberFamily> membersToAdd);

        /// <summary>
        /// Removes the members from family async.
        /// </summary>
        /// <returns>The members from family async.</returns>
        /// <param name="familyId">Family identifier.</param>
        /// <param name="membersToRemove">Members to remove.</param>
        Task RemoveMembersFromFamilyAsync(int familyId, IEnumerable<MemberFamily> membersToRemove);

        /// <summary>
        /// Gets the members by family async.
        /// </summary>
        /// <returns>The members by family async.</returns>
        /// <param name="familyId">Identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Member>> GetMembersByFamilyAsync(int familyId, int pageIndex, int pageSize);

        /// <summary>
        /// Invite by email async.
        /// </summary>
        /// <returns>The by email async.</returns>
        /// <param name="relativeEmail">Relative email.</param>
        Task InviteByEmailAsync(string relativeEmail);

        /// <summary>
        /// Called when invitation clicked
        /// </summary>
        /// <returns>Task.</returns>
        /// <param name="code">Code.</param>
        Task<Member> InviteByCodeAsync(string code);
    }
}
