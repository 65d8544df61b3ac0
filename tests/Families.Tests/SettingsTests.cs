/*
 * Drives the settings page through the app and checks that changes reach the stored preferences.
 * The first test changes values by tapping, restarts the app and reads them back from the page
 * text and from AppContext. The second sets every property in code, writes and reads the
 * preferences, and compares the two objects by their XML form.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>The settings page: its settings kept in the preferences and read back at the next start, the credits, the storage folder.</summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreKeptAndReadBackAtTheNextStart()
        {
            using (var app = new FamiliesApp())
            {
                // A device with a removable card offers it as the storage folder.
                var card = Path.Combine(Android.App.Application.DeviceFolder, "extsdcard", "Android", "data", "families", "files");
                // Only the extsdcard folder is created, and the longer card path is the value
                // expected as DocumentsRoot after the restart.
                Directory.CreateDirectory(Path.Combine(Android.App.Application.DeviceFolder, "extsdcard"));
                app.Do("tap", SR.Get("Settings"));
                Assert.IsType<SettingsView>(app.Page);
                app.Do("tap", SR.Get("Credits"));
                Assert.Contains("Xamarin.Forms", app.Text);
                app.Run("back");
                // Taps the element numbered one after the label, the switch on its row. The check
                // after the restart expects it off, so the starting data has surnames in
                // uppercase.
                app.Run("tap " + (app.Number(SR.Get("SurnamesInUppercase")) + 1));
                app.Run("tap " + (app.Number(SR.Get("DateFormat")) + 1));
                app.Do("tap", Settings.DisplayDateFormats[5]);
                app.Do("tap", SR.Get("MaximumDescendantGenerations"));
                // Types 9 into field 1, then taps element 2. The page later shows the row as
                // MaximumDescendantGenerations | 9.
                app.Run("type 1 9", "tap 2");
                // The male color control sits two elements after its label, and the answer Green
                // is later shown as <Green>.
                app.Run("tap " + (app.Number(SR.Get("Male") + " " + SR.Get("Color")) + 2));
                app.Answer("Green");
                app.Run("tap " + (app.Number(SR.Get("UseExternalStorage")) + 1));
                app.Run("back");
                Assert.IsType<FamilyFilesView>(app.Page);
                app.Restart();
                Assert.Equal(card, AppContext.DocumentsRoot);
                app.Do("tap", SR.Get("Settings"));
                // A switch renders as its label, spacing, its element number in brackets and its
                // state, so the regex accepts whatever number the row got.
                Assert.Matches(SR.Get("SurnamesInUppercase") + @"\s+\[\d+\] \(off\)", app.Text);
                Assert.Contains(Settings.DisplayDateFormats[5], app.Text);
                Assert.Contains(SR.Get("MaximumDescendantGenerations") + " | 9", app.Text);
                Assert.Contains("<Green>", app.Text);
                Assert.Contains(SR.Get("BaseFolder") + " | " + card, app.Text);
            }
        }

        [Fact]
        public void EverySettingSurvivesWritingAndReadingThePreferences()
        {
            using (var app = new FamiliesApp())
            {
                var settings = AppContext.AppSettings;
                settings.DateFormat = Settings.DateFormatType.MMMDDYYYY;
                settings.SurnameInUppercase = false;
                settings.SurnameInSlashes = true;
                settings.ShowIdAfterName = false;
                settings.DisplayIdType = Settings.IdType.FindAGrave;
                settings.OrderEventsByDate = false;
                settings.MaxCousinDistance = 7;
                settings.MaxFontSize = 20;
                settings.UseExternalStorage = true;
                settings.BaseFolder = "/card/files";
                settings.MaxDescendantGenerations = 12;
                settings.ShowHalfKids = true;
                settings.ShowShortLocations = true;
                settings.IncludeMarriedNames = true;
                settings.IncludeAlternateNames = true;
                settings.LocationSortOrder = "9,8,7,6,5,4,3,2,1";
                settings.MaleColorIndex = 10;
                settings.FemaleColorIndex = 20;
                settings.UnknownColorIndex = 3;
                settings.ToolbarColorIndex = 24;
                // Several lists hold more than one item, so a lost item or a changed order would
                // show in the comparison.
                settings.ToDoCategories = new List<string> { "Census", "Vital records" };
                settings.ToDoLocalities = new List<string> { "Chicago" };
                settings.ToDoStatuses = new List<string> { "Open" };
                settings.ToDoTypes = new List<string> { "Other" };
                settings.ToDoTagged = new List<string> { "Tagged" };
                settings.ToDoPriorities = new List<string> { "High", "Low" };
                settings.ToDoSortOrder = new List<string> { "Priority", "Category", "FileId" };
                settings.ReadOnlyFiles = new List<string> { "family" };
                Settings.Write(settings);

                // Comparing the XML text of both objects checks every serialized property at once,
                // without needing an Equals on Settings. A property that Write or Read drops or
                // alters makes the strings differ.
                var serializer = new XmlSerializer(typeof(Settings));
                var written = new StringWriter();
                var read = new StringWriter();
                serializer.Serialize(written, settings);
                serializer.Serialize(read, Settings.Read());
                Assert.Equal(written.ToString(), read.ToString());
            }
        }
    }
}
