/*
 * Tests hashtags and stories on the person pages. A hashtag is created and assigned to a person,
 * another is deleted from the master list, and the first is then used in a search. A story is
 * retitled, made private, shared and unshared, then a new story is added and deleted. Each step is
 * checked in the page text and in the database.
 */
using System.Linq;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>Hashtags (a person's, the master list, the search) and stories with their sharers.</summary>
    public class StoryTests
    {
        [Fact]
        public void HashtagsAreAddedAssignedEditedAndSearched()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "George");
                app.Do("tap", "George");
                app.Do("tap", SR.Get("Hashtags"));
                Assert.IsType<HashtagListView>(app.Page);
                app.Do("tap", "(add)");
                app.Do("type", "\"\"", "Farmers");
                app.Do("tap", SR.Get("Save"));
                // Taps the switch one element after Farmers to assign the hashtag.
                app.Run("tap " + (app.Number("Farmers") + 1), "back", "back");
                var farmers = AppContext.DB.Query<Hashtag>("SELECT * FROM tblGP WHERE GroupName = 'Farmers'").Single();
                // Person 5 already held hashtag 1, so after the assignment both ids are listed.
                Assert.Equal(new[] { 1, farmers.IDGP }, AppContext.DB.GetHashtagsAssigned(5).OrderBy(i => i));

                MasterListTests.OpenList(app, "Hashtags");
                // Veterans is hashtag 1. Deleting it from the master list also removes its
                // assignment, which leaves only Farmers.
                app.Do("tap", "Veterans");
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                Assert.DoesNotContain("Veterans", app.Text);
                Assert.Equal(new[] { farmers.IDGP }, AppContext.DB.GetHashtagsAssigned(5));

                app.Run("back", "back");
                SearchTests.Search(app, "SearchByHashtag");
                // Selecting Farmers as the search hashtag lists George.
                app.Run("tap " + (app.Number("Farmers") + 1));
                app.Do("tap", SR.Get("CreateList"));
                Assert.IsType<SearchListView>(app.Page);
                Assert.Contains("SMITH, George", app.Text);
            }
        }

        [Fact]
        public void StoriesAreEditedSharedAndDeleted()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "John");
                app.Do("tap", SR.Get("Stories"));
                app.Do("tap", "The move");
                app.Do("tap", SR.Get("Title"));
                // Types the new title into field 1 and taps element 2.
                app.Run("type 1 Moving day", "tap 2");
                app.Run("tap " + (app.Number(SR.Get("Private")) + 1));
                app.Do("tap", SR.Get("SharedWith"));
                app.Do("tap", string.Format(SR.Get("Add"), ""));
                app.Do("tap", "Smith");
                app.Do("tap", "Robert");
                // A long press on a sharer offers Delete.
                app.Do("long", "Jones, Mary");
                app.Answer(SR.Get("Delete"));
                Assert.Contains("Smith, Robert", app.Text);
                Assert.DoesNotContain("Mary", app.Text);
                var story = AppContext.DB.Query<StoryInfo>("SELECT * FROM tblWS WHERE IDWS = 1").Single();
                Assert.Equal(("Moving day", (byte)1), (story.StoryTitle, story.Private));
                // After Robert is added and Mary removed, the sharers are persons 2 and 4.
                Assert.Equal(new[] { 2, 4 }, AppContext.DB.GetStorySharerLinks(story).Select(l => l.IndiID).OrderBy(i => i));

                app.Run("back", "back");
                app.Do("tap", string.Format(SR.Get("Add"), ""));
                // Adding opens a second story, paged as 2 of 2. Trashing it leaves 1 of 1 and only
                // the edited story in the database.
                Assert.Contains("2 " + SR.Get("of") + " 2", app.Text);
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                Assert.Contains("1 " + SR.Get("of") + " 1", app.Text);
                Assert.Equal(new[] { "Moving day" }, AppContext.DB.GetStories(2).Select(s => s.StoryTitle));
            }
        }
    }
}
