/*
 * Shows one person's record as a form-style table and lets the user edit it, writing each change
 * straight to the database and, for gender, delete and unlink actions, to AppContext.CurrentCouple
 * as well. Layout builds the whole TableView again from the database on every call. The
 * constructor, the Edit/Done toggle and several edit callbacks call it. Other callbacks only
 * update the text or count of their own cell. The editing flag mainly decides whether empty rows,
 * empty special events and the bottom toolbar appear, while a writable database decides whether
 * cells can be edited at all. Relationship calculation runs off the UI thread and reports back
 * through the dlg and cancelled fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using MR.Gestures;
using Xamarin.Forms;
using StackLayout = Xamarin.Forms.StackLayout;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Families.Data;
using static Families.Data.Event;

namespace Families
{
    /// <summary>
    /// Page for a single Person; PushPageAsync, AddHelp, AddLabelValueEntry and the other Add...
    /// editor helpers it calls are reached through the FamiliesContentPage base.
    /// </summary>
    public class PersonView : FamiliesContentPage
    {
        /// <summary>
        /// Topic key handed to AddHelp for the toolbar help item.
        /// </summary>
        private const string helpTitle = "IndividualView";

        private Person person;
        /// <summary>
        /// Set by the caller; together with editing it decides whether the bottom add/remove
        /// toolbar is shown.
        /// </summary>
        private bool fromFamilyView;
        /// <summary>
        /// Edit-mode flag flipped by the toolbar button. When true, every optional row appears even
        /// if empty, and special events without details are listed.
        /// </summary>
        private bool editing;
        /// <summary>
        /// Set by the progress dialog's Cancel action on the UI thread and read by
        /// UpdateRelationshipsProgress from the calculation thread; SetRelationships clears it
        /// before each run.
        /// </summary>
        private bool cancelled = false;
        /// <summary>
        /// Progress dialog of the current SetRelationships run; UpdateRelationshipsProgress changes
        /// its title, so it must be assigned before the calculation starts calling back.
        /// </summary>
        private IProgressDialog dlg;

        /// <summary>
        /// Database captured when the page is created; the instance methods read and write through
        /// it, while the static GetEventInfo reads AppContext.DB itself.
        /// </summary>
        Database db = AppContext.DB;
        /// <summary>
        /// One more than the highest OrderX among Events, recomputed by GetEvents on every Layout.
        /// </summary>
        public int NextEventOrder { get; set; }
        /// <summary>
        /// All events of the person as of the last GetEvents, including the four special events
        /// whether or not they hold any data.
        /// </summary>
        public List<Event> Events = new List<Event>();
        /// <summary>
        /// Subset of Events that gets a row; its order is both the row order in the events section
        /// and the order of IDs handed to EventView.
        /// </summary>
        private List<Event> displayedEvents = new List<Event>();
        /// <summary>
        /// Replaced with a new instance on every Layout.
        /// </summary>
        private TableView tableView;
        private ToolbarItem showHideButton;

        public PersonView(Person person, bool fromFamilyView)
        {
            this.person = person;
            this.fromFamilyView = fromFamilyView;
            Title = SR.Get("Individual");
            editing = false;
            // Toolbar first, then the table; both read editing, which starts false, so the page
            // opens in view mode.
            AddTopToolbarAndMenu();
            Layout();
        }

        /// <summary>
        /// Clears and refills the toolbar, so calling it again after a mode change swaps the
        /// Edit/Done label instead of adding a second button.
        /// </summary>
        private void AddTopToolbarAndMenu()
        {
            ToolbarItems.Clear();
            // A read-only database gets no edit toggle, only the help item.
            if (!db.ReadOnly)
            {
                showHideButton = new ToolbarItem(SR.Get(editing ? "Done" : "Edit"), null, () =>
                {
                    editing = !editing;
                    // After flipping the mode, both the toolbar (to relabel the button) and the
                    // table (to show or hide empty rows) are rebuilt.
                    AddTopToolbarAndMenu();
                    Layout();
                }, ToolbarItemOrder.Default, 0);
                showHideButton.Order = ToolbarItemOrder.Primary;
                ToolbarItems.Add(showHideButton);
            }
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Builds a new TableView with Identity, Events/Facts and Notes sections and makes it the
        /// page Content; each optional row is added only in edit mode or when it has a value.
        /// </summary>
        public override void Layout()
        {
            // Editing rights depend only on the database being writable, not on edit mode, so
            // cells can be tapped for editing in view mode too.
            bool editable = !db.ReadOnly;

            tableView = new TableView
            {
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin(),
                Intent = TableIntent.Form,
                HasUnevenRows = true
            };
            tableView.Root = new TableRoot();

            TableSection ts = new TableSection(SR.Get("Identity"));
            tableView.Root.Add(ts);

            // The name cell shows the short form of the person's name; tapping it opens
            // PersonEditView in Edit mode.
            LabelValueCell nameCell = new LabelValueCell(this, SR.Get("Name"), person.ToString(false), 0, editable);
            if (editable)
            {
                nameCell.Tapped += async (object sender, TapEventArgs e) =>
                {
                    await PushPageAsync(new PersonEditView(person, Person.Action.Edit, (object o, int a) =>
                    {
                        // Adopt the object returned by the editor, so the rest of this callback
                        // and every later Layout work on it.
                        this.person = (Person)o;
                        // Case-insensitive surname lookup: both sides are upper-cased and LIMIT 1
                        // takes the first match, so an entered "smith" is replaced by a stored
                        // "Smith".
                        var surnames = db.Query<SurnameRecord>("SELECT * FROM tblNR WHERE upper(Surname) = ? LIMIT 1", person.Surname.ToUpper());
                        if (surnames.Count() > 0)
                        {
                            // if it matches a surname in the database, normalize the case
                            person.Surname = surnames.First().Surname;
                        }
                        // Saves the person, then calls UpdateMarriageName with it, then relayouts
                        // so the name cell shows the new value.
                        db.UpdatePerson(person);
                        db.UpdateMarriageName(person);
                        Layout();
                    }));
                };
            }
            ts.Add(nameCell);

            // Alternate names are read once per Layout and this same list object is handed to
            // NamesView; its callback saves the person and relayouts.
            List<NameRecord> aKAs = db.GetNames(person.IDIR, false);
            string akaNames = NameRecord.GetNames(aKAs);

            if (editing || !string.IsNullOrEmpty(akaNames))
            {
                LabelValueCell akaCell = new LabelValueCell(this, SR.Get("AlternateNames"), akaNames, 0, editable);
                if (editable)
                {
                    akaCell.Tapped += async (object sender, TapEventArgs e) =>
                    {
                        await PushPageAsync(new NamesView(aKAs, (object o, int a) =>
                        {
                            db.UpdatePerson(person);
                            Layout();
                        }));
                    };
                }
                ts.Add(akaCell);
            }

            // Gender can be changed only on a writable database and either while it is still
            // Unknown or when LegacyVersion is 9 or higher; otherwise the cell is read-only.
            bool genderEnabled = editable && (person.Gender == (int)Person.GenderType.Unknown || AppContext.DB.LegacyVersion >= 9);
            LabelValueCell genderCell = new LabelValueCell(this, SR.Get("Gender"), SR.Get(((Person.GenderType)person.Gender).ToString()), 0, genderEnabled);
            if (genderEnabled)
            {
                genderCell.Tapped += async (object sender, TapEventArgs e) =>
                {
                    // The popup returns the index of the chosen entry and that index is stored as
                    // the gender, so this order must follow the numeric values of
                    // Person.GenderType.
                    string[] choices = { SR.Get("Male"), SR.Get("Female"), SR.Get("Unknown") };

                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Gender"), choices, person.Gender, async (int selection) =>
                    {
                        byte newGender = (byte)selection;

                        var marriages = db.GetMarriages(person);
                        // Confirmation is needed only when the gender really changes and the
                        // person has marriages; answering No returns before anything is saved.
                        if (newGender != person.Gender && marriages.Count > 0)
                        {
                            if (!await DisplayAlert(SR.Get("Warning"), SR.Get("ConfirmChangeGender"), SR.Get("Yes"), SR.Get("No")))
                                return;
                        }
                        person.Gender = newGender;
                        db.UpdatePerson(person);
                        // Only this cell's text is refreshed; the table is not rebuilt.
                        genderCell.SetText(SR.Get(((Person.GenderType)person.Gender).ToString()));

                        // Only a definite gender can move the person between the husband and wife
                        // slots of the current couple.
                        if (newGender == (int)Person.GenderType.Male || newGender == (int)Person.GenderType.Female)
                        {
                            // if editing a single unattached person, fix the marriage record
                            if (marriages.Count == 0)
                            {
                                // Example: an unmarried person sitting in the wife slot who is set
                                // to Male moves to the husband slot, and the wife slot becomes 0;
                                // Female does the reverse.
                                if (newGender == (int)Person.GenderType.Male && (AppContext.CurrentCouple.IDIRWife == person.IDIR))
                                {
                                    AppContext.CurrentCouple.IDIRHusb = person.IDIR;
                                    AppContext.CurrentCouple.IDIRWife = 0;
                                }
                                else if (newGender == (int)Person.GenderType.Female && (AppContext.CurrentCouple.IDIRHusb == person.IDIR))
                                {
                                    AppContext.CurrentCouple.IDIRHusb = 0;
                                    AppContext.CurrentCouple.IDIRWife = person.IDIR;
                                }
                            }
                        }
                    }), true);
                };
            }
            ts.Add(genderCell);

            // Read-only identifier row, labelled ID for GEDCOM-based databases and RIN otherwise.
            ts.Add(new LabelValueCell(this, SR.Get(db.Gedcom ? "ID" : "RIN"), person.IDIR.ToString(), 0, false));

            // UserID and AFN rows exist only for non-GEDCOM databases and, outside edit mode, only
            // when set.
            if (!db.Gedcom)
            {
                if (editing || !string.IsNullOrEmpty(person.UserRef))
                {
                    AddLabelValueEntry(ts, SR.Get("UserID"), person.UserRef, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Sentences, editable, (string text) =>
                    {
                        person.UserRef = text;
                        db.UpdatePerson(person);
                    });
                }
                if (editing || !string.IsNullOrEmpty(person.AncestralRef))
                {
                    AddLabelValueEntry(ts, SR.Get("AFN"), person.AncestralRef, EntryPopup.EditType.Default, 0, 20, CapitalizationType.Sentences, editable, (string text) =>
                    {
                        person.AncestralRef = text;
                        db.UpdatePerson(person);
                    });
                }
            }

            // A long press opens the person's FamilySearch page for the ID read when this Layout
            // ran; editing the ID only writes it through SetFsid.
            string fsid = db.GetFsid(person);
            if (editing || !string.IsNullOrEmpty(fsid))
            {
                AddLabelValueEntry(ts, SR.Get("FamilySearchID"), fsid, EntryPopup.EditType.Default, 0, 8, CapitalizationType.AllCharacters, editable, (string text) =>
                {
                    db.SetFsid(person, text);
                }).LongPressing += async (object sender, LongPressEventArgs e) =>
                {
                    await Launcher.OpenAsync($"https://familysearch.org/tree/person/details/{fsid}");
                };
            }
            if (db.LegacyVersion >= 9)
            {
                // Find a Grave ID is stored as an individual value keyed by the constant 1 and
                // person.ID, not IDIR, and is offered only when LegacyVersion is 9 or higher.
                string findAGrave = db.GetIndividualValue(1, person.ID);
                if (editing || !string.IsNullOrEmpty(findAGrave))
                {
                    AddLabelValueEntry(ts, SR.Get("FindAGrave") + " " + SR.Get("ID"), findAGrave, EntryPopup.EditType.Default, 0, 255, CapitalizationType.None, editable, (string text) =>
                    {
                        // Assigning the captured local lets the long-press handler open the newly
                        // typed ID without waiting for a relayout.
                        findAGrave = text;
                        db.SetIndividualValue(1, person.ID, findAGrave);
                        db.UpdatePerson(person);
                    }).LongPressing += async (object sender, LongPressEventArgs e) =>
                    {
                        await Launcher.OpenAsync("http://www.findagrave.com/cgi-bin/fg.cgi?page=gr&GRid=" + findAGrave);
                    };
                }
            }

            // The switch is on when Living is 0, so turning it on stores 0 and turning it off
            // stores 1.
            LabelSwitchCell livingCell = new LabelSwitchCell(SR.Get("Living"), on: person.Living == 0, disabledIfOn: false,
            toggled: (cell, on) =>
            {
                person.Living = on ? (byte)0 : (byte)1;
                db.UpdatePerson(person);
            });
            livingCell.Enable(editable);
            ts.Add(livingCell);

            if (!db.Gedcom)
            {
                // Privacy is shown as the localized name of its Person.Privacy member, and the
                // index chosen in the popup is stored directly as Private.
                LabelValueCell privacyCell = new LabelValueCell(this, SR.Get("Privacy"), SR.Get(((Person.Privacy)person.Private).ToString()), 0, editable);
                if (editable)
                {
                    privacyCell.Tapped += async (object sender, TapEventArgs e) =>
                    {
                        string[] choices = Util.GetEnumValues(typeof(Person.Privacy));
                        await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Privacy"), choices, person.Private, (int p) =>
                        {
                            person.Private = (byte)p;
                            db.UpdatePerson(person);
                            privacyCell.SetText(SR.Get(((Person.Privacy)person.Private).ToString()));
                        }), true);
                    };
                }
                ts.Add(privacyCell);

                // The never-married switch applies only to someone with no marriages, and outside
                // edit mode it appears only when already set.
                if (db.GetMarriages(person).Count == 0)
                {
                    if (editing || person.NeverMarried == 1)
                    {
                        LabelSwitchCell neverMarriedCell = new LabelSwitchCell(SR.Get("NeverMarried"), on: person.NeverMarried == 1, disabledIfOn: false,
                        toggled: (cell, on) =>
                        {
                            person.NeverMarried = on ? (byte)1 : (byte)0;
                            db.UpdatePerson(person);
                        });
                        neverMarriedCell.Enable(editable);
                        ts.Add(neverMarriedCell);
                    }
                }
            }


            // Created enabled regardless of editable, so the relationship action is available on
            // read-only databases too.
            LabelValueCell relationshipCell = new LabelValueCell(this, SR.Get("Relationship"),
                                                                 Families.Data.Relationship.GetRelationship(person.IDIR), 0, true);
            relationshipCell.Tapped += async (object sender, TapEventArgs e) =>
            {
                string message = "";
                // The variable mother holds the current relationship target's ID; the code treats
                // 0 as no target.
                int mother = Relationship.GetRelationshipTarget();
                // Same target as this person: offer a recalculation. Otherwise, the message names
                // the existing target if it can be loaded, followed by a request to make this
                // person the target.
                if (mother == person.IDIR)
                {
                    message += string.Format(SR.Get("RecalculateRelationships"), person.ToString(true));
                }
                else
                {
                    if (mother != 0)
                    {
                        Person motherP = db.GetPerson(mother);
                        if (motherP != null)
                        {
                            message = string.Format(SR.Get("RelationshipsCurrentlySet"), motherP.ToString(true));
                            message += "\n";
                        }
                    }
                    message += string.Format(SR.Get("SetRelationships"), person.ToString(true));
                }
                if (await DisplayAlert("", message, SR.Get("OK"), SR.Get("Cancel")))
                {
                    // Any exception from the calculation is shown as an alert; the cell text is
                    // refreshed afterwards either way.
                    try
                    {
                        await SetRelationships();
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert(SR.Get("Error"), ex.Message, SR.Get("OK"));
                    }
                    relationshipCell.SetText(Relationship.GetRelationship(person.IDIR));
                }
            };
            ts.Add(relationshipCell);

            Address address = db.GetAddress(person.IDAR);
            // The address row appears when editing or when the address formats to a non-empty
            // string; the callback stores the address ID it receives and saves.
            if (editing || !string.IsNullOrEmpty(address.ToString()))
            {
                AddLabelAddressEditor(ts, SR.Get("Address"), person.IDAR, Address.AddressKind.Mailing, person.IDIR, editable, (object idar, int a) =>
                {
                    person.IDAR = (int)idar;
                    db.UpdatePerson(person);
                });
            }

            // Media lists are read once per Layout, and these same list objects go to the editors
            // and list views opened from the cells; a count of 0 hides the row outside edit mode.
            List<ImageInfo> images = db.GetImages(person.IDIR, Database.MediaIdType.Person);
            if (editing || images.Count > 0)
            {
                AddLabelPicturesEditor(ts, person.ToString(false), person.IDIR, Database.MediaIdType.Person, images, (object o, int a) =>
                {
                    db.UpdatePerson(person);
                });
            }

            List<ImageInfo> documentInfoList = db.GetMedia((int)Database.MediaType.Document, person.IDIR, Database.MediaIdType.Person);
            if (editing || documentInfoList.Count > 0)
            {
                LabelValueCell documentsCell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);
                documentsCell.Tapped += async (object sender, TapEventArgs e) =>
                {
                    await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), person.ToString(true),
                                                          person.IDIR, Database.MediaIdType.Person, documentInfoList, null));
                };
                ts.Add(documentsCell);
            }

            List<ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, person.IDIR, Database.MediaIdType.Person);
            if (editing || audioInfoList.Count > 0)
            {
                LabelValueCell audioCell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
                audioCell.Tapped += async (object sender, TapEventArgs e) =>
                {
                    await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), person.ToString(true),
                                                          person.IDIR, Database.MediaIdType.Person, audioInfoList, null));
                };
                ts.Add(audioCell);
            }

            List<ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, person.IDIR, Database.MediaIdType.Person);
            if (editing || videoInfoList.Count > 0)
            {
                LabelValueCell videoCell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
                videoCell.Tapped += async (object sender, TapEventArgs e) =>
                {
                    await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), person.ToString(true),
                                                          person.IDIR, Database.MediaIdType.Person, videoInfoList, null));
                };
                ts.Add(videoCell);
            }

            // The source count covers the person's own citations plus those attached to alternate
            // names; the list-view callback recounts both so the cell updates without a full
            // relayout.
            List<DetailSource> sources = db.GetDetailSources(person.IDIR, Database.SourceCategory.Person);
            sources.AddRange(db.GetDetailSourcesForAKAs(person.IDIR));
            int sourcesCount = sources.Count;
            if (editing || sourcesCount > 0)
            {
                LabelValueCell sourcesCell = new LabelValueCell(this, SR.Get("Sources"), "", sources.Count, true);
                sourcesCell.Tapped += async (object sender, TapEventArgs e) =>
                {
                    await PushPageAsync(new DetailSourceListView(person.ToString(false), person.IDIR, 0, true, () =>
                    {
                        db.UpdatePerson(person);
                        var sources2 = db.GetDetailSources(person.IDIR, Database.SourceCategory.Person);
                        sources2.AddRange(db.GetDetailSourcesForAKAs(person.IDIR));
                        sourcesCell.Update(SR.Get("Sources"), "", Color.Black, sources2.Count, "forward");
                    }));
                };
                ts.Add(sourcesCell);
            }

            if (!db.Gedcom)
            {
                // To-dos, hashtags and stories follow one pattern: the callback re-reads the data
                // into the captured list, updates only its own cell's count and saves the person.
                List<ToDo> toDos = db.GetToDos(person.IDIR);
                if (editing || toDos.Count > 0)
                {
                    LabelValueCell toDoCell = new LabelValueCell(this, SR.Get("ToDo"), "", toDos.Count, true);
                    toDoCell.Tapped += async (object sender, TapEventArgs e) =>
                    {
                        await PushPageAsync(new ToDoListView(person.ToString(false), person.IDIR, () =>
                        {
                            toDos = db.GetToDos(person.IDIR);
                            toDoCell.Update(SR.Get("ToDo"), "", Color.Black, toDos.Count, "forward");
                            db.UpdatePerson(person);
                        }));
                    };
                    ts.Add(toDoCell);
                }

                // Tags are a bool array. FormatTags turns them into the display text, and an empty
                // result hides the row outside edit mode.
                string tags = Util.FormatTags(person.Tags);
                if (editing || !string.IsNullOrEmpty(tags))
                {
                    LabelValueCell tagsCell = new LabelValueCell(this, SR.Get("Tags"), tags, 0, editable);
                    if (editable)
                    {
                        tagsCell.Tapped += async (object sender, TapEventArgs e) =>
                        {
                            await PushPageAsync(new TagsView(person.ToString(true), person.Tags, (object o, int a) =>
                            {
                                person.Tags = (bool[])o;
                                db.UpdatePerson(person);
                                tagsCell.SetText(Util.FormatTags(person.Tags));
                            }));
                        };
                    }
                    ts.Add(tagsCell);
                }

                // Hashtags and stories are keyed by person.ID rather than IDIR and are offered
                // only when LegacyVersion is 9 or higher.
                if (db.LegacyVersion >= 9)
                {
                    List<Hashtag> hashtags = db.GetHashtags(person.ID);
                    if (editing || hashtags.Count > 0)
                    {
                        LabelValueCell hashtagsCell = new LabelValueCell(this, SR.Get("Hashtags"), "", hashtags.Count, true);
                        hashtagsCell.Tapped += async (object sender, TapEventArgs e) =>
                        {
                            await PushPageAsync(new HashtagListView(person.ToString(true), person.ID, () =>
                            {
                                hashtags = db.GetHashtags(person.ID);
                                hashtagsCell.Update(SR.Get("Hashtags"), "", Color.Black, hashtags.Count, "forward");
                                db.UpdatePerson(person);
                            }));
                        };
                        ts.Add(hashtagsCell);
                    }

                    List<StoryInfo> stories = db.GetStories(person.ID);
                    if (editing || stories.Count > 0)
                    {
                        LabelValueCell storiesCell = new LabelValueCell(this, SR.Get("Stories"), "", stories.Count, true);
                        storiesCell.Tapped += async (object sender, TapEventArgs e) =>
                        {
                            await PushPageAsync(new StoryListView(person.ToString(false), person.ID, () =>
                            {
                                stories = db.GetStories(person.ID);
                                storiesCell.Update(SR.Get("Stories"), "", Color.Black, stories.Count, "forward");
                                db.UpdatePerson(person);
                            }));
                        };
                        ts.Add(storiesCell);
                    }
                }

                // A null cell means the person has fewer than two marriages, so there is nothing
                // to choose.
                LabelValueCell preferredSpouseCell = GetPreferredSpouseCell();
                if (preferredSpouseCell != null)
                { 
                    ts.Add(preferredSpouseCell);
                }
            }

            // Events

            ts = new TableSection(SR.Get("EventsFacts"));
            tableView.Root.Add(ts);
            // GetEvents must run before the loop, because it rebuilds displayedEvents for the
            // current mode.
            GetEvents();
            // This section was just created and holds only event rows, so each row's index in it
            // equals the event's position in displayedEvents, which DisplayEvent relies on.
            foreach (Event evt in displayedEvents)
            {
                AddEvent(ts, evt, person);
            }

            // Notes

            ts = new TableSection(SR.Get("Notes"));
            tableView.Root.Add(ts);
            // Each of the three notes editors is shown in edit mode or when its text is set, and
            // writes its own Person field back.
            if (editing || !string.IsNullOrEmpty(person.Notes))
            {
                AddNotesEditor(ts, SR.Get("GeneralNotes"), person.Notes, person.IDIR, Database.IdType.GeneralNotes, (object text, int extra) =>
                {
                    person.Notes = (string)text;
                    db.UpdatePerson(person);
                });
            }
            if (editing || !string.IsNullOrEmpty(person.ReferencesX))
            {
                AddNotesEditor(ts, SR.Get("ResearchNotes"), person.ReferencesX, person.IDIR, Database.IdType.ResearchNotes, (object text, int extra) =>
                {
                    person.ReferencesX = (string)text;
                    db.UpdatePerson(person);
                });
            }
            if (editing || !string.IsNullOrEmpty(person.Medical))
            {
                AddNotesEditor(ts, SR.Get("MedicalNotes"), person.Medical, person.IDIR, Database.IdType.MedicalNotes, (object text, int extra) =>
                {
                    person.Medical = (string)text;
                    db.UpdatePerson(person);
                });
            }
            StackLayout stack = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Vertical };
            stack.Children.Add(tableView);
            // The add/remove toolbar is offered only in edit mode when the page was opened from
            // the family view.
            if (editing && fromFamilyView)
            {
                stack.Children.Add(AddBottomToolbar(this));
            }
            Content = stack;
        }        

        /// <summary>
        /// Builds the bottom bar with an add button on the left and a trash button on the right,
        /// separated by an expanding empty label. Answers are matched against the same localized
        /// strings used to build the action sheets.
        /// </summary>
        private StackLayout AddBottomToolbar(ContentPage page)
        {
            ToolbarImageButton addButton = new ToolbarImageButton("add");
            addButton.Up += async (object sender, MR.Gestures.DownUpEventArgs e) =>
            {
                // The spouse option is worded by gender; the female form of XAddSpouse is used
                // only when Gender equals Person.FEMALE.
                string[] select = { SR.Get("AddEvent"), SR.GetForGender("XAddSpouse", person.Gender == Person.FEMALE) };
                string choice = await DisplayActionSheet("", SR.Get("Cancel"), null, select);
                if (choice == SR.Get("Cancel"))
                    return;
                // An answer that matches no option, such as null, falls through every branch and
                // does nothing.
                if (choice == SR.Get("AddEvent"))
                    await AddNewEvent();
                else if (choice == SR.GetForGender("XAddSpouse", person.Gender == Person.FEMALE))
                    await AddSpouse();
            };

            ToolbarImageButton removeButton = new ToolbarImageButton("trash");
            removeButton.Up += async (object sender, MR.Gestures.DownUpEventArgs e) =>
            {
                // Delete is always offered. Unlinking from parents is offered only when the person
                // has a parents' family, and unlinking from a spouse only when the person holds a
                // slot in the current couple and the other slot is non-zero.
                List<string> choices = new List<string>();
                choices.Add(SR.Get("DeletePerson"));
                if (person.IDMRParents != 0)
                    choices.Add(SR.Get("UnlinkFromParents"));

                Couple couple = AppContext.CurrentCouple;
                string spouseName = "";
                string unlinkText = "";
                if (person.IDIR == couple.IDIRHusb && couple.IDIRWife != 0)
                {
                    spouseName = couple.WifeGivenName + " " + couple.WifeSurname;
                    unlinkText = SR.Get("UnlinkFromWife");
                }
                else if (person.IDIR == couple.IDIRWife && couple.IDIRHusb != 0)
                {
                    spouseName = couple.HusbGivenName + " " + couple.HusbSurname;
                    unlinkText = SR.Get("UnlinkFromHusband");
                }
                // unlinkText stays empty when no partner was found, so the spouse option is left
                // out in that case.
                if (spouseName.Length > 0)
                    choices.Add(unlinkText);

                string choice = await DisplayActionSheet("", SR.Get("Cancel"), null, choices.ToArray());
                if (choice == SR.Get("Cancel"))
                    return;

                if (choice == SR.Get("DeletePerson"))
                    await DeletePerson();
                else if (choice == SR.Get("UnlinkFromParents"))
                    await UnlinkPersonFromParents();
                else if (choice == unlinkText)
                    await UnlinkPersonFromSpouse();
            };

            // The toolbar is filled here and returned; Layout places it below the table.
            toolbar = Util.BottomToolbar(this);
            toolbar.Children.Add(addButton);
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
            toolbar.Children.Add(removeButton);
            return toolbar;
        }        

        /// <summary>
        /// Lists the spouse of each marriage, preselecting the one whose IDMR equals IDMRPref, and
        /// returns a cell whose popup stores the chosen marriage as preferred.
        /// </summary>
        private LabelValueCell GetPreferredSpouseCell()
        {
            List<Couple> marriages = db.GetMarriages(person);
            if (marriages.Count < 2)
            {
                return null;
            }

            List<string> spouses = new List<string>();
            // Stays 0 when no marriage matches IDMRPref, so the first spouse is shown.
            int selection = 0;
            for (int i = 0; i < marriages.Count; i++)
            {
                Couple marriage = marriages[i];
                if (person.IDIR == marriage.IDIRHusb)
                {
                    Person spouse = db.GetPerson(marriage.IDIRWife);
                    if (spouse != null)
                    {
                        spouses.Add(spouse.ToString(true));
                    }
                    else
                    {
                        // A marriage with no partner record is listed under the literal text
                        // Unknown.
                        spouses.Add("Unknown");
                    }

                    if (person.IDMRPref == marriage.IDMR)
                    {
                        selection = i;
                    }
                }
                else if (person.IDIR == marriage.IDIRWife)
                {
                    Person spouse = db.GetPerson(marriage.IDIRHusb);
                    if (spouse != null)
                    {
                        spouses.Add(spouse.ToString(true));
                    }
                    else
                    {
                        spouses.Add("Unknown");
                    }

                    if (person.IDMRPref == marriage.IDMR)
                    {
                        selection = i;
                    }
                }
            }

            string title = SR.Get("PreferredSpouse");
            // Example: marriages A, B and C, with IDMRPref equal to B's IDMR, give selection 1, so
            // B's spouse name is shown.
            LabelValueCell cell = new LabelValueCell(this, title, spouses[selection].ToString(), 0, true);
            cell.Tapped += async (object sender, TapEventArgs e) =>
            {
                await Navigation.PushPopupAsync(
                    new SelectionListPopup(title, spouses.ToArray(), selection, (int s) =>
                    {
                        // Writing back to the captured selection makes the next popup open on the
                        // last choice; a negative index stores nothing.
                        selection = s;
                        if (selection >= 0)
                        {
                            Couple marriage = marriages[selection];
                            person.IDMRPref = marriage.IDMR;
                            db.UpdatePerson(person);
                            cell.SetText(spouses[selection]);
                        }
                    }));
            };
            return cell;
        }

        /// <summary>
        /// Asks whether to create a new person or link an existing one as spouse. A woman gets a
        /// husband, and anyone else, including Unknown gender, gets a wife. Layout is passed as the
        /// callback so the page rebuilds afterwards.
        /// </summary>
        public async Task AddSpouse()
        {
            string action = SR.GetForGender("XAddSpouse", person.Gender == Person.FEMALE);
            Person.Action spouseAction = person.Gender == Person.FEMALE ? Person.Action.AddHusband : Person.Action.AddWife;
            string[] select = Util.GetAddButtons();
            string choice = await DisplayActionSheet(action, SR.Get("Cancel"), null, select);
            // A dismissed sheet (null) or Cancel does nothing.
            if (choice == null || choice == SR.Get("Cancel"))
                return;
            if (choice == SR.Get("AddNewPerson"))
                AddNewPerson(spouseAction, null, Layout);
            else if (choice == SR.Get("LinkExistingPerson"))
                LinkExistingPerson(spouseAction, null, Layout);
        }

        /// <summary>
        /// Detaches the person from every marriage, moves the current couple away from them, then
        /// deletes the record and leaves the page; nothing happens unless the user confirms.
        /// </summary>
        public async Task DeletePerson()
        {
            if (!await DisplayAlert(person.ToString(true), SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No")))
                return;

            // Unlink him from all spouses
            List<Couple> couples = db.GetMarriages(person);
            // Every marriage is unlinked before the current couple is adjusted and before the
            // record itself is deleted.
            foreach (Couple couple in couples)
            {
                db.UnlinkPersonFromSpouse(person, couple);
            }

            // If we have him as the current couple...
            Couple current = AppContext.CurrentCouple;
            // Defaults to the current couple and is replaced only when the remaining partner has a
            // marriage with a different IDMR.
            Couple newCouple = current;
            // Example: deleting the husband of current couple M1 whose wife also has marriage M2
            // clears M1's husband fields and picks M2. If M1 is her only marriage, M1 stays
            // current without a husband.
            if (current.IDIRHusb == person.IDIR)
            {
                // We used to have a husband, but now we're deleting him.
                current.IDIRHusb = 0;
                current.HusbGivenName = "";
                current.HusbSurname = "";
                current.HusbBirthSD = 0;
                current.HusbOrder = 0;
                Person wife = db.GetPerson(current.IDIRWife);
                couples = db.GetMarriages(wife);
                foreach (Couple couple in couples)
                {
                    if (couple.IDMR != current.IDMR)
                    {
                        newCouple = couple;
                        break;
                    }
                }
            }
            else if (current.IDIRWife == person.IDIR)
            {
                current.IDIRWife = 0;
                current.WifeGivenName = "";
                current.WifeSurname = "";
                current.WifeBirthSD = 0;
                current.WifeOrder = 0;
                Person husband = db.GetPerson(current.IDIRHusb);
                couples = db.GetMarriages(husband);
                foreach (Couple couple in couples)
                {
                    if (couple.IDMR != current.IDMR)
                    {
                        newCouple = couple;
                        break;
                    }
                }
            }

            if (current.IDIRHusb == 0 && current.IDIRWife == 0)
            {
                // We deleted both the husband & the wife, so we need to go find someone else to put to the front, or else
                // go to the home person
                List<Child> children;
                // Fallback order: the first child's marriage, then the deleted person's parents'
                // marriage, then home when the IDMRHead setting parses to non-zero, else an empty
                // Couple.
                List<Person> kids = db.GetChildren(current.IDMR, out children);
                if (kids.Count > 0)
                    AppContext.UpdateCurrentCouple(db.GetMarriage(kids[0]));
                else if (person.IDMRParents > 0)
                    AppContext.UpdateCurrentCouple(db.GetMarriage(person.IDMRParents));
                else if (Util.StringToInt(db.GetSetting("IDMRHead"), 0) != 0)
                    AppContext.GoHome();
                else
                    AppContext.UpdateCurrentCouple(new Couple());
            }
            else
            {
                // The remaining partner's other marriage, or the current couple without the
                // deleted person, becomes current.
                AppContext.UpdateCurrentCouple(newCouple);
            }

            // The record is deleted only after the current couple has been moved, then this page
            // is popped.
            db.DeletePerson(person.IDIR);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Confirms using the parents' family text from Couple.ToString(0), detaches the person,
        /// and reloads it so its fields reflect the database; the table is not rebuilt here.
        /// </summary>
        public async Task UnlinkPersonFromParents()
        {
            string familyAsChild = db.GetMarriage(person.IDMRParents).ToString(0);
            if (!await DisplayAlert(person.ToString(false), SR.Get("Unlink") + " " + SR.Get("from").ToLower() + " " + familyAsChild + "?", SR.Get("Yes"), SR.Get("No")))
                return;
            db.UnlinkPersonFromParents(person);
            // re-get the changed person
            person = db.GetPerson(person.IDIR);
        }

        /// <summary>
        /// Works only on the current couple. The person must hold one slot and the other slot must
        /// be non-zero; otherwise it returns without asking.
        /// </summary>
        public async Task UnlinkPersonFromSpouse()
        {
            Couple couple = AppContext.CurrentCouple;
            string spouseName = "";
            if (person.IDIR == couple.IDIRHusb && couple.IDIRWife != 0)
            {
                spouseName = couple.WifeGivenName + " " + couple.WifeSurname;
            }
            else if (person.IDIR == couple.IDIRWife && couple.IDIRHusb != 0)
            {
                spouseName = couple.HusbGivenName + " " + couple.HusbSurname;
            }
            if (spouseName.Length == 0)
                return;
            if (!await DisplayAlert(person.ToString(false), SR.Get("Unlink") + " " + SR.Get("from").ToLower() + " " + spouseName + "?", SR.Get("Yes"), SR.Get("No")))
                return;
            db.UnlinkPersonFromSpouse(person, AppContext.CurrentCouple);
            // re-get the changed record
            person = db.GetPerson(person.IDIR);
            // Passes the reloaded person, not a Couple, to UpdateCurrentCouple.
            AppContext.UpdateCurrentCouple(person);
        }

        /// <summary>
        /// Action-sheet form of the preferred-spouse choice. It builds the same spouse list as
        /// GetPreferredSpouseCell and stores the chosen marriage's IDMR as IDMRPref; with fewer
        /// than two marriages it returns at once.
        /// </summary>
        public async Task SetPreferredSpouse()
        {
            List<Couple> marriages = db.GetMarriages(person);
            if (marriages.Count < 2)
            {
                return;
            }

            List<string> spouses = new List<string>();
            int selection = 0;
            for (int i = 0; i < marriages.Count; i++)
            {
                Couple marriage = marriages[i];
                if (person.IDIR == marriage.IDIRHusb)
                {
                    Person spouse = db.GetPerson(marriage.IDIRWife);
                    if (spouse != null)
                    {
                        spouses.Add(spouse.ToString(true));
                    }
                    else
                    {
                        spouses.Add("Unknown");
                    }

                    if (person.IDMRPref == marriage.IDMR)
                    {
                        selection = i;
                    }
                }
                else if (person.IDIR == marriage.IDIRWife)
                {
                    Person spouse = db.GetPerson(marriage.IDIRHusb);
                    if (spouse != null)
                    {
                        spouses.Add(spouse.ToString(true));
                    }
                    else
                    {
                        spouses.Add("Unknown");
                    }

                    if (person.IDMRPref == marriage.IDMR)
                    {
                        selection = i;
                    }
                }
            }
            // The title asks for a husband only when Gender is Female; any other gender asks for a
            // wife.
            string title = person.Gender == (int)Person.GenderType.Female ? SR.Get("SetPreferredHusband") : SR.Get("SetPreferredWife");
            string choice = await DisplayActionSheet(title, SR.Get("Cancel"), null, spouses.ToArray());
            // The choice is mapped back by text. Cancel or null gives -1 and nothing is stored,
            // and when two spouses show the same name, IndexOf picks the first of them.
            selection = spouses.IndexOf(choice);
            if (selection < 0)
            {
                return;
            }
            Couple marriage1 = marriages[selection];
            person.IDMRPref = marriage1.IDMR;
            db.UpdatePerson(person);
        }

        /// <summary>
        /// Adds one tappable row for an event, with an italic heading for shared events. Tapping
        /// opens EventView on this row's index, and its callback relayouts the page.
        /// </summary>
        private void AddEvent(TableSection tableSection, Event evt, Person person)
        {
            string details;
            bool shared;
            string label = GetEventInfo(evt, person, out details, out shared);
            LabelValueCell cell = new LabelValueCell(this, label, details, 0, true);
            if (shared)
            {
                cell.SetHeadingFontAttributes(FontAttributes.Italic);
            }
            // Read before the row is added, so it is this row's zero-based position in the
            // section.
            int index = tableSection.Count;
            cell.Tapped += async (object sender, TapEventArgs e) =>
            {
                await DisplayEvent(evt, index, (object updatedEvt, int action) =>
                {
                    Layout();
                });
            };
            tableSection.Add(cell);
        }

        /// <summary>
        /// Returns the row label for an event and, through eventDescription, its detail text of
        /// date, place and description, with the owner's name placed first for shared events. It is
        /// public and static and reads the database from AppContext.
        /// </summary>
        public static string GetEventInfo(Event evt, Person person, out string eventDescription, out bool sharedEvent)
        {
            Database db = AppContext.DB;

            StringBuilder sb = new StringBuilder();
            bool showDescription = true;
            bool showDate = true;
            bool showPlace = true;
            EvtType evtType = null;
            // A negative IDER marks a special event; date and place are shown, but never the
            // description.
            if (evt.IDER < 0)
            {
                // special events don't look up the type
                showDescription = false;
                showDate = true;
                showPlace = true;
            }
            else
            {
                evtType = AppContext.DB.GetEventType(evt.IDET);
                // If the type lookup returns null, all three flags stay true and the label later
                // stays Unknown.
                if (evtType != null)
                {
                    showDescription = evtType.ShowDescription == 1;
                    showDate = evtType.ShowDate == 1;
                    showPlace = evtType.ShowPlace == 1;
                }
            }
            // Example: with date, place and description all set the text is "<date>, <place>",
            // then a line break and the description; with no date, the place starts the text.
            if (showDate && !string.IsNullOrEmpty(evt.EventD))
            {
                sb.Append(Date.FormatDate(evt.EventD, false));
            }
            string place = evt.Location;
            if (showPlace && !string.IsNullOrEmpty(place))
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append(place);
            }
            if (showDescription && !string.IsNullOrEmpty(evt.Description))
            {
                if (sb.Length > 0)
                    sb.Append("\r\n");
                sb.Append(evt.Description);
            }

            sharedEvent = false;
            string label = SR.Get("Unknown");
            if (evt.IDER < 0)
            {
                if (evt.IDER == -1)
                {
                    label = SR.Get("Marriage");
                }
                else
                {
                    // Other negative IDs pick their kind from the remainder of -IDER by 4; for
                    // example, IDER -6 gives 6 % 4 = 2, which is cast to SpecialEventType.
                    SpecialEventType type = (SpecialEventType)((-evt.IDER) % 4);
                    switch (type)
                    {
                        case SpecialEventType.Birth:
                            label = SR.Get("Birth");
                            break;
                        case SpecialEventType.Chris:
                            label = SR.Get("Christening");
                            break;
                        case SpecialEventType.Death:
                            label = SR.Get("Death");
                            break;
                        case SpecialEventType.Buried:
                            {
                                // A non-zero Cremated turns the burial label into Cremated.
                                if (person.Cremated == 0)
                                {
                                    label = SR.Get("Buried");
                                }
                                else
                                {
                                    label = SR.Get("Cremated");
                                }
                                break;
                            }
                    }
                }

                // On Legacy 8+ databases, a marriage event or a special event owned by someone
                // else is shared. The owner's role is appended to the label, and the owning couple
                // or person is put above the details.
                if (db.Legacy8Plus && (evt.IDER == -1 || evt.IDIR != person.IDIR))
                {
                    // This is a shared event (pass in the role played by the event's owner)
                    sharedEvent = true;
                    // The link is looked up by IDEX and its IDRO gives the role; a missing role
                    // just leaves the label unchanged.
                    EventLink eventLink = db.GetEventLink(evt.IDEX);
                    EventRole eventRole = db.GetEventRole(eventLink.IDRO);
                    if (eventRole != null)
                        label += $" ({eventRole.Role})";

                    if (eventLink.IDERType == (int)Database.EventIdType.MarriageVitalEvent)
                    {
                        Couple couple = db.GetMarriage(evt.IDIR);
                        sb.Insert(0, couple.ToString(0) + "\n");
                    }
                    else
                    {
                        Person pers = db.GetPerson(evt.IDIR);
                        sb.Insert(0, pers.ToString(false) + "\n");
                    }
                }
            }
            else
            {
                if (evtType != null)
                {
                    label = evtType.EventType.ToString();
                }

                // A regular event counts as shared only when its owner IDIR differs from this
                // person; link types other than Individual or Marriage get the role but no owner
                // line.
                if (db.Legacy8Plus && evt.IDIR != person.IDIR)
                {
                    // This is a shared event (pass in the role played by the event's owner)
                    sharedEvent = true;
                    EventLink eventLink = db.GetEventLink(evt.IDEX);
                    EventRole eventRole = db.GetEventRole(eventLink.IDRO);
                    if (eventRole != null)
                        label += $" ({eventRole.Role})";

                    if (eventLink.IDERType == (int)Database.EventIdType.Individual)
                    {
                        Person pers = db.GetPerson(evt.IDIR);
                        sb.Insert(0, pers.ToString(false) + "\n");
                    }
                    else if (eventLink.IDERType == (int)Database.EventIdType.Marriage)
                    {
                        Couple couple = db.GetMarriage(evt.IDIR);
                        sb.Insert(0, couple.ToString(0) + "\n");
                    }
                }
            }

            eventDescription = sb.ToString();
            return label;
        }

        /// <summary>
        /// Reloads Events as the four special events followed by the person's individual events,
        /// sorts them by date when the setting asks for it, then derives NextEventOrder and
        /// displayedEvents.
        /// </summary>
        private void GetEvents()
        {
            Events = new List<Event>();
            Events.Add(Event.GetSpecialEvent(SpecialEventType.Birth, person));
            Events.Add(Event.GetSpecialEvent(SpecialEventType.Chris, person));
            Events.Add(Event.GetSpecialEvent(SpecialEventType.Death, person));
            Events.Add(Event.GetSpecialEvent(SpecialEventType.Buried, person));
            Events.AddRange(db.GetEvents(person.IDIR, Database.EventIdType.Individual));
            if (AppContext.AppSettings.OrderEventsByDate)
                Events.Sort(CompareEvents);

            displayedEvents = new List<Event>();
            // Reset so the loop can raise it to one past the largest OrderX; for example, OrderX
            // values 0, 3 and 1 give 4.
            NextEventOrder = 0;
            foreach (Event evt in Events)
            {
                // Details are computed here only to decide whether the event is listed.
                GetEventInfo(evt, person, out string details, out bool shared);
                // figure out what our next order# would be
                if (evt.OrderX >= NextEventOrder)
                    NextEventOrder = evt.OrderX + 1;
                // Regular events are always listed. A special event is listed only when it has
                // details or in edit mode, so an empty Death row appears only while editing.
                if (evt.IDER >= 0 || details.Length != 0 || editing)
                {
                    displayedEvents.Add(evt);
                }
            }
        }

        /// <summary>
        /// Hands EventView the IDs of all displayed events in row order, together with the tapped
        /// index.
        /// </summary>
        private async Task DisplayEvent(Event evt, int index, UpdateDelegate update)
        {
            List<int> eventIDs = new List<int>();
            // On Legacy 8+ databases an event with a non-zero IDEX is identified by IDEX,
            // otherwise by IDER; older databases always use IDER.
            if (db.Legacy8Plus)
            {
                foreach (Event e in displayedEvents)
                {
                    if (e.IDEX == 0)
                        eventIDs.Add(e.IDER);
                    else
                        eventIDs.Add(e.IDEX);
                }
            }
            else
            {
                foreach (Event e in displayedEvents)
                {
                    eventIDs.Add(e.IDER);
                }
            }
            await PushPageAsync(new EventView(person.ToString(true), eventIDs, index, Database.IdType.IndividualEvent, person.IDIR, update));
        }

        /// <summary>
        /// SortedDictionary keeps type names in key order, so the popup index maps back to a name
        /// and then to its type ID. The new event is added to the person, and the page is rebuilt.
        /// The popup opens on index 0.
        /// </summary>
        private async Task AddNewEvent()
        {
            SortedDictionary<string, int> eventTypes = db.GetEventTypes();
            string[] eventTypeNames = eventTypes.Keys.ToArray();
            await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("EventType"), eventTypeNames, 0, (int selection) =>
            {
                db.AddEvent(eventTypes[eventTypeNames[selection]], person.IDIR, Database.EventIdType.Individual, person.ID);
                Layout();
            }));
        }

        /// <summary>
        /// Runs Relationship.Calculate for this person on a task-pool thread behind an
        /// indeterminate progress dialog with a Cancel button. The dialog is disposed when the
        /// calculation returns, and an exception from the task is rethrown to the caller by the
        /// await.
        /// </summary>
        public async Task SetRelationships()
        {
            // Clears the flag left by any earlier cancelled run before starting.
            cancelled = false;
            TraceIt.WriteLine("Calculating relationships for " + person.IDIR);
            ProgressDialogConfig cfg = new ProgressDialogConfig()
                                             .SetTitle(SR.Get("CalculatingRelationships"))
                                             .SetIsDeterministic(false)
                                             .SetCancel(SR.Get("Cancel"), () =>
                                             {
                                                 cancelled = true;
                                             });
            // dlg is assigned here before the task starts, so progress callbacks find the current
            // dialog.
            using (dlg = UserDialogs.Instance.Progress(cfg))
            {
                await Task.Factory.StartNew(() =>
                {
                    Relationship.Calculate(person.IDIR, UpdateRelationshipsProgress);
                });
            }
            TraceIt.WriteLine("Finished calculating relationships");
        }

        /// <summary>
        /// Progress callback invoked from the calculation thread. It posts the title change to the
        /// main thread, where the dialog lives, and returns the cancelled flag to the calculation;
        /// the number argument is not shown.
        /// </summary>
        private bool UpdateRelationshipsProgress(string title, int number)
        {
            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                dlg.Title = title;
            }));
            return cancelled;
        }

        /// <summary>
        /// Orders events by EventSD ascending. Two special events with equal EventSD are ordered by
        /// the remainder of IDER by 4: for IDER -5 and -6, C#'s signed % gives -1 and -2, and (-2)
        /// - (-1) = -1 puts -5 first. All other ties compare equal.
        /// </summary>
        public static int CompareEvents(Event x, Event y)
        {
            if (x.EventSD != y.EventSD)
                return x.EventSD - y.EventSD;
            if (x.IDER < 0 && y.IDER < 0)
                return (y.IDER % 4) - (x.IDER % 4);
            return 0;
        }
    }
}
