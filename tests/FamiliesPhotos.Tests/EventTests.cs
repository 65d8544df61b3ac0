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
            var wedding = app.Store.Containers.Single(c => c.OwnerId == me.Id);
            Assert.True(wedding.IsEvent && wedding.CodeActivated);
            Assert.Equal("Wedding", detail.Item.Name);
            Assert.Equal(System.DateTime.Today, detail.Item.Date.Date);
            Assert.Equal(wedding.Code, detail.Item.InvitationCode);
            await app.Do("run ShowQrCode");
            Assert.Equal(wedding.Code, app.Top<QrCodeViewModel>().Item.QrCode.Code);
            await app.Do("run CloseDialog");
            Assert.Same(detail, app.Screen.Top);
        }

        [Fact]
        public async Task JoinByCodeAndByQrCodeThenLeave()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob");
            var party = app.Store.Create(bob, true, "Party", null, true);
            var picnic = app.Store.Create(bob, true, "Picnic", null, true);
            await app.Do("run NavigateToView EventListViewModel");
            var list = app.Top<EventListViewModel>();

            await app.Do("run CreateEventByCode", $"answer 1 {party.Code}");
            Assert.Equal("Party", app.Top<EventDetailViewModel>().Item.Name);
            app.CodeBeforeTheCamera(new QrCode(QrCodeType.FamilyAlbum, picnic.Code));
            await app.Do("back", "run CreateEventByQrCode");
            var detail = app.Top<EventDetailViewModel>();
            Assert.Equal("Picnic", detail.Item.Name);
            Assert.False(detail.Item.IsMine);
            Assert.Contains(me.Id, party.Members);
            Assert.Contains(me.Id, picnic.Members);

            await app.Do("run DeleteItem", "answer 1");
            Assert.Same(list, app.Screen.Top);
            Assert.DoesNotContain(me.Id, picnic.Members);
            Assert.Contains(picnic, app.Store.Containers);
        }
    }
}
