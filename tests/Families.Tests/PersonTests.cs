/*
 * Drives the sample family through the person page with FamiliesApp's text commands, then checks
 * both the screen and rows read straight from the SQLite file. OpenForEditing, Stored and Enter
 * are the shared steps: open a person in edit mode, read a person past the app's cache, and fill a
 * popup's entry. Each test builds its own app, often changing the sample file through the write
 * callback before start-up. Each test disposes the app, so the next test starts on a fresh folder
 * and device.
 */
using System.Linq;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>The person page and the rules it rests on: relationships, the counters of new people and marriages, deleting and unlinking.</summary>
    public class PersonTests
    {
        /// <summary>Opens the person shown as <paramref name="name"/> on the family page (of the sample's home couple, for a new app), in edit mode.</summary>
        internal static FamiliesApp OpenForEditing(string name, FamiliesApp app = null)
        {
            // A null app means a fresh start: the launch screen lists the file, so it is tapped
            // first to reach the family page, and only then can a name be tapped.
            if (app == null)
            {
                app = new FamiliesApp();
                app.Do("tap", "family");
            }
            // Number takes the first line holding the name and the last bracketed number before
            // it, so the name must first appear on the person's own row.
            app.Do("tap", name);
            // Edit must land on PersonView; otherwise the helper fails the calling test here,
            // before any edit is tried.
            app.Do("tap", SR.Get("Edit"));
            Assert.IsType<PersonView>(app.Page);
            return app;
        }

        /// <summary>The person as the file holds it (GetPerson answers from a cache).</summary>
        internal static Person Stored(int idir)
        {
            // Reads tblIR directly, so the test sees what was written to the file rather than a
            // person the app keeps in memory. A missing row gives null, which the delete test
            // relies on.
            return AppContext.DB.Query<Person>("SELECT * FROM tblIR WHERE IDIR = ?", idir).SingleOrDefault();
        }

        /// <summary>Types into the entry of the popup shown and confirms it.</summary>
        internal static void Enter(FamiliesApp app, string text)
        {
            // The entry is found as the first line holding a quote mark, so this works only while
            // the popup shows one quoted entry.
            app.Do("type", "\"", text);
            app.Do("tap", SR.Get("OK"));
        }

        [Fact]
        public void EditsOfNameIdsAlternateNamesAndRelationshipReachTheFile()
        {
            using (var app = OpenForEditing("John"))
            {
                // Entries show their text in quotes, so "John" with its quotes picks the name
                // entry by its current value.
                app.Do("tap", SR.Get("Name"));
                app.Do("type", "\"John\"", "Jack");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", SR.Get("UserID"));
                Enter(app, "U-42");
                app.Do("tap", SR.Get("Gender"));
                app.Do("tap", SR.Get("Female"));
                // A gender change asks first. Answering No keeps the stored gender, which the
                // check on the file below expects to be 0.
                Assert.Contains(SR.Get("ConfirmChangeGender"), app.Text);
                app.Answer(SR.Get("No"));
                app.Do("tap", SR.Get("AlternateNames"));
                // Add is a format with one slot. Filling it with an empty string and trimming
                // gives the bare button label.
                app.Do("tap", string.Format(SR.Get("Add"), "").Trim());
                // A new alternate name starts as an empty entry, shown as a pair of quotes.
                app.Do("type", "\"\"", "Johnny");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", "Johnny");
                app.Do("type", "\"Johnny\"", "Jon");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", string.Format(SR.Get("Add"), "").Trim());
                app.Do("type", "\"\"", "Jake");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", "Jake");
                // Saving Jake emptied removes that alternate name: after back it is gone from the
                // screen, and from tblNX below.
                app.Do("type", "\"Jake\"", "");
                app.Do("tap", SR.Get("Save"));
                app.Run("back");
                Assert.DoesNotContain("Jake", app.Text);
                // Relationship runs after an OK. John becomes the target, so the row shows his
                // relationship to IDIR 1, and GetRelationshipTarget returns 1.
                app.Do("tap", SR.Get("Relationship"));
                app.Answer(SR.Get("OK"));
                Assert.Contains(SR.Get("Name") + " | Jack SMITH", app.Text);
                Assert.Contains(SR.Get("AlternateNames") + " | Jon", app.Text);
                Assert.Contains(SR.Get("Relationship") + " | " + Relationship.GetRelationship(1), app.Text);

                var john = Stored(1);
                // Gender is stored as a byte, so the expected 0 is cast to byte for Assert.Equal
                // to compare equal.
                Assert.Equal(new object[] { "Jack", "U-42", (byte)0 }, new object[] { john.GivenName, john.UserRef, john.Gender });
                // Ordered by OrderX, the renamed Jack row comes first, then Jon. The emptied Jake
                // has no row.
                Assert.Equal(new[] { "Jack", "Jon" }, AppContext.DB.Query<NameRecord>("SELECT * FROM tblNX WHERE IDIR = 1 ORDER BY OrderX").Select(n => n.GivenName));
                Assert.Equal(1, Relationship.GetRelationshipTarget());
            }
        }

        [Fact]
        public void NeverMarriedIsLockedInAReadOnlyFile()
        {
            using (var app = new FamiliesApp("family.sqlite", path =>
            {
                FamiliesApp.BuildSample(path);
                using (var db = new SQLite.SQLiteConnection(path))
                    db.Execute("UPDATE tblIR SET NeverMarried = 1 WHERE IDIR = 3");
            }))
            {
                // The file's actions menu offers DisableUpdates, which is answered before the file
                // is opened.
                app.Do("actions", "family");
                app.Answer(SR.Get("DisableUpdates"));
                app.Do("tap", "family");
                app.Do("tap", "Robert");
                app.Do("tap", "Robert");

                // The NeverMarried value still shows as (on), but no "[N] (on)" row exists, so the
                // switch has no number to tap in a read-only file.
                Assert.Contains(SR.Get("NeverMarried") + " | (on)", app.Text);
                Assert.DoesNotMatch(@"\[\d+\] \(on\)", app.Text);
            }
        }

        [Fact]
        public void RelationshipsToRobertAreCalculatedAndWritten()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                // The callback answers false for every call. Robert is IDIR 3.
                Relationship.Calculate(3, (title, number) => false);
                var db = AppContext.DB;
                // Exactly one Self row is written, for the person the run started from.
                Assert.Equal(3, db.Query<Relationship>("SELECT * FROM Relationship WHERE RelKind = ?", (int)Relationship.Kind.Self).Single().IDIR);
                // ToDictionary throws on a duplicate key, so this also checks that each person has
                // at most one non-Self row.
                var written = db.Query<Relationship>("SELECT * FROM Relationship WHERE RelKind <> ?", (int)Relationship.Kind.Self).ToDictionary(r => r.IDIR);
                // Robert's parents are one generation up, his grandparents two, all by blood.
                foreach (var (idir, generations) in new[] { (3, 0), (1, 1), (2, 1), (4, 2), (5, 2) })
                {
                    // Robert himself has a Blood row with 0 generations besides his Self row. D1
                    // stays 0 for all; D2 counts generations, e.g. (4, 2) means IDIR 4 is two up.
                    Assert.Equal(Relationship.Kind.Blood, written[idir].RelKind);
                    Assert.Equal(new[] { 0, generations }, new[] { written[idir].D1, written[idir].D2 });
                }
                Assert.Equal(3, Relationship.GetRelationshipTarget());
                // Grandparents 4 and 5 stand at the same distance, yet must get different
                // relationship texts.
                Assert.NotEqual(Relationship.GetRelationship(4), Relationship.GetRelationship(5));
            }
        }

        [Fact]
        public void ARelationshipRunThatFailsIsTold()
        {
            // George's parents' couple names a father the file lacks.
            using (var app = new FamiliesApp("family.sqlite", path =>
            {
                FamiliesApp.BuildSample(path);
                using (var db = new SQLite.SQLiteConnection(path))
                {
                    // Couple 3 names husband 9, who has no row in tblIR, and tblCR makes IDIR 4
                    // its child.
                    db.Execute("INSERT INTO tblMR (ID, IDMR, IDIRHusb) VALUES (4, 3, 9)");
                    db.Execute("INSERT INTO tblCR (IDCR, IDMR, IDIR) VALUES (3, 3, 4)");
                }
            }))
            {
                app.Do("tap", "family");
                app.Do("tap", "John");
                app.Do("tap", SR.Get("Relationship"));
                app.Answer(SR.Get("OK"));
                // The failure comes up as an Error dialog. Once it is dismissed with OK, the
                // person page is still shown.
                Assert.Contains(SR.Get("Error"), app.Text);
                app.Answer(SR.Get("OK"));
                Assert.IsType<PersonView>(app.Page);
            }
        }

        [Fact]
        public void EachNewPersonAndMarriageTakesTheNextNumberOfItsCounter()
        {
            // The marriage counter row is found by IDMR 0, whatever its row ID.
            using (var app = new FamiliesApp("family.sqlite", path =>
            {
                FamiliesApp.BuildSample(path);
                using (var connection = new SQLite.SQLiteConnection(path))
                    connection.Execute("UPDATE tblMR SET ID = 9 WHERE IDMR = 0");
            }))
            {
                app.Do("tap", "family");
                // Because the app is passed in, OpenForEditing skips the fresh start and only taps
                // John and Edit.
                OpenForEditing("John", app);
                foreach (var given in new[] { "Ann", "Beth" })
                {
                    // Each pass adds a new wife for John as a new person, with the spouse text
                    // picked through GetForGender.
                    app.Do("tap", "(add)");
                    app.Answer(SR.GetForGender("XAddSpouse", false));
                    app.Answer(SR.Get("AddNewPerson"));
                    app.Do("type", "\"\"", given);
                    app.Do("tap", SR.Get("Save"));
                }
                var db = AppContext.DB;
                // Worked numbers: the new people take 6 and 7, leaving 8 in the person counter.
                // The two marriages take 3 and 4, leaving 5 in the counter row even though it was
                // moved to ID 9.
                Assert.Equal(new[] { 6, 7 }, db.Query<Person>("SELECT * FROM tblIR WHERE IDIR > 5 ORDER BY IDIR").Select(p => p.IDIR));
                Assert.Equal(8, db.GetDefaultPerson().IDAR);
                Assert.Equal(new[] { 3, 4 }, db.Query<Couple>("SELECT * FROM tblMR WHERE IDIRWife > 5 ORDER BY IDIRWife").Select(c => c.IDMR));
                Assert.Equal(5, db.GetDefaultMarriage().IDMR);
                // John's preferred spouse stays Mary JONES after the two added marriages.
                Assert.Contains(SR.Get("PreferredSpouse") + " | Mary JONES", app.Text);
            }
        }

        [Fact]
        public void DeletingAndUnlinkingKeepFamiliesAndPreferencesConsistent()
        {
            using (var app = new FamiliesApp())
            {
                // George and Edith's family keeps its child John, so it stays with Edith alone.
                app.Do("tap", "family");
                app.Do("tap", "George");
                OpenForEditing("George", app);
                // The trash menu offers DeletePerson. Yes confirms it, and the app returns to the
                // family page.
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("DeletePerson"));
                app.Answer(SR.Get("Yes"));
                Assert.IsType<FamilyView>(app.Page);
                Assert.Null(Stored(4));
                // Marriage 2 keeps wife 5 with husband 0 and stays her preferred marriage.
                Assert.Equal(new[] { 0, 5 }, new[] { AppContext.DB.GetMarriage(2).IDIRHusb, AppContext.DB.GetMarriage(2).IDIRWife });
                Assert.Equal(2, Stored(5).IDMRPref);

                app.Do("tap", "John");
                OpenForEditing("John", app);
                app.Do("tap", "(trash)");
                // Two trash passes: the first cuts John from his parents, the second from his
                // wife.
                app.Answer(SR.Get("UnlinkFromParents"));
                app.Answer(SR.Get("Yes"));
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("UnlinkFromWife"));
                app.Answer(SR.Get("Yes"));
                var john = Stored(1);
                // John's parents and preferred-marriage links become 0 and his tblCR rows are
                // gone. Marriage 1 keeps wife 2 alone and stays her preference.
                Assert.Equal(new[] { 0, 0 }, new[] { john.IDMRParents, john.IDMRPref });
                Assert.Empty(AppContext.DB.Query<Child>("SELECT * FROM tblCR WHERE IDIR = 1"));
                Assert.Equal(new[] { 0, 2 }, new[] { AppContext.DB.GetMarriage(1).IDIRHusb, AppContext.DB.GetMarriage(1).IDIRWife });
                Assert.Equal(1, Stored(2).IDMRPref);
            }
        }
    }
}
