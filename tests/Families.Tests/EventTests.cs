/*
 * Drives the event page through the text screen and then checks what reached the file: the event
 * row in tblER, its sharers in tblEX, and the death and marriage fields written to the person and
 * the couple. The last test calls Date directly, pairing each typed date with its stored code, its
 * sort number and the text shown back. PersonTests and SearchTests supply the helpers for entering
 * dates, opening a person for editing and stepping between records.
 */
using System.Linq;
using Families.Data;
using Xunit;

namespace Families.Tests
{
    /// <summary>The event page, for a person's and a marriage's events, and the dates it takes.</summary>
    public class EventTests
    {
        [Fact]
        public void AnEventsEditsAndSharersReachTheFileUntilItIsDeleted()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", "family");
                app.Do("tap", "John");
                app.Do("tap", "Residence");
                Assert.IsType<EventView>(app.Page);
                app.Do("tap", SR.Get("Description"));
                app.Do("tap", SR.Get("Edit"));
                // The type command picks the field by the quoted text it shows, so the old
                // description selects the field and the new one replaces it.
                app.Do("type", "\"12 Elm Street\"", "14 Oak Road");
                app.Do("tap", SR.Get("Save"));
                app.Run("back");
                app.Do("tap", SR.Get("Date"));
                // The date popup asks before taking text it does not recognise; Cancel drops it,
                // so only Sep 1957 ends up stored.
                PersonTests.Enter(app, "sometime");
                app.Answer(SR.Get("Cancel"));
                PersonTests.Enter(app, "Sep 1957");
                app.Do("tap", "(off)");
                // Stepping backward shows the previous event, a Birth, and the forward tap returns
                // to the event being edited.
                app.Do("tap", "(backward)");
                Assert.Contains(SR.Get("Type") + " | " + SR.Get("Birth"), app.Text);
                SearchTests.Tap(app, "(forward)", true);
                app.Do("tap", SR.Get("SharedWith"));
                app.Do("tap", string.Format(SR.Get("Add"), "").Trim());
                // Choosing to just enter a name takes the sharer as typed text; the two empty
                // fields filled next are shown back as Lodger, Tom.
                app.Answer(SR.Get("JustEnterName"));
                app.Do("type", "\"\"", "Tom");
                app.Do("type", "\"\"", "Lodger");
                app.Do("tap", SR.Get("Save"));
                app.Do("tap", "Witness");
                Assert.Contains("Witness | Lodger, Tom", app.Text);

                var evt = AppContext.DB.Query<Event>("SELECT * FROM tblER WHERE IDER = 1").Single();
                // Sep 1957 is stored as a code that formats back to the same text, and its sort
                // value is yyyymmdd with the missing day as 00, giving 19570900.
                Assert.Equal(new object[] { "14 Oak Road", "Sep 1957", 19570900 }, new object[] { evt.Description, Date.FormatDate(evt.EventD, false), evt.EventSD });
                var links = AppContext.DB.Query<EventLink>("SELECT * FROM tblEX WHERE IDER = 1 ORDER BY IDEX");
                Assert.Equal(1, links[0].Private);
                // Tom's row holds his role only as an IDRO, which GetEventRole resolves to
                // Witness.
                Assert.Equal("Witness", AppContext.DB.GetEventRole(links.Single(l => l.Given == "Tom").IDRO).Role);

