/*
 * Drives the app through its text screen to add, open and delete bookmarks, checking each step
 * against the rows of tblHB, and checks that every page's help text builds an HTML table. Commands
 * pick items by their shown text, so the tests rely on the sample file's people and couples.
 */
using System.Linq;
using System.Reflection;
using Families.Data;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Families.Tests
{
    /// <summary>Bookmarks, and each page's help.</summary>
    public class BookmarkTests
    {
        /// <summary>
        /// Reads the stored bookmarks on a connection of its own as [IDIR, IDMR] pairs in IDHB
        /// order, skipping rows whose two links are both zero; a file with no such rows gives an
        /// empty array.
        /// </summary>
        private static int[][] Bookmarks()
        {
            using (var file = new SQLiteConnection(AppContext.DB.DatabasePath))
                return file.Query<Bookmark>("SELECT * FROM tblHB WHERE IDIR <> 0 OR IDMR <> 0 ORDER BY IDHB").Select(b => new[] { b.IDIR, b.IDMR }).ToArray();
        }

        [Fact]
        public void BookmarksAreAddedVisitedAndDeletedAndHelpShowsThePagesText()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                var db = AppContext.DB;
                app.Do("tap", "(bookmark)");
                // The sample already holds a bookmark to person 4, so opening it lands on that
                // person's family, couple 2.
                app.Do("tap", db.GetPerson(4).ToString(true));
                Assert.IsType<FamilyView>(app.Page);
                Assert.Equal(2, AppContext.CurrentCouple.IDMR);

                app.Do("tap", "(home)");
                app.Do("tap", "(bookmark)");
                app.Do("tap", "(add)");
                // Adding from the home couple's page stores the pair [1, 1] beside the existing
                // [4, 2], in this IDHB order.
                Assert.Equal(new[] { new[] { 1, 1 }, new[] { 4, 2 } }, Bookmarks());
                Assert.Contains(db.GetPerson(1).ToString(true) + " & " + db.GetPerson(2).ToString(true), app.Text);
                app.Do("actions", db.GetPerson(1).ToString(true));
                app.Answer(SR.Get("Delete"));
                Assert.Equal(new[] { new[] { 4, 2 } }, Bookmarks());
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                Assert.Empty(Bookmarks());
                Assert.DoesNotContain(db.GetPerson(4).ToString(true), app.Text);

                app.Do("tap", "Help");
                Assert.IsType<HelpView>(app.Page);
                Assert.Contains(SR.Get("Help_BookmarksListView").Split('\n')[0].Trim(), app.Text);
                app.Do("tap", SR.Get("Done"));
                Assert.IsType<BookmarksView>(app.Page);
            }
        }

        [Fact]
        public void EachPagesHelpTextOpensAsATable()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                // Keeps every Help_ resource name for which SR.Get returns something other than
                // the name itself; HelpView is then given the name without its five-letter Help_
                // prefix.
                var names = typeof(FamiliesShared.Droid.Resource.String).GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Select(f => f.Name).Where(n => n.StartsWith("Help_") && SR.Get(n) != n).ToList();
                Assert.NotEmpty(names);
                foreach (var name in names)
                {
                    var html = ((HtmlWebViewSource)((WebView)((StackLayout)new HelpView(name.Substring(5)).Content).Children[0]).Source).Html;
                    Assert.True(html.Contains("<tr><td><strong>"), name);
                }
            }
        }
    }
}
