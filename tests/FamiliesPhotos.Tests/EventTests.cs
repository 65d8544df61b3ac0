/*
 * Runs events from the events tab of Home. It creates one by name with a QR code, joins others by
 * typed code, by scanned QR code and by an app link, and leaves one. Results are checked on the
 * screens and in app.Store's containers and member lists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Families.Core.ViewModels;
using Families.Core.ViewModels.Event;
using Families.Plugins.BarCodeScanner.Models;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>Events (family albums), from the events tab of Home.</summary>
    public class EventTests
    {
        [Fact]
        public async Task CreateByNameAndShowItsCode()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;

            await app.Do("run NavigateToView EventListViewModel", "run CreateEventByName", "set Name Wedding", "set EnableQrCode true", "run Create");

            var detail = app.Top<EventDetailViewModel>();
            // Ann owns only this container, and the store marks it as an event with its code
            // activated.
            var wedding = app.Store.Containers.Single(c => c.OwnerId == me.Id);
            Assert.True(wedding.IsEvent && wedding.CodeActivated);
            Assert.Equal("Wedding", detail.Item.Name);
            Assert.Equal(System.DateTime.Today, detail.Item.Date.Date);
            // The invitation code shown is the store's code, and the QR dialog carries the same
            // code.
            Assert.Equal(wedding.Code, detail.Item.InvitationCode);
            await app.Do("run ShowQrCode");
            Assert.Equal(wedding.Code, app.Top<QrCodeViewModel>().Item.QrCode.Code);
            await app.Do("run CloseDialog");
            // Closing the dialog returns to the same detail view model.
            Assert.Same(detail, app.Screen.Top);
        }

        [Fact]
        public async Task JoinByCodeAndByQrCodeThenLeave()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob");
            // Bob owns both events, so Ann can only join them.
            var party = app.Store.Create(bob, true, "Party", null, true);
            var picnic = app.Store.Create(bob, true, "Picnic", null, true);
            await app.Do("run NavigateToView EventListViewModel");
            var list = app.Top<EventListViewModel>();

            await app.Do("run CreateEventByCode", $"answer 1 {party.Code}");
            Assert.Equal("Party", app.Top<EventDetailViewModel>().Item.Name);
            // The picnic's QR code is placed before the camera opens, so the scan reads it.
            app.CodeBeforeTheCamera(new QrCode(QrCodeType.FamilyAlbum, picnic.Code));
            await app.Do("back", "run CreateEventByQrCode");
            var detail = app.Top<EventDetailViewModel>();
            Assert.Equal("Picnic", detail.Item.Name);
            // A joined event is not marked as Ann's.
            Assert.False(detail.Item.IsMine);
            Assert.Contains(me.Id, party.Members);
            Assert.Contains(me.Id, picnic.Members);

            // Deleting a joined event means leaving it. Ann is gone from the Picnic members, the
            // event stays in the store, and the list is on top again.
            await app.Do("run DeleteItem", "answer 1");
            Assert.Same(list, app.Screen.Top);
            Assert.DoesNotContain(me.Id, picnic.Members);
            Assert.Contains(picnic, app.Store.Containers);
        }

        /// <summary>A link of the app's scheme to an event's code, opened as Android opens it.</summary>
        [Fact]
        public async Task ALinkJoinsAndOpensTheEventAtOnceOrAfterSignIn()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob");
            var party = app.Store.Create(bob, true, "Party", null, true);
            // The link is the app's scheme, the event path and the event's code.
            var link = "families://event/" + party.Code;

            // The device holds a session: Home joins the event and opens it.
            await using (var linked = await PhotoApp.StartAsync(app.Device, link))
            {
                await linked.Until(() => linked.Screen.Top is EventDetailViewModel);
                Assert.Equal("Party", linked.Top<EventDetailViewModel>().Item.Name);
                Assert.Contains(me.Id, party.Members);
            }

            // A new device has none: Login opens, and after registering the event does.
            await using var signedOut = await PhotoApp.StartAsync(link: link);
            signedOut.Top<LoginViewModel>();
            // A new email on each run keeps the registration from clashing with an existing
            // member.
            var email = $"carl.{Guid.NewGuid():N}@example.org";
            await signedOut.Do($"set Email {email}", "set Password secret", "set UserName Carl", "run Register");
            await signedOut.Until(() => signedOut.Screen.Top is EventDetailViewModel);
            Assert.Equal("Party", signedOut.Top<EventDetailViewModel>().Item.Name);
            // The newly registered member is found by email and has joined the party.
            Assert.Contains(app.Store.Members.Single(m => m.Email == email).Id, party.Members);
        }
    }
}
