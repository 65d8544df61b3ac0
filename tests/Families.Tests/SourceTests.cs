/*
 * Exercises source citations through the app: adding a new master source or citing an existing one
 * from a person, a marriage or an event, then editing, paging and deleting citations. Results are
 * checked in the page text and in tblSX rows read straight from the database by Citations.
 */
using System.Linq;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>Sources: the citations of a person, couple or event, and the master sources they cite.</summary>
    public class SourceTests
    {
        /// <summary>
        /// Rows come in IDSX order, so index 0 is the citation present at the start and later
        /// indexes follow the order of adding.
        /// </summary>
        private static DetailSource[] Citations()
        {
            return AppContext.DB.Query<DetailSource>("SELECT * FROM tblSX ORDER BY IDSX").ToArray();
        }

        /// <summary>Adds a source on the sources page that the row headed <paramref name="sources"/> opens: a new one, or a citation.</summary>
        private static void AddSource(FamiliesApp app, string sources, string how)
        {
            SearchTests.Tap(app, sources);
            app.Do("tap", string.Format(SR.Get("Add"), ""));
            app.Answer(SR.Get(how));
        }

        [Fact]
        public void ANewSourceIsCitedEditedPagedAndDeleted()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "John SMITH");
                // The row label carries the citation count: 1 here, and 2 after the add.
                AddSource(app, SR.Get("Sources") + " | 1", "AddNewSource");
                app.Answer(SR.Get("Unspecified"));
                Assert.IsType<MasterSourceView>(app.Page);
                SearchTests.TapCell(app, SR.Get("Name"));
                app.Do("type", "\"", "Smith family bible");
                app.Do("tap", SR.Get("OK"));
                SearchTests.Tap(app, SR.Get("Title"));
                app.Do("type", "\"\"", "Births and marriages");
                app.Do("tap", SR.Get("Save"));
                // Three backs leave the master source editor and land on the list of citations.
                app.Run("back", "back", "back");
                Assert.IsType<DetailSourceListView>(app.Page);
                Assert.Contains("Smith family bible", app.Text);
                app.Run("back");
                Assert.Contains(SR.Get("Sources") + " | 2", app.Text);
                SearchTests.Tap(app, SR.Get("Sources") + " | 2");
                var bible = AppContext.DB.GetMasterSources().Single(s => s.SrcName == "Smith family bible");
                Assert.Equal("Births and marriages", bible.SrcTitle);
                // The first citation points to master source 1, and the new one points to the
                // bible, in that order.
                Assert.Equal(new[] { 1, bible.IDSR }, Citations().Select(c => c.IDSR));

                app.Do("tap", "Smith family bible");
                SearchTests.TapCell(app, SR.Get("SuretyLevel"));
                SearchTests.Tap(app, SR.Get("ConvincingEvidence"));
                // Choosing ConvincingEvidence stores 4 in the second citation's SrcSurety.
                Assert.Equal(4, Citations()[1].SrcSurety);
                // Paging back shows the first citation, whose text holds Entry 412. Paging forward
                // returns to the new one before it is trashed.
                app.Do("tap", "(backward)");
                Assert.Contains("Entry 412", app.Text);
                SearchTests.Tap(app, "(forward)", true);
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                Assert.Equal(new[] { 1 }, Citations().Select(c => c.IDSX));
            }
        }

        [Fact]
        public void ACitationOfAMasterSourceIsForWhatItWasAddedTo()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "John SMITH");
                // Citing from the person's sources asks what the citation is for, and DeathCause
                // is chosen.
                AddSource(app, SR.Get("Sources") + " | 1", "CiteMasterSource");
                app.Answer(SR.Get("DeathCause"));
                app.Do("tap", "Springfield birth register");
                Assert.Contains("2 " + SR.Get("of") + " 2", app.Text);
                app.Run("back", "back", "back");

                // The marriage is opened by its date. Its citation is given the Marriage kind, and
                // the master source list is narrowed by typing register.
                app.Do("tap", "15 Jun 1955");
                app.Do("tap", SR.Get("Edit"));
                AddSource(app, SR.Get("Sources"), "CiteMasterSource");
                app.Answer(SR.Get("Marriage"));
                app.Do("type", "(" + SR.Get("MasterSource") + ")", "register");
                app.Do("tap", "Springfield birth register");
                Assert.IsType<DetailSourceView>(app.Page);
                app.Run("back", "back", "back");

                // From an individual event no kind is asked, because the citation belongs to that
                // event.
                app.Do("tap", "John SMITH");
                app.Do("tap", "Residence");
                AddSource(app, SR.Get("Sources"), "CiteMasterSource");
                app.Do("tap", "Springfield birth register");
                var citations = Citations();
                // Each new citation records IDIME 1 and the Type of what it was added to: death
                // cause, marriage, individual event.
                Assert.Equal((1, (byte)Database.IdType.DeathCause), (citations[1].IDIME, citations[1].Type));
                Assert.Equal((1, (byte)Database.IdType.Marriage), (citations[2].IDIME, citations[2].Type));
                Assert.Equal((1, (byte)Database.IdType.IndividualEvent), (citations[3].IDIME, citations[3].Type));
                // All four citations, the first one included, cite master source 1, the
                // Springfield birth register.
                Assert.All(citations, c => Assert.Equal(1, c.IDSR));
            }
        }
    }
}
