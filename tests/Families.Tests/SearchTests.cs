/*
 * Exercises the search pages by reading numbered rows off the text screen, then compares the
 * search list with expected sets of IDIRs. Tap and TapCell pick rows by exact text or by a heading
 * shown with a value. Search opens one entry of the search menu, and Condition fills one
 * detailed-search condition through a chain of popups. Several tests change the file through
 * AppContext.DB or the launch-file callback before searching, and each test uses its own app
 * instance.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xunit;

namespace Families.Tests
{
    /// <summary>The search menu's pages: surnames, the search list, the detailed search and its saved searches, places and hashtags.</summary>
    public class SearchTests
    {
        /// <summary>Taps the item shown exactly as "[N] <paramref name="text"/>" (a popup's row, where Do would take a longer line first), or the last such.</summary>
        internal static string Tap(FamiliesApp app, string text, bool last = false)
        {
            // The text is anchored at the end of its line (Multiline, optional \r), so "[7] Or"
            // matches, but a line with more text after it does not.
            var items = Regex.Matches(app.Text, @"\[(\d+)\] " + Regex.Escape(text) + @"\r?$", RegexOptions.Multiline);
            // With no matching row, First or Last throws, failing the test at the row that is
            // missing.
            return app.Run("tap " + (last ? items.Last() : items.First()).Groups[1].Value);
        }

        /// <summary>Taps the row headed <paramref name="heading"/> that shows a value ("[N] heading | value").</summary>
        internal static string TapCell(FamiliesApp app, string heading)
        {
            // The " [|] " part needs the value separator right after the heading, so a bare
            // heading row is passed over. With no match, the command is sent without a number.
            return app.Run("tap " + Regex.Match(app.Text, @"\[(\d+)\] " + Regex.Escape(heading) + " [|] ").Groups[1].Value);
        }

        /// <summary>The people on the search list the last search wrote, by IDIR.</summary>
        private static int[] Found()
        {
            // Distinct and OrderBy turn the RIN-sorted list into a set of IDIRs, so a person
            // listed under several names counts once.
            return AppContext.DB.GetSearchList(Database.SortBy.RIN).Select(p => p.IDIR).Distinct().OrderBy(i => i).ToArray();
        }

        /// <summary>Opens the search menu's entry named by the text key <paramref name="kind"/>.</summary>
        internal static void Search(FamiliesApp app, string kind)
        {
            // The search button opens a dialog of kinds, and the kind is answered by its localized
            // text.
            app.Do("tap", "(search)");
            app.Answer(SR.Get(kind));
        }

        /// <summary>Sets condition <paramref name="index"/> of the detailed search through its popups; keys name the texts.</summary>
        private static void Condition(FamiliesApp app, int index, string action, string field, string subfield, string condition, string value)
        {
            // Index 0 to 2 picks one of the three condition headings; any other index throws.
            var header = SR.Get(new[] { "PrimaryCondition", "SecondCondition", "ThirdCondition" }[index]);
            // The heading is tapped only when it shows a value; otherwise the condition's cells
            // are used as they stand.
            if (app.Text.Contains("] " + header + " | "))
                TapCell(app, header);
            // A null action leaves the join unchanged. None returns before any field is set.
            if (action != null)
            {
                TapCell(app, SR.Get("Action"));
                Tap(app, SR.Get(action));
                if (action == "None")
                    return;
            }
            TapCell(app, SR.Get("Field"));
            Tap(app, SR.Get(field));
            // Some fields open a second list, e.g. Birth, then Date.
            if (subfield != null)
                Tap(app, SR.Get(subfield));
            // A null condition keeps whatever comparison the page already shows.
            if (condition != null)
            {
                TapCell(app, SR.Get("Condition"));
                Tap(app, SR.Get(condition));
            }
            // A value typed into the entry below its label, or picked from the label's list.
            var label = int.Parse(Regex.Match(app.Text, @"\[(\d+)\] (" + SR.Get("Value") + "|" + SR.Get("Date") + @")( [|] .*)?\r?$", RegexOptions.Multiline).Groups[1].Value);
            // If the row right after the label is a quoted entry, the value is typed there;
            // otherwise the label is tapped and the value picked from its list. E.g. label [12]
            // followed by [13] " means "type 13 value".
            if (app.Text.Contains("[" + (label + 1) + "] \""))
                app.Run("type " + (label + 1) + " " + value);
            else
            {
                app.Run("tap " + label);
                Tap(app, value);
            }
        }

        [Fact]
        public void SearchesListPeopleAndTheOnePickedIsShown()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                Search(app, "SurnameList");
                // Typing sm into the surname filter narrows the list, so Jones is gone.
                app.Do("type", "(" + SR.Get("Surname") + ")", "sm");
                Assert.DoesNotContain("Jones", app.Text);
                app.Do("tap", "Smith");
                Assert.IsType<SearchListView>(app.Page);
                // With neither married nor alternate names, the list finds IDIRs 1 to 4, and Mary
                // does not show.
                Assert.Equal(new[] { 1, 2, 3, 4 }, Found());
                Assert.DoesNotContain("Mary", app.Text);
                app.Do("tap", SR.Get("Options"));
                app.Do("tap", SR.Get("IncludeMarriedNames"));
                app.Do("tap", SR.Get("IncludeAlternateNames"));
                app.Do("tap", SR.Get("OK"));
                // With both options on, Mary shows under SMITH with a § mark and Bob with a ~
                // mark.
                Assert.Contains("§ SMITH, Mary", app.Text);
                Assert.Contains("~ SMITH, Bob", app.Text);
                app.Do("tap", SR.Get("Sort"));
                app.Answer(SR.Get("GivenName"));
                // Sorted by given name, Bob's line comes before George's.
                Assert.Matches(@"Bob SMITH[^\n]*\n[^\n]*George SMITH", app.Text);
                // Picking Robert opens the family page and makes IDIR 3 the current person.
                app.Do("tap", "Robert SMITH");
                Assert.IsType<FamilyView>(app.Page);
                Assert.Equal(3, AppContext.CurrentPersonId);
                // The list comes back with its last pick; fewer names then still show.
                Search(app, "SearchList");
                app.Do("tap", SR.Get("Options"));
                app.Do("tap", SR.Get("IncludeMarriedNames"));
                app.Do("tap", SR.Get("IncludeAlternateNames"));
                app.Do("tap", SR.Get("OK"));
                Assert.Contains("3 " + SR.Get("Individuals"), app.Text);
                // Picking George makes couple 2 current.
                app.Do("tap", "George SMITH");
                Assert.Equal(2, AppContext.CurrentCouple.IDMR);

                Search(app, "SearchByLocation");
                // Springfield gives IDIRs 1, 2 and 3.
                app.Do("tap", "Springfield");
                Assert.Equal(new[] { 1, 2, 3 }, Found());
                app.Run("back", "back");
                Search(app, "SearchByHashtag");
                // The first (off) switch is turned on, and creating the list finds IDIR 4 alone.
                app.Do("tap", "(off)");
                app.Do("tap", SR.Get("CreateList"));
                Assert.Equal(new[] { 4 }, Found());
                app.Run("back", "back");
                // PreviousSearch reopens the hashtag page with its switch still on.
                Search(app, "PreviousSearch");
                Assert.IsType<HashtagListView>(app.Page);
                Assert.Contains("(on)", app.Text);
                app.Run("back");
                // The search list now holds the hashtag result: George is there and John is not.
                Search(app, "SearchList");
                Assert.Contains("George", app.Text);
                Assert.DoesNotContain("John", app.Text);
                // The last pick's place is past the end of another file's list (George alone).
                File.Copy(Path.Combine(AppContext.DocumentsRoot, "family.sqlite"), Path.Combine(AppContext.DocumentsRoot, "other.sqlite"));
                app.Run("back");
                Search(app, "SurnameList");
                app.Do("tap", "Smith");
                app.Do("tap", "Robert SMITH");
                app.Run("back");
                // The other file is opened, and its search list must still show exactly one
                // individual.
                app.Do("tap", "other");
                Search(app, "SearchList");
                Assert.Contains("1 " + SR.Get("Individual") + " ", app.Text);
            }
        }

        [Fact]
        public void DetailedSearchFindsPeopleByEachKindOfCondition()
        {
            // kind, field, subfield, condition, value, people found
            var cases = new[]
            {
                ("text", "Surname", null, "StartsWith", "sm", new[] { 1, 3, 4 }),
                ("date", "Birth", "Date", "Before", "1 Jan 1931", new[] { 1, 4, 5 }),
                ("number", "RIN", null, "GreaterThan", "3", new[] { 4, 5 }),
                ("listed value", "Gender", null, null, SR.Get("Female"), new[] { 2, 5 }),
                ("child status", "ChildStatus", null, null, "Twin", new[] { 3 }),
                ("hashtag", "Hashtag", null, null, "Veterans", new[] { 4 }),
                ("no hashtag", "Hashtag", null, "NotEqualTo", "Veterans", new[] { 1, 2, 3, 5 }),
                ("joined table", "Event", "Name", "Contains", "resid", new[] { 1, 2 }),
                ("no Find a Grave id", "FindAGraveID", null, null, "", new[] { 1, 2, 3, 5 }),
            };
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                // IDIR 3's child row gets the status that the Twin case expects to find.
                AppContext.DB.Execute("UPDATE tblCR SET IDCS = 1 WHERE IDIR = 3");
                Search(app, "DetailedSearch");
                foreach (var (kind, field, subfield, condition, value, people) in cases)
                {
                    // Each case rewrites only condition 0 and keeps its action. Going back
                    // afterwards returns to the detailed page for the next case.
                    Condition(app, 0, null, field, subfield, condition, value);
                    app.Do("tap", SR.Get("CreateList"));
                    // The message names the failing kind and the IDIRs that were found.
                    Assert.True(people.SequenceEqual(Found()), kind + ": " + string.Join(",", Found()));
                    app.Run("back");
                }
            }
        }

        [Fact]
        public void ConditionsJoinWithAndOrAndTheListModesKeepOrNarrowTheList()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                // Two groups are added after the sample's own, and the links below refer to IDGP 2
                // and 3.
                AppContext.DB.Execute("INSERT INTO tblGP (GroupName) VALUES ('Farmers'), ('Sailors')");
                AppContext.DB.Execute("INSERT INTO tblGX (IDGP, IndiID) VALUES (2, 3), (3, 4)");
                Search(app, "DetailedSearch");
                // A veteran who is no farmer (Mary farms, Robert sails): the hashtag that must be there still counts.
                Condition(app, 0, null, "Hashtag", null, null, "Veterans");
                // NotEqualTo Farmers joined by And leaves IDIR 4 alone.
                Condition(app, 1, "And", "Hashtag", null, "NotEqualTo", "Farmers");
                app.Do("tap", SR.Get("CreateList"));
                Assert.Equal(new[] { 4 }, Found());
                app.Run("back");
                // A search the file refuses (one table joined twice) is told, and the page stays.
                Condition(app, 0, null, "FindAGraveID", null, null, "");
                Condition(app, 1, null, "FindAGraveID", null, "StartsWith", "1");
                app.Do("tap", SR.Get("CreateList"));
                // The error dialog is dismissed with OK, and the detailed page remains.
                Assert.Contains(SR.Get("Error"), app.Text);
                app.Answer(SR.Get("OK"));
                Assert.IsType<DetailedSearchView>(app.Page);
                // (born before 1931 and female) or RIN 3
                Condition(app, 0, null, "Birth", "Date", "Before", "1 Jan 1931");
                Condition(app, 1, "And", "Gender", null, null, SR.Get("Female"));
                Condition(app, 2, "Or", "RIN", null, null, "3");
                app.Do("tap", SR.Get("CreateList"));
                // Worked: born before 1931 gives 1, 4, 5 and female gives 2, 5, so And leaves 5.
                // Or with RIN 3 adds 3, giving 3, 5.
                Assert.Equal(new[] { 3, 5 }, Found());
                app.Run("back");
                // born before 1931 or (female and RIN 2)
                Condition(app, 1, "Or", "Gender", null, null, SR.Get("Female"));
                Condition(app, 2, "And", "RIN", null, null, "2");
                app.Do("tap", SR.Get("CreateList"));
                // Worked: female and RIN 2 gives 2. Or with born before 1931 (1, 4, 5) gives 1, 2,
                // 4, 5.
                Assert.Equal(new[] { 1, 2, 4, 5 }, Found());
                app.Run("back");

                // Condition 1 is set to None and condition 0 to Surname Smith, to build the list
                // the next modes start from.
                Condition(app, 1, "None", "Surname", null, null, "");
                Condition(app, 0, null, "Surname", null, null, "Smith");
                app.Do("tap", SR.Get("CreateList"));
                app.Run("back");
                TapCell(app, SR.Get("SearchList"));
                // AddToList keeps the Smith list and adds the females 2 and 5, so IDIRs 1 to 5 are
                // all found.
                Tap(app, SR.Get("AddToList"));
                Condition(app, 0, null, "Gender", null, null, SR.Get("Female"));
                app.Do("tap", SR.Get("CreateList"));
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Found());
                app.Run("back");
                TapCell(app, SR.Get("SearchList"));
                // OnlySearchList narrows the current list: of IDIRs 1 to 5, only a given name
                // starting with M remains, which is IDIR 2.
                Tap(app, SR.Get("OnlySearchList"));
                Condition(app, 0, null, "GivenName", null, "StartsWith", "M");
                app.Do("tap", SR.Get("CreateList"));
                Assert.Equal(new[] { 2 }, Found());
            }
        }

        [Fact]
        public void ASavedSearchOfAFieldTheFileLacksStartsAgainFromTheFirstField()
        {
            // A file of version 8 has no stories; the search was saved with a newer file.
            using (var app = new FamiliesApp("family.sqlite", path =>
            {
                FamiliesApp.BuildSample(path);
                using (var db = new SQLite.SQLiteConnection(path))
                    db.Execute("UPDATE tblHR SET Setting = '8.0' WHERE Item = 'LegacyVer'");
            }))
            {
                // The saved file holds an And condition on the Story field's Title followed by two
                // None conditions, serialized as one array under DocumentsRoot.
                var story = new DetailedSearchView.SearchCondition(DetailedSearchView.SearchCondition.ActionType.And, "Story", "Title", 0, "Elm", "");
                var none = new DetailedSearchView.SearchCondition(DetailedSearchView.SearchCondition.ActionType.None, "Surname", "", 0, "", "");
                using (var file = File.Create(Path.Combine(AppContext.DocumentsRoot, "Stories.search")))
                    new XmlSerializer(typeof(DetailedSearchView.SearchCondition[])).Serialize(file, new[] { story, none, none });
                app.Do("tap", "family");
                Search(app, "DetailedSearch");
                // Loading and running it must still reach the search list.
                app.Do("tap", SR.Get("Load"));
                app.Do("tap", "Stories");
                app.Do("tap", SR.Get("CreateList"));
                Assert.IsType<SearchListView>(app.Page);
            }
        }

        [Fact]
        public void ASearchIsSavedToAFileLoadedAndDeleted()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                Search(app, "DetailedSearch");
                Condition(app, 0, null, "Surname", null, null, "Jones");
                // Saving asks for a name. The file gets that name plus .search and holds the value
                // as XML.
                app.Do("tap", SR.Get("Save"));
                app.Do("type", "\"\"", "Joneses");
                app.Do("tap", SR.Get("OK"));
                var file = Path.Combine(AppContext.DocumentsRoot, "Joneses.search");
                Assert.Contains("<ValueText>Jones</ValueText>", File.ReadAllText(file));

                // Condition 0 is changed after saving, so the screen and the saved file now
                // differ.
                Condition(app, 0, null, "RIN", null, null, "1");
                // Leaving the saved searches without a pick keeps the conditions shown.
                app.Do("tap", SR.Get("Load"));
                app.Run("back");
                app.Do("tap", SR.Get("CreateList"));
                // RIN 1 finds only IDIR 1, so the shown condition survived leaving the saved
                // searches.
                Assert.Equal(new[] { 1 }, Found());
                app.Run("back");
                app.Do("tap", SR.Get("Load"));
                Assert.IsType<SavedSearchesView>(app.Page);
                // Picking Joneses restores the Jones condition, which finds IDIR 2.
                app.Do("tap", "Joneses");
                Assert.IsType<DetailedSearchView>(app.Page);
                app.Do("tap", SR.Get("CreateList"));
                Assert.Equal(new[] { 2 }, Found());
                app.Run("back");

                app.Do("tap", SR.Get("Load"));
                // The saved search's actions menu deletes the file, and its row leaves the page.
                app.Do("actions", "Joneses");
                app.Answer(SR.Get("Delete"));
                Assert.False(File.Exists(file));
                Assert.DoesNotContain("Joneses", app.Text);
            }
        }
    }
}
