/*
 * Checks the family files page through the text screen: the launch file being copied into the
 * documents folder and listed, then opening, renaming, deleting and sending it, and the read-only
 * setting kept in both the app's preferences and the file's tblHR. Each test gets a fresh
 * temporary device from FamiliesApp. Some pass a write callback that builds a different launch
 * file, and each inspects the files on disk or AppContext afterwards. Files that SQLite refuses or
 * that lack the expected tables stay closed, with a message.
 */
using System.IO;
using System.Linq;
using Android.Content;
using SQLite;
using Xunit;

namespace Families.Tests
{
    /// <summary>The start and the family files page: importing, listing, opening and managing the files.</summary>
    public class FamilyFilesTests
    {
        /// <summary>
        /// The launch file is imported here; the list and DatabaseName show it by name without the
        /// .sqlite extension.
        /// </summary>
        private static string FamilyFile { get { return Path.Combine(AppContext.DocumentsRoot, "family.sqlite"); } }

        [Fact]
        public void LaunchFileIsImportedAndListed()
        {
            using (var app = new FamiliesApp())
            {
                Assert.True(File.Exists(FamilyFile));
                Assert.IsType<FamilyFilesView>(app.Page);
                // Each list row shows its number in brackets, then the name and an actions item.
                Assert.Matches(@"\[\d+\] family \(actions\)", app.Text);
            }
        }

        [Fact]
        public void OpeningAFileOfATakenNameKeepsTheDocumentUntilOk()
        {
            using (var app = new FamiliesApp())
            {
                // Marks the imported document, then relaunches with the untouched sample of the
                // same name: with no dialog answered, the document keeps the mark and is not
                // overwritten.
                using (var db = new SQLiteConnection(FamilyFile))
                    db.Execute("CREATE TABLE edited (x)");
                app.Restart(Path.Combine(app.Folder, "family.sqlite"));
                using (var db = new SQLiteConnection(FamilyFile))
                    Assert.Equal(1, db.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE name = 'edited'"));
            }
        }

        [Fact]
        public void ARecreatedActivityLoadsTheApplication()
        {
            using (var app = new FamiliesApp())
            {
                var old = Xamarin.Forms.Platform.Android.FormsAppCompatActivity.LoadedApplication;
                // Passing a bundle starts the activity as if it were recreated; a new Application
                // object is loaded and the files page is shown again.
                app.Restart(null, new Android.OS.Bundle());
                Assert.NotSame(old, Xamarin.Forms.Platform.Android.FormsAppCompatActivity.LoadedApplication);
                Assert.IsType<FamilyFilesView>(app.Page);
            }
        }

        [Fact]
        public void OpeningTheFileShowsTheHomeCouplesFamily()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                Assert.IsType<FamilyView>(app.Page);
                Assert.Equal("family", AppContext.DatabaseName);
                // The sample's home couple is couple 1, whose family shows these five names.
                Assert.Equal(1, AppContext.CurrentCouple.IDMR);
                foreach (var name in new[] { "John", "Mary", "Robert", "George", "Edith" })
                    Assert.Contains(name, app.Text);
            }
        }

        [Fact]
        public void RenameMovesTheFileButRefusesATakenOrEmptyName()
        {
            using (var app = new FamiliesApp())
            {
                // A copy named other makes that name taken, so the loop tries a taken name, a
                // blank one and finally a free one.
                File.Copy(FamilyFile, Path.Combine(AppContext.DocumentsRoot, "other.sqlite"));
                foreach (var name in new[] { "other", " ", "Smiths" })
                {
                    app.Do("actions", "family");
                    app.Answer(SR.Get("Rename"));
                    app.Do("type", "\"family\"", name);
                    app.Do("tap", SR.Get("OK"));
                    // Both refused names leave family.sqlite in place and a dialog to dismiss with
                    // OK; only the blank name shows the prompt text.
                    if (name != "Smiths")
                    {
                        Assert.True(File.Exists(FamilyFile));
                        if (name == " ")
                            Assert.Contains("Enter a new name for the family file.", app.Text);
                        app.Answer(SR.Get("OK"));
                    }
                }
                Assert.False(File.Exists(FamilyFile));
                Assert.True(File.Exists(Path.Combine(AppContext.DocumentsRoot, "Smiths.sqlite")));
                Assert.Matches(@"\[\d+\] Smiths \(actions\)", app.Text);
            }
        }

