/*
 * Exercises the marriage page and its children list through the scripted app and checks the tblMR,
 * tblCR, person and setting values the edits leave in the file. One test edits status, end date
 * and user reference, adds a daughter, reorders the children and sets a relation to the father;
 * one locks the file with DisableUpdates and expects no on/off switch; one gives a person without
 * a marriage one and makes it the startup family.
 */
using System.Linq;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>The marriage page, its children and the startup family.</summary>
    public class MarriageTests
    {
        [Fact]
        public void MarriageAndChildEditsReachTheFile()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                // The marriage date row leads through Edit to MarriageView for couple 1.
                app.Do("tap", "15 Jun 1955");
                app.Do("tap", SR.Get("Edit"));
                Assert.IsType<MarriageView>(app.Page);
                app.Do("tap", SR.Get("Status"));
                app.Do("tap", "Divorced");
                app.Do("tap", SR.Get("EndDate"));
                PersonTests.Enter(app, "1970");
                app.Do("tap", SR.Get("UserID"));
                PersonTests.Enter(app, "M-1");
                app.Do("tap", "(add)");
                app.Answer(SR.Get("AddChild"));
                app.Answer(SR.Get("LinkExistingDaughter"));
                // Picker rows put the surname right after a closing bracket.
                Assert.Contains("] Jones", app.Text);
                app.Do("tap", "Jones");
                // Tapping the surname lists that person; backing out twice leaves without linking,
                // so tblCR gains only the new daughter.
                Assert.Contains("JONES, Mary", app.Text);
                app.Run("back", "back");
                app.Do("tap", "(add)");
                app.Answer(SR.Get("AddChild"));
                app.Answer(SR.Get("AddNewDaughter"));
                app.Do("type", "\"\"", "Susan");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", SR.Get("SortChildren"));
                // One down-arrow tap on the sort page swaps the two children, so after Save OrderX
                // puts the new daughter, person 6, before person 3.
                app.Do("tap", "(downarrow)");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", "Robert");
                app.Do("tap", SR.Get("RelationToFather"));
                app.Do("tap", "Adopted");
                Assert.Contains(SR.Get("RelationToFather") + " | Adopted", app.Text);
                app.Run("back");

                var couple = AppContext.DB.Query<Couple>("SELECT * FROM tblMR WHERE IDMR = 1").Single();
                Assert.Equal(new[] { "Divorced", "1970", "M-1" }, new[] { couple.Status, Date.FormatDate(couple.MarEndD, false), couple.UserRef });
                var children = AppContext.DB.Query<Child>("SELECT * FROM tblCR WHERE IDMR = 1 ORDER BY OrderX");
                Assert.Equal(new[] { 6, 3 }, children.Select(c => c.IDIR));
                // children is ordered by OrderX, so index 1 is person 3, whose father relation was
                // set to Adopted.
                Assert.Equal("Adopted", children[1].DadRelationship.CPRelation);
                Assert.InRange(app.Text.IndexOf("Susan SMITH"), 0, app.Text.IndexOf("Robert SMITH"));
            }
        }

        [Fact]
        public void ThePreferredChildIsLockedInAReadOnlyFile()
        {
            using (var app = new FamiliesApp(write: path =>
            {
                // Adds person 103 as a child of couple 1 with PrefChild 0 before the app opens the
                // file.
                FamiliesApp.BuildSample(path);
                using (var db = new SQLite.SQLiteConnection(path))
                {
                    db.Execute("INSERT INTO tblIR (IDIR, Surname, GivenName, Gender, IDMRParents) VALUES (103, 'Smith', 'Susan', 1, 1)");
                    db.Execute("INSERT INTO tblCR (IDCR, IDMR, IDIR, OrderX, PrefChild) VALUES (3, 1, 103, 1, 0)");
                }
            }))
            {
                app.Do("actions", "family");
                app.Answer(SR.Get("DisableUpdates"));
                app.Do("tap", "family");
                app.Do("tap", "15 Jun 1955");
                app.Do("tap", "Susan");

                // No row may show a bracketed number followed by an (on) or (off) switch, so the
                // read-only file offers no preferred-child toggle.
                Assert.DoesNotMatch(@"\[\d+\] \((on|off)\)", app.Text);
            }
        }

        [Fact]
        public void ASingleParentsMarriageIsCreatedAndMadeTheStartupFamily()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "Robert");
                app.Do("tap", SR.Get("AddMarriageInformation"));
                Assert.IsType<MarriageView>(app.Page);
                Assert.Contains(SR.Get("ID") + " | 3", app.Text);
                app.Do("tap", "(add)");
                app.Answer(SR.Get("SetStartupFamily"));
                // Making it the startup family stores 3 in both IDMRHead and IDIRHead and in
                // person 3's IDMRPref.
                Assert.Equal(new[] { "3", "3" }, new[] { AppContext.DB.GetSetting("IDMRHead"), AppContext.DB.GetSetting("IDIRHead") });
                Assert.Equal(3, PersonTests.Stored(3).IDMRPref);
                Assert.Equal(4, AppContext.DB.GetDefaultMarriage().IDMR);

                app.Run("back");
                app.Do("tap", "Info");
                Assert.IsType<InfoView>(app.Page);
                Assert.Contains("-- " + SR.Get("Marriage"), app.Text);
            }
        }
    }
}
