/*
 * Drives the family, pedigree, descendant and timeline pages through the scripted FamiliesApp
 * harness and checks both what is drawn and what reaches the file. Each test opens a fresh app
 * over the sample file, sometimes extended by WithSecondWifeAndParents, and taps "family" first to
 * reach the family view. Taps, long presses, typing and action-sheet answers then change the
 * current couple or person, which is read back through AppContext. Stored rows are read over
 * separate SQLite connections (ReadCouple, PersonTests.Stored, the tblHL query). Relationship
 * labels are only asserted after Relationship.Calculate has run for a root person.
 */
using System.Linq;
using Families.Data;
using SQLite;
using Xunit;

namespace Families.Tests
{
    /// <summary>The family view, the pedigree, descendant and timeline views and their bottom toolbar, with the history.</summary>
    public class FamilyViewTests
    {
        /// <summary>
        /// The sample, with John's second wife Ann (couple 101), a second parent set for John
        /// (William, couple 102) and a picture of John.
        /// </summary>
        private static void WithSecondWifeAndParents(string path)
        {
            // The sample is built first so the inserted rows can point at its person 1 and its
            // IDMS 1; sqlite3_exec runs the whole multi-statement script in one call, and the
            // assertion expects SQLite's success code 0.
            FamiliesApp.BuildSample(path);
            using (var connection = new SQLiteConnection(path))
            {
                string error;
                // Person 101 is the wife in couple 101, where person 1 is husband with HusbOrder
                // 1. Couple 102 has person 102 as husband and no wife (IDIRWife 0), and the tblCR
                // row makes person 1 its child, giving him a second parent set. The Images table
                // is created only if absent, and the tblBR row ties image 101 to person 1 with
                // PicPref 1.
                Assert.Equal(0, SQLitePCL.raw.sqlite3_exec(connection.Handle, @"
                    INSERT INTO tblIR (IDIR, Surname, GivenName, Gender, IDMRPref) VALUES (101, 'Taylor', 'Ann', 1, 101), (102, 'Smith', 'William', 0, 102);
                    INSERT INTO tblMR (IDMR, IDIRHusb, HusbOrder, HusbSurname, HusbGivenName, IDIRWife, WifeSurname, WifeGivenName, IDMS) VALUES
                      (101, 1, 1, 'Smith', 'John', 101, 'Taylor', 'Ann', 1), (102, 102, 0, 'Smith', 'William', 0, '', '', 1);
                    INSERT INTO tblCR (IDMR, IDIR) VALUES (102, 1);
                    CREATE TABLE IF NOT EXISTS Images (ImageId INTEGER PRIMARY KEY AUTOINCREMENT, Image BLOB, Thumbnail BLOB);
                    INSERT INTO Images (ImageId, Image) VALUES (101, X'89504E470D0A1A0A0000000D49484452000000010000000108060000001F15C4890000000D49444154789C6360F8CFC0F01F0005000201E2A5D9C90000000049454E44AE426082');
                    INSERT INTO tblBR (IDIR, IDType, PicType, PicPref, ImageId) VALUES (1, 0, 0, 1, 101);", out error));
            }
        }

        /// <summary>
        /// Uses its own connection on the app's database path, so the value comes from the file
        /// rather than from objects the app holds; Single throws when no row has that IDMR.
        /// </summary>
        private static Couple ReadCouple(int idmr)
        {
            using (var file = new SQLiteConnection(AppContext.DB.DatabasePath))
                return file.Query<Couple>("SELECT * FROM tblMR WHERE IDMR = ?", idmr).Single();
        }

        [Fact]
        public void AnUnmarriedPersonHasTheStepParentOfAParentsOtherMarriage()
        {
            // Relationships are computed from person 3, a child of couple 1. Person 101 is married
            // to his father in couple 101 but is not his parent, so the expected label is the
            // step-parent term in its false-gender form.
            using (var app = new FamiliesApp(write: WithSecondWifeAndParents))
            {
                app.Do("tap", "family");
                // Calculate must run before GetRelationship is read; its callback answers false
                // for every title and number.
                Relationship.Calculate(3, (title, number) => false);
                Assert.Equal(SR.GetForGender("XStepParent", false), Relationship.GetRelationship(101));
            }
        }

        [Fact]
        public void FamilyViewShowsTheFamilyMovesAddsLinksAndSwitches()
        {
            using (var app = new FamiliesApp(write: WithSecondWifeAndParents))
            {
                app.Do("tap", "family");
                var db = AppContext.DB;
                var john = db.GetPerson(1);
                var marriage = db.GetMarriage(1);
                // Couple 1 shows husband and wife in ToString(true) form, his parents 4 and 5 and
                // child 3 by display name, his birth line with the lower-cased Born label, and the
                // marriage date joined to its place by " - ".
                foreach (var text in new[] { john.ToString(true), db.GetPerson(2).ToString(true), db.GetPerson(4).DisplayName, db.GetPerson(5).DisplayName,
                    db.GetPerson(3).DisplayName, SR.Get("Born").ToLower() + " " + Date.FormatDate(john.BirthD, false),
                    Date.FormatDate(marriage.MarD, false) + " - " + marriage.Location })
                    Assert.Contains(text, app.Text);

                // A parent moves to the parents' family, where John has children (+) and everyone a relationship to John.
                Relationship.Calculate(1, (title, number) => false);
                // Tapping his father makes couple 2 current; there person 1 is listed as a child
                // with a trailing "+" because he has children of his own, and tapping that entry
                // brings couple 1 back.
                app.Do("tap", db.GetPerson(4).DisplayName);
                Assert.Equal(2, AppContext.CurrentCouple.IDMR);
                Assert.Contains(john.DisplayName + "+", app.Text);
                // Calculate(1) ran before the move, so person 4's label must exist and be drawn.
                Assert.NotEmpty(Relationship.GetRelationship(4));
                Assert.Contains(Relationship.GetRelationship(4), app.Text);
                Assert.Contains(SR.Get("Died").ToLower() + " " + Date.FormatDate(db.GetPerson(4).DeathD, false), app.Text);
                app.Do("tap", john.DisplayName + "+");
                Assert.Equal(1, AppContext.CurrentCouple.IDMR);

                // Mary gets a new father and Edith, linked, as her mother.
                app.Do("tap", SR.GetForGender("XAddParent", true));
                // The empty name field is addressed by its current text, two quote marks, and
                // typing gives the new father his given name.
                app.Answer(SR.Get("AddNewPerson"));
                app.Do("type", "\"\"", "Henry");
                app.Do("tap", SR.Get("Save"));
                // The father is found through the file: person 2's IDMRParents names the parents'
                // couple, whose husband must carry the typed name.
                var parents = ReadCouple(PersonTests.Stored(2).IDMRParents);
                Assert.Equal("Henry", PersonTests.Stored(parents.IDIRHusb).GivenName);
                app.Do("tap", SR.GetForGender("XAddParent", false));
                app.Answer(SR.Get("LinkExistingPerson"));
                app.Do("tap", "Brown");
                app.Do("tap", "Edith");
                Assert.IsType<FamilyView>(app.Page);
                // The linked mother goes into the same parents' couple, so father and mother share
                // one IDMR.
                Assert.Equal(5, ReadCouple(parents.IDMR).IDIRWife);
                Assert.Contains("Henry", app.Text);

                // The arrow shows John's other parents; a long press on the wife offers his other wife.
                app.Do("tap", "(arrow_down)");
                // The arrow switches person 1 to his other parent set, written to the file as
                // IDMRParents 102.
                Assert.Equal(102, PersonTests.Stored(1).IDMRParents);
                Assert.Contains(db.GetPerson(102).DisplayName, app.Text);
                // A long press on the wife lists his other wives; choosing person 101 makes couple
                // 101 current.
                app.Do("long", db.GetPerson(2).ToString(true));
                app.Do("tap", db.GetPerson(101).ToString(true));
                Assert.Equal(101, AppContext.CurrentCouple.IDMR);

                // John's portrait opens his pictures.
                app.Do("tap", "(image)");
                Assert.IsType<ImagesView>(app.Page);
            }
        }

        [Fact]
        public void MainViewsAndTheirToolbar()
        {
            // Each toolbar button is checked and then left with back, so the next one starts from
            // the family view.
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                var db = AppContext.DB;
                app.Do("tap", "(search)");
                foreach (var search in new[] { "DetailedSearch", "SurnameList", "SearchByLocation", "SearchByHashtag" })
                    Assert.Contains(SR.Get(search), app.Text);
                app.Answer(SR.Get("SurnameList"));
                Assert.IsType<SurnameIndexView>(app.Page);
                app.Run("back");
                app.Do("tap", "(more)");
                foreach (var entry in new[] { "MasterLists", "GeneralToDoList", "AllToDoList", "AddUnlinkedIndividual" })
                    Assert.Contains(SR.Get(entry), app.Text);
                app.Answer(SR.Get("MasterLists"));
                Assert.IsType<MasterListsView>(app.Page);
                app.Run("back");
                app.Do("tap", "(bookmark)");
                Assert.IsType<BookmarksView>(app.Page);
                app.Run("back");

                // The pedigree: John with his wife and parents; the arrow moves to his son, home back to John.
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("PedigreeView"));
                Assert.IsType<PedigreeView>(app.Page);
                foreach (var idir in new[] { 1, 2, 4, 5 })
                    Assert.Contains(db.GetPerson(idir).ToString(true), app.Text);
                // Arrow_left makes person 3 current and home returns to person 1.
                app.Do("tap", "(arrow_left)");
                Assert.Equal(3, AppContext.CurrentPersonId);
                app.Do("tap", "(home)");
                Assert.Equal(1, AppContext.CurrentPersonId);
                app.Do("tap", db.GetPerson(4).ToString(true));
                Assert.IsType<PersonView>(app.Page);
                app.Run("back");

                // Mary's pedigree: her empty father box adds her father.
                app.Do("tap", db.GetPerson(2).ToString(true));
                Assert.Equal(2, AppContext.CurrentPersonId);
                app.Do("tap", SR.GetForGender("XAddParent", true));
                app.Answer(SR.Get("AddNewPerson"));
                app.Do("type", "\"\"", "Henry");
                app.Do("tap", SR.Get("Save"));
                // The father is checked in the file through person 2's IDMRParents, and the
                // current couple must still be 1 after the save.
                Assert.Equal("Henry", PersonTests.Stored(ReadCouple(PersonTests.Stored(2).IDMRParents).IDIRHusb).GivenName);
                Assert.Equal(1, AppContext.CurrentCouple.IDMR);

                // The descendants of Mary, then of John through his segment.
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("DescendantView"));
                // The descendant view starts at the current person 2; tapping person 1 re-roots it
                // at him, and his child 3 is listed as "2-" followed by Util.GetNameDate.
                Assert.Contains(SR.Get("DescendantsOf") + " " + db.GetPerson(2).ToString(false), app.Text);
                app.Do("tap", db.GetPerson(1).ToString(false));
                Assert.Contains(SR.Get("DescendantsOf") + " " + db.GetPerson(1).ToString(false), app.Text);
                Assert.Contains("2-" + Util.GetNameDate(db.GetPerson(3)), app.Text);

                // John's timeline, then the family view again.
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("TimelineView"));
                Assert.IsType<TimelineView>(app.Page);
                // The line joins the true-gender form of the birth-of-child label to child 3's
                // birth date with " | ".
                Assert.Contains(SR.GetForGender("XBirthOfChild", true) + " | " + Date.FormatDate(db.GetPerson(3).BirthD, false), app.Text);
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("FamilyView"));
                Assert.IsType<FamilyView>(app.Page);
            }
        }

        [Fact]
        public void HistoryGoesBackAndForwardAndIsKeptInTheFile()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                var db = AppContext.DB;
                // Moving to couple 2 records a step; backward stops at couple 1, forward stops at
                // couple 2, so a second tap past either end changes nothing.
                app.Do("tap", db.GetPerson(4).DisplayName);
                Assert.Equal(2, AppContext.CurrentCouple.IDMR);
                app.Do("tap", "(backward)");
                Assert.Equal(1, AppContext.CurrentCouple.IDMR);
                app.Do("tap", "(backward)");
                Assert.Equal(1, AppContext.CurrentCouple.IDMR);
                app.Do("tap", "(forward)");
                Assert.Equal(2, AppContext.CurrentCouple.IDMR);
                app.Do("tap", "(forward)");
                Assert.Equal(2, AppContext.CurrentCouple.IDMR);

                // Back in the timeline shows John's timeline, with his father's death.
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("TimelineView"));
                Assert.DoesNotContain(SR.GetForGender("XDeathOfParent", true), app.Text);
                // Couple 2's timeline lacks the death-of-parent event; backward inside the
                // timeline returns to the couple-1 entry and redraws it with that event.
                app.Do("tap", "(backward)");
                Assert.Contains(SR.GetForGender("XDeathOfParent", true), app.Text);
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("FamilyView"));

                // A move after going back drops the families ahead of it.
                app.Do("tap", db.GetPerson(3).DisplayName);
                Assert.Equal(3, AppContext.CurrentPersonId);
                app.Do("tap", "(forward)");
                Assert.Equal(3, AppContext.CurrentPersonId);
                // The file's tblHL rows, read in IDHL order, name person 3 then person 1.
                using (var file = new SQLiteConnection(db.DatabasePath))
                    Assert.Equal(new[] { 3, 1 }, file.Query<HistoryRecord>("SELECT * FROM tblHL ORDER BY IDHL").Select(h => h.IDIR));

                // Reopened, the file starts at the newest family, and back goes on from there.
                app.Run("back");
                app.Do("tap", "family");
                // Reopening lands on person 3, the first of those rows, and backward then reaches
                // couple 1.
                Assert.Equal(3, AppContext.CurrentPersonId);
                app.Do("tap", "(backward)");
                Assert.Equal(1, AppContext.CurrentCouple.IDMR);

                // Back shows the person the history recorded: Mary, made the pedigree's root.
                app.Do("tap", "(selectview)");
                app.Answer(SR.Get("PedigreeView"));
                // Tapping Mary makes her the pedigree root; arrow_left moves away, and backward
                // must bring back person 2.
                app.Do("tap", "Mary JONES");
                app.Do("tap", "(arrow_left)");
                app.Do("tap", "(backward)");
                Assert.Equal(2, AppContext.CurrentPersonId);
                // Mary's name must occur no later than person 1's in the page text, placing her
                // ahead as the root.
                Assert.InRange(app.Text.IndexOf("Mary JONES"), 0, app.Text.IndexOf("John SMITH"));
            }
        }
    }
}