        [Fact]
        public void DeleteRemovesTheFileOnceConfirmed()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("actions", "family");
                app.Answer(SR.Get("Delete"));
                // No keeps the file; only the second pass, answered Yes, removes it and its row.
                app.Answer(SR.Get("No"));
                Assert.True(File.Exists(FamilyFile));
                app.Do("actions", "family");
                app.Answer(SR.Get("Delete"));
                app.Answer(SR.Get("Yes"));
                Assert.False(File.Exists(FamilyFile));
                Assert.DoesNotContain("family", app.Text);
            }
        }

        [Fact]
        public void ReadOnlyIsKeptInTheSettingsAndOpensTheFileReadOnly()
        {
            using (var app = new FamiliesApp())
            {
                // Shared preferences sit under the device folder; the read-only list is checked
                // there as a string entry holding the file's name.
                var preferences = Path.Combine(Android.App.Application.DeviceFolder, "data/data/families/shared_prefs/families_preferences.xml");
                app.Do("actions", "family");
                app.Answer(SR.Get("DisableUpdates"));
                Assert.Contains(">family</string>", File.ReadAllText(preferences));
                app.Do("tap", "family");
                Assert.True(AppContext.DB.ReadOnly);
                app.Run("back");
                app.Do("actions", "family");
                app.Answer(SR.Get("EnableUpdates"));
                Assert.Empty(AppContext.AppSettings.ReadOnlyFiles);
                Assert.DoesNotContain(">family</string>", File.ReadAllText(preferences));
            }
            // A file the PC marked read-only stays so: it offers no toggle.
            using (var app = new FamiliesApp("family.sqlite", path =>
            {
                FamiliesApp.BuildSample(path);
                using (var connection = new SQLiteConnection(path))
                    connection.Execute("INSERT INTO tblHR (Item, Setting) VALUES ('FAMILIES_READONLY', '1')");
            }))
            {
                app.Do("actions", "family");
                Assert.DoesNotContain(SR.Get("DisableUpdates"), app.Text);
                app.Run("back");
                app.Do("tap", "family");
                Assert.True(AppContext.DB.ReadOnly);
            }
        }

        [Fact]
        public void SendHandsTheFileToAnotherApp()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("actions", "family");
                app.Answer(SR.Get("SendFileTo") + " ...");
                // Send records exactly one started intent, an ActionSend carrying the document's
                // file URI.
                var intent = Android.App.Application.StartedIntents.Single();
                Assert.Equal(Intent.ActionSend, intent.Action);
                Assert.Contains("=file://" + FamilyFile, intent.ToString());
            }
        }

        [Fact]
        public void AFileDatabaseRefusesIsNotOpenedAndTheMessageSaysWhy()
        {
            using (var app = new FamiliesApp("notes.sqlite", path => File.WriteAllText(path, "not a family file")))
            {
                // Plain text is refused as a database, so DB stays null, the files page stays up
                // and the message carries the database's own reason.
                app.Do("tap", "notes");
                Assert.IsType<FamilyFilesView>(app.Page);
                Assert.Null(AppContext.DB);
                Assert.Contains("-- " + SR.Get("InvalidFamilyFile") + ": file is not a database", app.Text);
            }
            using (var app = new FamiliesApp("old.sqlite", path =>
            {
                using (var connection = new SQLiteConnection(path))
                {
                    // A file whose only table is a tblHR with a Version row opens as SQLite but is
                    // reported as incomplete, and DB stays null.
                    connection.Execute("CREATE TABLE tblHR (Item TEXT PRIMARY KEY, Setting TEXT)");
                    connection.Execute("INSERT INTO tblHR VALUES ('Version', '9.0')");
                }
            }))
            {
                app.Do("tap", "old");
                Assert.Null(AppContext.DB);
                Assert.Contains("appears to be incomplete", app.Text);
            }
        }
    }
}
