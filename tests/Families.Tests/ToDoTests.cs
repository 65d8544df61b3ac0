/*
 * Runs a person's to-do list end to end. A to-do is added in the Census category and given a task
 * and High priority. The list is then filtered by category, sorted by open date and reset to the
 * default settings, and one to-do is deleted. Rows from GetToDos confirm each change.
 */
using System.Linq;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>A person's to-do list: adding by category, editing, paging, filtering, sorting and deleting.</summary>
    public class ToDoTests
    {
        [Fact]
        public void ToDosAreAddedEditedFilteredSortedAndDeleted()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "George");
                app.Do("tap", "George");
                app.Do("tap", SR.Get("ToDo"));
                app.Do("tap", string.Format(SR.Get("Add"), ""));
                app.Do("tap", "Census");
                app.Do("tap", "Census");
                Assert.IsType<ToDoView>(app.Page);
                app.Do("tap", SR.Get("Task"));
                // Types the task text into field 3.
                app.Run("type 3 Find the 1910 census");
                app.Do("tap", SR.Get("Save"));
                app.Run("back");
                app.Do("tap", SR.Get("Priority"));
                app.Do("tap", SR.Get("High"));
                // The new to-do is the one with IDTC 2, and its name and High priority were saved.
                var todo = AppContext.DB.GetToDos(4).Single(t => t.IDTC == 2);
                Assert.Equal(("Find the 1910 census", (byte)ToDo.Priorities.High), (todo.ToDoName, todo.Priority));
                // Taps the element after (backward), which shows the other to-do, the death
                // certificate task.
                app.Run("tap " + (app.Number("(backward)") + 1));
                Assert.Contains("Find the death certificate", app.Text);
                Assert.Contains("2 " + SR.Get("of") + " 2", app.Text);

                app.Run("back", "back");
                Assert.Contains(SR.Get("ToDo") + " | 2", app.Text);
                app.Do("tap", SR.Get("ToDo") + " | 2");
                app.Do("tap", SR.Get("FilterAndSort"));
                app.Do("tap", SR.Get("PrimarySortField"));
                app.Do("tap", SR.Get("OpenDate"));
                app.Do("tap", SR.Get("Categories"));
                // Unchecking Vital records hides that category, so only Census stays listed.
                app.Run("tap " + (app.Number("Vital records") + 1));
                app.Do("tap", SR.Get("Save"));
                app.Run("back");
                Assert.Contains("Census", app.Text);
                Assert.DoesNotContain("Vital records", app.Text);
                app.Do("tap", SR.Get("FilterAndSort"));
                // DefaultSettings brings the categories back. With open date as the primary sort,
                // Vital records comes before Census.
                app.Do("tap", SR.Get("DefaultSettings"));
                app.Do("tap", SR.Get("PrimarySortField"));
                app.Do("tap", SR.Get("OpenDate"));
                app.Run("back");
                Assert.True(app.Text.IndexOf("Vital records") < app.Text.IndexOf("Census"));

                app.Do("tap", "Census");
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                app.Run("back");
                Assert.DoesNotContain("Census", app.Text);
                // Deleting Census leaves only to-do 1.
                Assert.Equal(new[] { 1 }, AppContext.DB.GetToDos(4).Select(t => t.IDTD));
            }
        }
    }
}
