/*
 * Tests the photo box tab of Home: listing and deleting photos, loading albums page by page, and a
 * delete the server refuses. Data is made on the Store first, then listed by the app. A delete
 * goes through the photo's actions and a confirmation, and finishes after the command returns, so
 * its effects are polled with Until.
 */
using System.Linq;
using System.Threading.Tasks;
using Families.Core.ViewModels.Photos;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>The photos a member posted, from the photo box tab of Home.</summary>
    public class PhotoTests
    {
        [Fact]
        public async Task ListAndDeletePhotos()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var album = app.Store.Create(me, false, "Home", null, false);
            var cat = app.Store.Upload(me, album.Id, false, "cat.jpg", "image/jpeg", PhotoApp.Jpeg);
            var dog = app.Store.Upload(me, album.Id, false, "dog.jpg", "image/jpeg", PhotoApp.Jpeg);
            await app.Do("run NavigateToView PhotoBoxViewModel", "open Photos");
            var photos = app.Top<PhotosViewModel>();
            // Dog was uploaded after cat and is expected first, so the list shows the newest
            // first.
            Assert.Equal(new[] { dog.Id, cat.Id }, photos.Items.Select(p => p.Id));

            // The photo's actions (with their delete icon), then the confirmation; the delete runs outside the command.
            await app.Do("run DisplayActions Items.1", "answer 1", "answer 1");
            // Do only waits for the commands, not for the delete that runs after them, so the item
            // count is polled.
            await app.Until(() => photos.Items.Count() == 1);

            Assert.Equal(new[] { cat.Id }, photos.Items.Select(p => p.Id));
            // The server's album keeps only cat, so the delete reached the server and did not only
            // change the list.
            Assert.Equal(new[] { cat.Id }, album.Pictures);
        }

        /// <summary>Pages are numbered alike on both sides: the second page follows the first.</summary>
        [Fact]
        public async Task ListsLoadPageByPage()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            for (var i = 1; i <= 80; i++)
                app.Store.Create(me, false, "Album " + i, null, false);
            await app.Do("run NavigateToView PhotoBoxViewModel", "open Albums");
            var albums = app.Top<Families.Core.ViewModels.AlbumListViewModel>();
            // The first page holds 75 of the 80 albums.
            Assert.Equal(75, albums.Items.Count());

            // After "more Items", all 80 are expected from Album 80 down to Album 1, so the second
            // page adds the last five with no gap or repeat.
            await app.Do("more Items");

            Assert.Equal(Enumerable.Range(1, 80).Reverse().Select(i => "Album " + i), albums.Items.Select(a => a.Name));
        }

        [Fact]
        public async Task APhotoTheServerKeepsIsNotDeleted()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var album = app.Store.Create(me, false, "Home", null, false);
            var cat = app.Store.Upload(me, album.Id, false, "cat.jpg", "image/jpeg", PhotoApp.Jpeg);
            await app.Do("run NavigateToView PhotoBoxViewModel", "open Photos");
            var photos = app.Top<PhotosViewModel>();
            // Deleted meanwhile from another device: the server answers 404.
            app.Store.DeleteDocument(me, cat.Id);

            // The same two answers as above choose delete and then confirm it.
            await app.Do("run DisplayActions Items.1", "answer 1", "answer 1");
            // The toast comes after a delay the screen does not see, so Toasts is polled. It
            // starts empty because each start clears it.
            await app.Until(() => Acr.UserDialogs.UserDialogs.Toasts.Count > 0);

            Assert.Equal(new[] { "This photo does not exist" }, Acr.UserDialogs.UserDialogs.Toasts);
        }
    }
}