                app.Run("back");
                app.Do("tap", "(trash)");
                app.Answer(SR.Get("Yes"));
                // After the delete the page shows one event left, and no tblER or tblEX row for
                // IDER 1 remains.
                Assert.Contains("1 " + SR.Get("of") + " 1", app.Text);
                Assert.Empty(AppContext.DB.Query<Event>("SELECT * FROM tblER WHERE IDER = 1"));
                Assert.Empty(AppContext.DB.Query<EventLink>("SELECT * FROM tblEX WHERE IDER = 1"));
            }
        }

        [Fact]
        public void ASharerStaysInAReadOnlyFile()
        {
            using (var app = new FamiliesApp())
            {
                // Updates are disabled first so the file opens read-only; a long press on a sharer
                // then offers no Delete, and both tblEX rows for event 1 stay.
                app.Do("actions", "family");
                app.Answer(SR.Get("DisableUpdates"));
                app.Do("tap", "family");
                app.Do("tap", "John");
                app.Do("tap", "Residence");
                app.Do("tap", SR.Get("SharedWith"));
                app.Do("long", "Jones, Mary");

                Assert.DoesNotContain(SR.Get("Delete"), app.Text);
                Assert.Equal(2, AppContext.DB.ExecuteScalar<int>("SELECT count(*) FROM tblEX WHERE IDER = 1"));
            }
        }

        [Fact]
        public void SpecialEventsAreWrittenToThePersonAndTheMarriage()
        {
            using (var app = PersonTests.OpenForEditing("John"))
            {
                app.Do("tap", SR.Get("Death"));
                app.Do("tap", SR.Get("Cause"));
                app.Do("type", "\"\"", "Heart failure");
                app.Do("tap", SR.Get("Save"));
                app.Run("back");
                app.Do("tap", SR.Get("Date"));
                PersonTests.Enter(app, "4 Jan 1990");
                SearchTests.Tap(app, "(forward)", true);
                app.Do("tap", "(off)");
                var john = PersonTests.Stored(1);
                // Cause and date reach John's stored person row and not just the event: 4 Jan 1990
                // sorts as 19900104, and Living and Cremated are expected as 1 after the (off)
                // tap.
                Assert.Equal(new object[] { "Heart failure", 19900104, (byte)1, 1 }, new object[] { john.DeathCause, john.DeathSD, john.Living, john.Cremated });

                app.Run("back", "back");
                app.Do("tap", "15 Jun 1955");
                // Editing the marriage event writes to the couple's tblMR row, so MarSD follows
                // the new date.
                app.Do("tap", SR.Get("Marriage") + " |");
                app.Do("tap", SR.Get("Date"));
                PersonTests.Enter(app, "16 Jun 1955");
                Assert.Contains(SR.Get("Date") + " | 16 Jun 1955", app.Text);
                Assert.Equal(19550616, AppContext.DB.Query<Couple>("SELECT * FROM tblMR WHERE IDMR = 1").Single().MarSD);
            }
        }

        [Fact]
        public void DatesOfEachKindAreCodedSortedAndShownBack()
        {
            using (new FamiliesApp())
            {
                // As the date popup takes them: a date it recognises, else (when confirmed) text.
                foreach (var (typed, code, sortDate, shown) in new[]
                {
                    ("12 March 1900", "001203190000000000", 19000312, "12 Mar 1900"),
                    ("Mar 1900", "000003190000000000", 19000300, "Mar 1900"),
                    ("12 Mar", "001203000000000000", 312, "12 Mar"),
                    ("abt 1900", "100000190000000000", 19000000, SR.Get("Abt") + " 1900"),
                    ("c 1900", "200000190000000000", 19000000, SR.Get("Cir") + " 1900"),
                    ("bef 12 Mar 1900", "301203190000000000", 19000312, SR.Get("Bef") + " 12 Mar 1900"),
                    ("after 1900", "400000190000000000", 19000000, SR.Get("After") + " 1900"),
                    ("between 1900 and 1910", "500000190000001910", 19000000, SR.Get("Between") + " 1900 " + SR.Get("And").ToLower() + " 1910"),
                    ("est 1900", "g00000190000000000", 19000000, SR.Get("Est") + " 1900"),
                    ("cal 1900", "h00000190000000000", 19000000, SR.Get("Cal") + " 1900"),
                    ("from 12 Mar to 5 Apr 1900", "F01203190005041900", 19000312, SR.Get("From") + " 12 Mar 1900 to 05 Apr 1900"),
                    ("to 1910", "T00000191000000000", 19100000, SR.Get("To") + " 1910"),
                    ("1900-1910", "000000190000001910", 19000000, "1900-1910"),
                    ("1900 or 1901", "|00000190000001901", 19000000, "1900 or 1901"),
                    ("Mar q 1900", "b00003190000000000", 19000300, "Mar Q 1900"),
                    ("1900 ?", "?00000190000000000", 19000000, "1900 ?"),
                    ("<1900>", "<00000190000000000", 19000000, "<1900>"),
                    ("[[1900]]", "030000190000000000", 19000000, "[[1900]]"),
                    ("unknown", "?", -99999999, SR.Get("Unknown")),
                    ("see notes", "o", -99999999, SR.Get("SeeNotes")),
                    ("pre-1970", "p", -99999999, SR.Get("Pre1970")),
                    ("sometime in spring", ":sometime in spring", -99999999, "sometime in spring"),
                    ("Feb q 1900", ":000002190000000000\\Feb q 1900", 19000200, "Feb q 1900"),
                })
                {
                    // Validate returns recognised text in a normal form, or null; on null the raw
                    // text is passed on with the flag set, and GetDate stores it as text.
                    var valid = Date.Validate(typed);
                    Date.GetDate(valid ?? typed, valid == null, out string stored, out int sorted);
                    // From the rows: 12 March 1900 is coded 001203190000000000 with 12, 03 and
                    // 1900 after two leading characters, and from 12 Mar to 5 Apr 1900 fills the
                    // last eight with 05041900. Sort numbers use zeros for missing parts, so 12
                    // Mar gives 312. Text with no date sorts at -99999999, while Feb q 1900 keeps
                    // a date code before the backslash and sorts as 19000200.
                    Assert.Equal((code, sortDate, shown), (stored, sorted, Date.FormatDate(stored, false)));
                }
                // With its second argument true, FormatDate keeps only the qualifier and the year,
                // dropping the 12 Mar that the code holds.
                Assert.Equal(SR.Get("Abt") + " 1900", Date.FormatDate("101203190000000000", true));
            }
        }
    }
}
