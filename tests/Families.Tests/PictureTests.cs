/*
 * Tests pictures, documents, audio and video attached to people and marriages. Photo writes a
 * one-colour JPEG of a given size into the test folder, and its path is set on MediaImplementation
 * as the photo to pick or take. The tests then check captions, preferred flags, thumbnail sizes
 * and deletion in the file, that a read-only file hides the preferred switch, and that documents
 * and video leave as view intents while audio opens MediaView.
 */
using System.IO;
using System.Linq;
using Android.Content;
using Families.Data;
using Plugin.Media;
using SkiaSharp;
using Xunit;

namespace Families.Tests
{
    /// <summary>Pictures (from the gallery and the camera) and the documents, audio and video of a person or a marriage.</summary>
    public class PictureTests
    {
        /// <summary>A photo of <paramref name="width"/> by <paramref name="height"/> pixels, as a JPEG file in the test's folder.</summary>
        private static string Photo(FamiliesApp app, string name, int width, int height)
        {
            var path = Path.Combine(app.Folder, name);
            using (var bitmap = new SKBitmap(width, height))
            using (var file = File.Create(path))
            {
                bitmap.Erase(SKColors.SkyBlue);
                // The bitmap is filled with one colour and encoded as JPEG at quality 90; the
                // tests look only at its size.
                bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);
            }
            return path;
        }

        [Fact]
        public void PicturesAreAddedDescribedBrowsedAndDeleted()
        {
            using (var app = PersonTests.OpenForEditing("John"))
            {
                // MediaImplementation hands back these paths: the 640x480 file for ChoosePhoto and
                // the 300x400 one for TakePhoto.
                MediaImplementation.PhotoToPick = Photo(app, "gallery.jpg", 640, 480);
                MediaImplementation.PhotoToTake = Photo(app, "camera.jpg", 300, 400);
                app.Do("tap", SR.Get("Pictures"));
                Assert.IsType<ImagesView>(app.Page);
                app.Do("tap", "(add)");
                app.Answer(SR.Get("ChoosePhoto"));
                app.Do("tap", "(add)");
                app.Answer(SR.Get("TakePhoto"));
                app.Do("tap", "(info)");
                app.Do("tap", SR.Get("Caption"));
                PersonTests.Enter(app, "At the seaside");
                // The caption goes on the second picture, the one taken, and tapping (off) makes
                // it preferred, so the stored PicPref values become 0 and 1.
                app.Do("tap", "(off)");
                app.Run("back");
                Assert.Contains("At the seaside\n", app.Text.Replace("\r", ""));
                app.Do("tap", "(backward)");
                Assert.DoesNotContain("At the seaside", app.Text);
                // The position counter opens ImageMatrixView, and tap 2 picks the second picture.
                app.Do("tap", "1 " + SR.Get("of") + " 2");
                Assert.IsType<ImageMatrixView>(app.Page);
                app.Run("tap 2");
                Assert.Contains("At the seaside", app.Text);
                app.Do("tap", "(expand)");
                Assert.IsType<ImageView>(app.Page);
                app.Run("back");

                var pictures = AppContext.DB.GetImages(1, Database.MediaIdType.Person);
                Assert.Equal(new[] { 0, 1 }, pictures.Select(p => p.PicPref));
                Assert.Equal("At the seaside", pictures[1].PicCaption);
                // The thumbnail's shorter side is 64 pixels.
                var thumbnails = pictures.Select(p => SKBitmap.Decode(AppContext.DB.GetThumbnailBlob(p.ImageId))).ToList();
                // Worked: 640x480 scaled so 480 becomes 64 gives 640*64/480 = 85.3, so 85x64;
                // 300x400 gives 64x85 the same way.
                Assert.Equal(new[] { (85, 64), (64, 85) }, thumbnails.Select(t => (t.Width, t.Height)));

                // Trash removes the shown picture, the captioned one, leaving only pictures[0].
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                Assert.Contains("1 " + SR.Get("of") + " 1", app.Text);
                Assert.Equal(pictures[0].IDBR, AppContext.DB.GetImages(1, Database.MediaIdType.Person).Single().IDBR);
                app.Run("back");
                Assert.Contains(SR.Get("Pictures") + " | 1", app.Text);
            }
        }

        [Fact]
        public void TheChoiceOfPreferredPictureIsLockedInAReadOnlyFile()
        {
            using (var app = PersonTests.OpenForEditing("John"))
            {
                MediaImplementation.PhotoToPick = Photo(app, "gallery.jpg", 640, 480);
                MediaImplementation.PhotoToTake = Photo(app, "camera.jpg", 300, 400);
                app.Do("tap", SR.Get("Pictures"));
                app.Do("tap", "(add)");
                app.Answer(SR.Get("ChoosePhoto"));
                app.Do("tap", "(add)");
                app.Answer(SR.Get("TakePhoto"));
                app.Run("back", "back", "back");
                app.Do("actions", "family");
                app.Answer(SR.Get("DisableUpdates"));
                app.Do("tap", "family");
                app.Do("tap", "John");
                app.Do("tap", SR.Get("Pictures"));
                app.Do("tap", "(info)");
                app.Do("tap", "(forward)");

                Assert.DoesNotMatch(@"\[\d+\] \((on|off)\)", app.Text);
                // Without the switch, PicPref stays as the adds left it: 1 for the first picture
                // and 0 for the second.
                Assert.Equal(new[] { 1, 0 }, AppContext.DB.GetImages(1, Database.MediaIdType.Person).Select(p => p.PicPref));
            }
        }

        [Fact]
        public void DocumentsAndVideosGoToTheDeviceAndAudioPlaysInTheApp()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "John");
                app.Do("tap", SR.Get("Documents"));
                app.Do("tap", "Will");
                app.Run("back");
                app.Do("tap", SR.Get("Audio"));
                app.Do("tap", "Interview");
                Assert.IsType<MediaView>(app.Page);
                Assert.Equal("Interview", app.Page.Title);
                app.Run("back", "back", "back");
                app.Do("tap", "15 Jun 1955");
                app.Do("tap", SR.Get("Video"));
                app.Do("tap", "Wedding");

                var media = Path.Combine(AppContext.DocumentsRoot, "Media");
                // Started intents record what left the app: the document as text/plain and the
                // video as video/mp4, both with ActionView; audio adds none because it played in
                // MediaView.
                Assert.Equal(new[] { "text/plain", "video/mp4" }, Android.App.Application.StartedIntents.Select(i => i.Type));
                Assert.All(Android.App.Application.StartedIntents, i => Assert.Equal(Intent.ActionView, i.Action));
                Assert.EndsWith(Path.Combine(media, "wedding.mp4"), Android.App.Application.StartedIntents[1].Data.ToString());
                // The video is copied under DocumentsRoot's Media folder, and the file's bytes
                // must equal the stored blob.
                Assert.Equal(AppContext.DB.GetMediaBlob(AppContext.DB.GetMedia(2, 1, Database.MediaIdType.Marriage).Single().ImageId), File.ReadAllBytes(Path.Combine(media, "wedding.mp4")));
            }
        }
    }
}
