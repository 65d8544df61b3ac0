/*
 * Tests relatives, families and invitations from the members tab of Home. Accounts come from
 * Other, with Ann as second argument when they must already be relatives and without it when an
 * invitation has to link them. Screens are driven with run, answer and select. The tests check the
 * screen on top, the Store's families, relatives and pending invitations, and toasts for errors
 * from the server.
 */
using System.Linq;
using System.Threading.Tasks;
using Families.Core.ViewModels;
using Families.Plugins.BarCodeScanner.Models;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>Relatives, families and invitations, from the members tab of Home.</summary>
    public class RelativeTests
    {
        [Fact]
        public async Task CreateAFamilyAddAndRemoveMembersAndDeleteIt()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob", me);
            // Both are Ann's relatives, so the member picker lists them as Members.1 and
            // Members.2.
            var carl = app.Other("Carl", me);
            await app.Do("run NavigateToView MemberListViewModel", "run NavigateToFamilies");
            var families = app.Top<FamilyListViewModel>();

            // "answer 1 Cousins" takes the prompt's first choice with the typed name.
            await app.Do("run CreateFamily", "answer 1 Cousins");
            var detail = app.Top<FamilyDetailViewModel>();
            // Ann owns only this family, so Single finds it; it would throw on none or several.
            var cousins = app.Store.Families.Single(f => f.OwnerId == me.Id);
            Assert.Equal("Cousins", cousins.Name);

            // The first UpdateMembers opens the picker and the second confirms the choices, after
            // which the same family detail is on top again.
            await app.Do("run UpdateMembers", "select Members.1", "select Members.2", "run UpdateMembers");
            Assert.Same(detail, app.Screen.Top);
            Assert.Equal(new[] { bob.Id, carl.Id }, cousins.Members);
            Assert.Equal(new[] { "Bob", "Carl" }, detail.Members.Select(m => m.Name));

            // Members.1 is Bob; after the confirmation only Carl remains.
            await app.Do("run RemoveMemberFromFamily Members.1", "answer 1");
            Assert.Equal(new[] { carl.Id }, cousins.Members);

            // Deleting the family returns to the family list, which is then empty.
            await app.Do("run DeleteItem", "answer 1");
            Assert.Same(families, app.Screen.Top);
            Assert.Empty(families.Items);
            Assert.DoesNotContain(cousins, app.Store.Families);
        }

        [Fact]
        public async Task InviteByEmailByCodeAndByScanOpenAndDeleteAMember()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob");
            var carl = app.Other("Carl");
            var dan = app.Other("Dan");
            await app.Do("run NavigateToView MemberListViewModel");
            var members = app.Top<MemberListViewModel>();

            // An email invitation only waits for Bob's answer on the server, so Bob does not join
            // Ann's members.
            await app.Do("run InviteMemberByEmail", $"answer 1 {bob.Email}");
            Assert.Contains(app.Store.PendingInvitations(bob), n => n.OriginId == me.Id);
            // An invitation by code links Carl at once, and Refresh reloads the list to show him.
            await app.Do("run InviteMemberByCode", $"answer 1 {carl.InvitationCode}", "run Refresh");
            Assert.Equal(new[] { "Carl" }, members.Items.Select(m => m.Name));

            await app.Do("run NavigateToDetail Items.1");
            Assert.Equal(carl.Id, app.Top<MemberDetailViewModel>().Item.Id);
            await app.Do("run DeleteItem", "answer 1");
            // The return to the member list comes after the command settles, so it is polled.
            await app.Until(() => app.Screen.Top == members);
            Assert.Empty(me.Relatives);

            // The next photo taken shows Dan's member code, so the scan reads it and opens his
            // page once he is linked.
            app.CodeBeforeTheCamera(new QrCode(QrCodeType.Member, dan.InvitationCode));
            await app.Do("run InviteMemberByScan");
            await app.Until(() => (app.Screen.Top as MemberDetailViewModel)?.Item?.Id == dan.Id);
            Assert.Equal(new[] { dan.Id }, me.Relatives);
        }

        [Fact]
        public async Task AcceptAnInvitationAndRefuseAnother()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob");
            var carl = app.Other("Carl");
            app.Store.InviteByEmail(bob, me.Email);
            app.Store.InviteByEmail(carl, me.Email);
            await app.Do("run NavigateToView MemberListViewModel", "run NavigateToInvitations");
            var invitations = app.Top<InvitationListViewModel>();
            // Carl invited after Bob and is expected first.
            Assert.Equal(new[] { "Carl", "Bob" }, invitations.Items.Select(n => n.Poster.Name));

            // Accepting Items.1 takes Carl; he leaves the list, so the second Items.1 is Bob, who
            // is refused.
            await app.Do("run AcceptInvitation Items.1", "answer 1", "run RefuseInvitation Items.1", "answer 1");

            Assert.Empty(invitations.Items);
            Assert.Equal(new[] { carl.Id }, me.Relatives);
            Assert.Empty(app.Store.PendingInvitations(me));
        }

        [Fact]
        public async Task RemovingAMemberFromAFamilyGoneElsewhereShowsTheError()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob", me);
            await app.Do("run NavigateToView MemberListViewModel", "run NavigateToFamilies", "run CreateFamily", "answer 1 Cousins");
            await app.Do("run UpdateMembers", "select Members.1", "run UpdateMembers");
            var detail = app.Top<FamilyDetailViewModel>();
            // The family is deleted on the server while its detail is still shown in the app.
            app.Store.DeleteFamily(me, app.Store.Families.Single(f => f.OwnerId == me.Id).Id);

            await app.Do("run RemoveMemberFromFamily Members.1", "answer 1");

            // The failed removal leaves the detail on top and shows the server's message as a
            // toast.
            Assert.Same(detail, app.Screen.Top);
            Assert.Contains("This family does not exist", Acr.UserDialogs.UserDialogs.Toasts);
        }
    }
}
