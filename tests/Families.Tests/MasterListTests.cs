/*
 * Tests the master-list pages reached from the family page's menu: adding entries to several
 * lists, renaming and deleting an event type, refusing to delete an entry in use, listing who uses
 * one, and renaming a surname. Each change is checked in the page text and in the table rows read
 * through AppContext.DB.
 */
using System.Linq;
using Xunit;

namespace Families.Tests
{
    /// <summary>The master lists: adding, editing, renaming, deleting and the people an entry is used by.</summary>
    public class MasterListTests
    {
        /// <summary>Opens the master list named by the text key <paramref name="list"/> from the family page's menu.</summary>
        internal static void OpenList(FamiliesApp app, string list)
        {
            app.Do("tap", "(more)");
            app.Answer(SR.Get("MasterLists"));
            SearchTests.Tap(app, SR.Get(list));
        }

        private static void Add(FamiliesApp app, string entry)
        {
            // The Add label is a format string; formatting it with "" gives the button's text, and
            // the entry is typed into the empty field and confirmed with OK.
            app.Do("tap", string.Format(SR.Get("Add"), ""));
            app.Do("type", "\"\"", entry);
            app.Do("tap", SR.Get("OK"));
        }

        [Fact]
        public void EntriesAreAddedEditedDeletedWhenUnusedAndShowTheirPeople()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                // Lists whose rows keep a blank entry 0 for new children and to-dos take new entries after it.
                foreach (var (list, table) in new[] { ("ChildStatus", "tblCS"), ("ChildParentRelationship", "tblCP"), ("MarriageStatus", "tblMS"),
                    ("ToDoCategory", "tblTC"), ("ToDoLocality", "tblTL") })
                {
                    OpenList(app, list);
                    // Counting rows before adding lets the check hold whatever the sample holds;
                    // two adds must give exactly two more rows.
                    var rows = AppContext.DB.ExecuteScalar<int>("SELECT count(*) FROM " + table);
                    Add(app, "New one");
                    Add(app, "New two");
                    Assert.Contains("New two", app.Text);
                    Assert.Equal(rows + 2, AppContext.DB.ExecuteScalar<int>("SELECT count(*) FROM " + table));
                    app.Run("back", "back");
                }
                // Entry 0 of the child-status list must still be blank after the additions.
                Assert.Equal("", AppContext.DB.GetChildStatus(0).ChildStatus);

                OpenList(app, "EventTypeName");
                app.Do("tap", "Divorce");
                app.Do("type", "\"Divorce\"", "Annulment");
                app.Do("tap", SR.Get("OK"));
                Assert.Contains("Annulment", app.Text);
                Assert.DoesNotContain("Divorce", app.Text);
                // The renamed entry keeps IDET 8, so the rename changes the name in place rather
                // than adding a row.
                Assert.Equal("Annulment", AppContext.DB.GetEventTypeList().Single(t => t.IDET == 8).EventType);
                app.Do("actions", "Annulment");
                app.Answer(SR.Get("Delete"));
                app.Answer(SR.Get("Yes"));
                Assert.DoesNotContain("Annulment", app.Text);
                Assert.DoesNotContain(AppContext.DB.GetEventTypeList(), t => t.IDET == 8);
                // Residence is still used, so Delete answers CannotDelete; ShowReferences then
                // lists the person using it.
                app.Do("actions", "Residence");
                app.Answer(SR.Get("Delete"));
                Assert.Contains(SR.Get("CannotDelete"), app.Text);
                app.Answer(SR.Get("OK"));
                app.Do("actions", "Residence");
                app.Answer(SR.Get("ShowReferences"));
                Assert.IsType<SearchListView>(app.Page);
                Assert.Contains("SMITH, John", app.Text);
            }
        }

        [Fact]
        public void RenamingASurnameRenamesItWhereverItIsUsed()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                OpenList(app, "Surname");
                app.Do("tap", "Jones");
                app.Do("type", "\"Jones\"", "Johns");
                app.Do("tap", SR.Get("OK"));
                app.Answer(SR.Get("No"));
                // With No, the one tblIR row named Jones is unchanged and the list still offers
                // Jones.
                Assert.Equal(1, AppContext.DB.ExecuteScalar<int>("SELECT count(*) FROM tblIR WHERE Surname = 'Jones'"));

                app.Do("tap", "Jones");
                app.Do("type", "\"Jones\"", "Johns");
                app.Do("tap", SR.Get("OK"));
                // With Yes the new surname reaches each column checked below, while the husband's
                // surname in couple 1 stays as it was.
                app.Answer(SR.Get("Yes"));
                Assert.Contains("Johns", app.Text);
                foreach (var column in new[] { "tblNR.Surname", "tblNX.Surname", "tblIR.Surname", "tblMR.WifeSurname" })
                {
                    // The table name is the part of the column before the dot.
                    var table = column.Split('.')[0];
                    Assert.Equal(0, AppContext.DB.ExecuteScalar<int>($"SELECT count(*) FROM {table} WHERE {column} = 'Jones'"));
                    Assert.Equal(1, AppContext.DB.ExecuteScalar<int>($"SELECT count(*) FROM {table} WHERE {column} = 'Johns'"));
                }
                Assert.Equal("Smith", AppContext.DB.ExecuteScalar<string>("SELECT HusbSurname FROM tblMR WHERE IDMR = 1"));
            }
        }
    }
}
