/*
 * Tests locations and addresses. One test adds, renames, sorts, picks and deletes master locations
 * and links one to a birth. The other links an address, taps its phone, email and home-page cells
 * while console output is captured to see what was launched, sets a position by degrees, minutes
 * and seconds, and unlinks the address. Results are read back through AppContext.DB.
 */
using System;
using System.IO;
using Xunit;

namespace Families.Tests
{
    /// <summary>Places and addresses: the location list and page, addresses, their positions and links.</summary>
    public class PlaceTests
    {
        [Fact]
        public void PlacesAreAddedEditedSortedPickedAndDeletedWhenUnused()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                MasterListTests.OpenList(app, "Location");
                app.Do("tap", string.Format(SR.Get("Add"), ""));
                // The place is typed as comma-separated parts with one part empty; later steps
                // find it by its leading "Paris".
                app.Do("type", "\"\"", "Paris, , Ile-de-France, France");
                app.Do("tap", SR.Get("OK"));
                app.Do("tap", "Paris");
                Assert.IsType<LocationView>(app.Page);
                SearchTests.TapCell(app, SR.Get("ShortName"));
                app.Do("type", "\"Paris", "Paris");
                app.Do("tap", SR.Get("OK"));
                app.Run("back");
                var paris = AppContext.DB.GetLocationInfos().Find(l => l.Location.StartsWith("Paris"));
                Assert.Equal("Paris", paris.ShortName);

                app.Do("tap", SR.Get("Sort"));
                app.Do("tap", SR.Get("Country"));
                for (int i = 0; i < 3; i++)
                    app.Do("tap", "(uparrow)");
                app.Do("tap", SR.Get("Save"));
                // Sorting by Country with three up-arrows puts the country part first in each row,
                // and France sorts ahead of USA.
                Assert.Matches(@"France, Paris, , Ile-de-France[^\n]*\n[^\n]*USA, Springfield", app.Text);
                app.Do("actions", "USA, Springfield");
                app.Answer(SR.Get("Delete"));
                // Springfield is in use, so Delete only gives a message closed with OK; Paris,
                // with 0 individuals referring to it, is deleted after Yes.
                app.Answer(SR.Get("OK"));
                app.Do("actions", "France, Paris");
                app.Answer(SR.Get("ShowReferences"));
                Assert.Contains("0 " + SR.Get("Individuals"), app.Text);
                app.Run("back");
                app.Do("actions", "France, Paris");
                app.Answer(SR.Get("Delete"));
                app.Answer(SR.Get("Yes"));
                Assert.DoesNotContain("Paris", app.Text);
                Assert.Single(AppContext.DB.GetLocationInfos());
                app.Run("back", "back");

                app.Do("tap", "Mary JONES");
                app.Do("tap", SR.Get("Birth") + " |");
                SearchTests.Tap(app, SR.Get("Place"));
                app.Answer(SR.Get("SelectMasterLocation"));
                app.Do("type", "(" + SR.Get("Location") + ")", "spring");
                app.Do("tap", "Springfield");
                Assert.IsType<EventView>(app.Page);
                // Picking Springfield from the master list sets person 2's IDLRBirth to 2.
                Assert.Equal(2, AppContext.DB.GetPerson(2).IDLRBirth);
            }
        }

        [Fact]
        public void AddressesAreLinkedPlacedCalledAndUnlinked()
        {
            using (var app = PersonTests.OpenForEditing("Mary JONES"))
            {
                SearchTests.Tap(app, SR.Get("Address"));
                app.Answer(SR.Get("SelectMasterAddress"));
                app.Do("tap", "12 Elm Street");
                Assert.Equal(1, AppContext.DB.GetPerson(2).IDAR);
                app.Run("back");

                app.Do("tap", "John SMITH");
                SearchTests.TapCell(app, SR.Get("Address"));
                var console = Console.Out;
                var launched = new StringWriter();
                // The launcher writes each launched URI to the console, so output is redirected
                // while the three cells are tapped and restored in finally even if a tap throws.
                Console.SetOut(launched);
                try
                {
                    foreach (var heading in new[] { "Phone1", "Email", "HomePage" })
                        SearchTests.TapCell(app, SR.Get(heading));
                }
                finally
                {
                    Console.SetOut(console);
                }
                // The launch lines are joined with "|" so that one string compares all three in
                // order.
                Assert.Equal("[launcher] tel:217-555-0142|[launcher] mailto:john.smith@example.com|[launcher] https://example.com/smith",
                    launched.ToString().Trim().Replace(Environment.NewLine, "|"));

                // Positions are kept as degrees, minutes and seconds: the device's 51.4769 N, 0.0005 W first.
                app.Do("tap", SR.Get("Edit"));
                SearchTests.TapCell(app, SR.Get("LatitudeLongitude"));
                app.Do("tap", "(location)");
                app.Do("tap", "<51>");
                // Worked: 51.4769 is 51 degrees and 0.4769*60 = 28.614 minutes, that is 28'
                // 36.84"; choosing 39 in the degrees picker changes only the degrees.
                app.Answer("39");
                // Seconds run from 00 to 59.
                app.Do("tap", "<36>");
                Assert.Contains(") 59", app.Text);
                Assert.DoesNotContain(") 60", app.Text);
                app.Answer("36");
                app.Do("tap", SR.Get("Save"));
                var position = AppContext.DB.GetAddress(1).GeoAddress;
                // The value is stored as DDMMSS.ss, so 39, 28 and 36.84 give 392836.84; 0.0005 W
                // is 0.0005*3600 = 1.8 seconds, negative for west.
                Assert.Equal((392836.84, -1.8), (Math.Round(position.Latitude, 2), Math.Round(position.Longitude, 2)));
                SearchTests.Tap(app, SR.Get("GeoLocation"));
                // GeoLocation shows the same numbers padded to seven digits and three decimals,
                // with their hemisphere letters.
                Assert.Contains("392836.840N / 0000001.800W", app.Text);
                app.Run("back");

                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Unlink"));
                Assert.IsType<PersonView>(app.Page);
                // Unlinking returns to PersonView and clears person 1's IDAR to 0.
                Assert.Equal(0, AppContext.DB.GetPerson(1).IDAR);
            }
        }
    }
}
