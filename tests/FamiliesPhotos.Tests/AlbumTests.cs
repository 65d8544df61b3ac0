/*
 * Drives the photo app through typed commands on PhotoApp and checks both the view models on
 * screen and the server's Store. Each test signs in a new user, creates an album with CreateAlbum,
 * then covers editing and deleting, importing pictures and choosing a cover, or sharing with a
 * relative and a family. Until polls for work that finishes after the app has settled.
 */
using System.IO;
using System.Linq;
using Android.App;
using System.Threading.Tasks;
using Families.Core.ViewModels;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>Albums, from the photo box tab of Home.</summary>
    public class AlbumTests
    {
        /// <summary>Opens the album list and creates an album there: its screen shows.</summary>
        private static async Task<AlbumDetailViewModel> CreateAlbum(PhotoApp app, string name)
        {
            // Goes from Home to the photo box, opens its Albums tab and creates the album; Top
            // then throws unless the album's detail screen is on top.
            await app.Do("run NavigateToView PhotoBoxViewModel", "open Albums", "run CreateAlbum", $"set Name {name}", "run Create");
            return app.Top<AlbumDetailViewModel>();
        }

        [Fact]
        public async Task CreateListOpenEditAndDelete()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            // Disposing at the end of the test signs the user out and deletes the device folder.
            await using var _ = app;

            var detail = await CreateAlbum(app, "Holidays");
            Assert.Equal("Holidays", detail.Item.Name);
            Assert.True(detail.Item.IsMine);

            await app.Do("run Edit", "set Name Summer", "run Save");
            // The renamed item can arrive after the app settles, so this polls for it.
            await app.Until(() => detail.Item?.Name == "Summer");
            Assert.Equal("Summer", app.Store.Containers.Single(c => c.OwnerId == me.Id).Name);

            // Refresh reloads the list from the server, so it shows the new name.
            await app.Do("back", "run Refresh");
            var list = app.Top<AlbumListViewModel>();
            Assert.Equal(new[] { "Summer" }, list.Items.Select(a => a.Name));

            // Command indexes start at 1: the only album is Items.1. Answer 1 takes the first
            // choice of the confirmation.
            await app.Do("run NavigateToDetail Items.1", "run DeleteItem", "answer 1");
            // Deleting from the detail screen returns to the same list, now empty.
            Assert.Same(list, app.Screen.Top);
            Assert.Empty(list.Items);
            Assert.DoesNotContain(app.Store.Containers, c => c.OwnerId == me.Id);
        }

        [Fact]
        public async Task UploadAPictureAndMakeItTheCover()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var detail = await CreateAlbum(app, "Holidays");

            app.PhotoInLibrary("photo.jpg");
            // Backing out of the picker starts no upload.
            await app.Do("run ImportImages", "back");
            Assert.Same(detail, app.Screen.Top);
            await app.Do("run ImportImages", "select Pictures.1", "run SelectPictures");
            Assert.Same(detail, app.Screen.Top);
            var album = app.Store.Containers.Single(c => c.OwnerId == me.Id);
            // Waits until the server holds the picture and the upload job has stopped.
            await app.Until(() => album.Pictures.Count == 1 && !detail.Job.IsWorking);
            var picture = app.Store.Pictures[album.Pictures.Single()];
            Assert.Equal(PhotoApp.Jpeg, picture.Bytes);

            await app.Do("open Pictures");
            Assert.Equal(picture.Id, app.Top<AlbumPicturesViewModel>().Pictures.Single().Id);
            // The first action on the picture makes it the album's cover, seen in CoverId and the
            // thumbnail link.
            await app.Do("run DisplayAvailableActions Pictures.1", "answer 1");
            await app.Until(() => detail.Item.ThumbailUrl != null);
            Assert.Equal(picture.Id, album.CoverId);
            Assert.EndsWith($"/api/documents/pictures/{picture.Id}/stream/miniature", detail.Item.ThumbailUrl.AbsoluteUri);

            // A photo gone from the library before it is sent is reported; the other still goes.
            await app.Do("back");
            app.PhotoInLibrary("gone.jpg");
            await app.Do("run ImportImages");
            // The photo is deleted after the picker has opened but before it is selected.
            File.Delete(Path.Combine(app.Device, "sdcard", "DCIM", "Camera", "gone.jpg"));
            await app.Do("select Pictures.1", "select Pictures.2", "run SelectPictures");
            // The failure shows as a notification keyed by the album's id.
            await app.Until(() => NotificationManager.FromContext(null).Posted.TryGetValue(album.Id, out var shown) && shown.Text.Contains("could not be sent"));
            // The photo still on disk was sent, bringing the album to two pictures.
            Assert.Equal(2, album.Pictures.Count);
        }

        [Fact]
        public async Task ShareWithAMemberAndAFamily()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob", me);
            var carl = app.Other("Carl", me);
            var cousins = app.Store.CreateFamily(me, "Cousins");
            // Carl, already a relative, is also put in the Cousins family.
            app.Store.AddToFamily(me, cousins.Id, new[] { carl.Id });
            await CreateAlbum(app, "Holidays");

            await app.Do("run NavigateToShare");
            var share = app.Top<ShareToRelativesViewModel>();
            Assert.Equal(new[] { "Bob", "Carl" }, share.Members.Select(m => m.Name));
            // Picks Bob, the first member, and Cousins, the first family.
            await app.Do("select Members.1", "select Families.1", "run ShareToRelatives");

            app.Top<AlbumDetailViewModel>();
            var album = app.Store.Containers.Single(c => c.OwnerId == me.Id);
            Assert.Equal(new[] { bob.Id }, album.Members);
            Assert.Equal(new[] { cousins.Id }, album.Families);
        }
    }
}
