/*
 * Drives the signed-in app through the feed, its slideshow and comments, and the notification list
 * with typed commands, after arranging accounts, albums, photos, shares and comments directly on
 * the server's Store. Each test signs Ann in on a new device and makes other accounts with Other.
 * It then checks both the view model on top of the screen and what the Store holds afterwards. The
 * await using on the app ends the session and removes the device folder even when an assertion
 * throws.
 */
using System.Linq;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Core.ViewModels;
using Families.Core.ViewModels.Notification;
using Families.Core.ViewModels.Publication;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>What relatives publish: the feed, its slideshow and comments, and the notifications.</summary>
    public class FeedTests
    {
        [Fact]
        public async Task CommentAPhotoOfTheFeedInItsSlideshow()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            // Passing me makes Bob Ann's relative at once, before his album is shared with her.
            var bob = app.Other("Bob", me);
            var trip = app.Store.Create(bob, false, "Trip", null, false);
            var photo = app.Store.Upload(bob, trip.Id, false, "beach.jpg", "image/jpeg", PhotoApp.Jpeg);
            // The share names Ann's id, so the album reaches her feed, where the test expects it
            // as the last item.
            app.Store.Share(bob, trip.Id, false, false, new[] { me.Id }, true);
            await app.Do("run NavigateToView PublicationListViewModel");
            var feed = app.Top<PublicationListViewModel>();
            var publication = feed.Items.Last();
            Assert.Equal(new[] { photo.Id }, publication.Pictures.Select(p => p.Id));

            // Commands count items from 1, so Items.{Count} names the last item, the same
            // publication taken above: with three items it reads Items.3.
            await app.Do($"run NavigateToMemberPage Items.{feed.Items.Count()}.Poster");
            Assert.Equal(bob.Id, app.Top<MemberDetailViewModel>().Item.Id);
            // Back returns to the feed before the slideshow is opened from it.
            await app.Do("back");

            await app.Do($"run NavigateToSlideShow {publication.Id} {photo.Id}");
            Assert.Equal(photo.Id, app.Top<SlideShowViewModel>().SelectedPicture.Id);
            // The three commands run in turn, each waiting for the app to settle, so the comment
            // list is on top before the text is set and sent.
            await app.Do("run DisplayComments", "set NewComment Lovely beach", "run SendComment");

            var comments = app.Top<CommentListViewModel>();
            Assert.Equal(new[] { "Lovely beach" }, comments.Items.Select(c => c.Text));
            // The comment is also checked on the server, stored under Bob's album and photo with
            // Ann as owner.
            Assert.Contains(app.Store.CommentsOf(bob, trip.Id, photo.Id), c => c.OwnerId == me.Id && c.Text == "Lovely beach");
        }

        [Fact]
        public async Task ANotificationOpensItsTarget()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob", me);
            var trip = app.Store.Create(bob, false, "Trip", null, false);
            app.Store.Share(bob, trip.Id, false, false, new[] { me.Id }, true);
            var mine = app.Store.Create(me, false, "Home", null, false);
            var photo = app.Store.Upload(me, mine.Id, false, "cat.jpg", "image/jpeg", PhotoApp.Jpeg);
            // Ann shares her own album with Bob so that his comment on her photo gives her a
            // comment notification.
            app.Store.Share(me, mine.Id, false, false, new[] { bob.Id }, true);
            app.Store.AddComment(bob, mine.Id, photo.Id, "Cute");
            var carl = app.Other("Carl");
            app.Store.InviteByEmail(me, carl.Email);
            // Carl accepts Ann's email invitation, which gives the acceptance notification.
            app.Store.Answer(carl, app.Store.PendingInvitations(carl).Single().Id, true);
            await app.Do("run NavigateToView NotificationListViewModel");
            var notifications = app.Top<NotificationListViewModel>();
            // The expected order is the reverse of the order in which the three events were made
            // above.
            Assert.Equal(new[] { typeof(NotificationAccepted), typeof(NotificationComment), typeof(NotificationAlbum) },
                notifications.Items.Select(n => n.GetType()));

            // Each kind opens its own target: the acceptance opens Carl's member page, the comment
            // opens the photo, and the album share opens Bob's album.
            await app.Do("run NavigateToPage Items.1");
            Assert.Equal(carl.Id, app.Top<MemberDetailViewModel>().Item.Id);
            // Back puts the list on top again before the next item is opened.
            await app.Do("back", "run NavigateToPage Items.2");
            Assert.Equal(photo.Id, app.Top<PictureViewModel>().Picture.Id);
            await app.Do("back", "run NavigateToPage Items.3");
            Assert.Equal("Trip", app.Top<AlbumDetailViewModel>().Item.Name);
        }

        [Fact]
        public async Task CommentsOpenForTheShownPhotoWhenTheChosenOneIsGone()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            var bob = app.Other("Bob", me);
            var trip = app.Store.Create(bob, false, "Trip", null, false);
            var photo = app.Store.Upload(bob, trip.Id, false, "beach.jpg", "image/jpeg", PhotoApp.Jpeg);
            app.Store.Share(bob, trip.Id, false, false, new[] { me.Id }, true);
            await app.Do("run NavigateToView PublicationListViewModel");
            var publication = app.Top<PublicationListViewModel>().Items.Last();

            // Adding 1000 to the photo's id gives an id outside the publication, so the slideshow
            // selects no picture.
            await app.Do($"run NavigateToSlideShow {publication.Id} {photo.Id + 1000}");
            Assert.Null(app.Top<SlideShowViewModel>().SelectedPicture);
            // With no selected picture, DisplayComments must still open the comment list without
            // failing.
            await app.Do("run DisplayComments");

            Assert.IsType<CommentListViewModel>(app.Screen.Top);
        }
    }
}
