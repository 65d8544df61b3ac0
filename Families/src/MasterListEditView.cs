/*
 * Shows an editable, searchable list of one kind of master record (addresses, relationships,
 * statuses, event types, hashtags, locations, sources, surnames or to-do entries), chosen by the
 * Type passed to the constructor. The constructor builds the page through Layout and SearchLayout.
 * Every list reload goes through SetupList, which asks the database for that type's records and
 * passes each through AddItem so that the search text filters it. Tapping a row runs ItemSelected,
 * which edits the record either in a popup or on a pushed page and then reloads or patches the
 * list. The cells' context menus call back into Delete and ShowReferences, which ask the database
 * which persons use a record before it is deleted or listed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Families.CustomExtensions;
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Families
{
    /// <summary>
    /// A page that lists one master-record type. The listType field picks the branch taken in
    /// SetupList, ItemSelected, Add, GetReferencingPersons and Referenced.
    /// </summary>
    public class MasterListEditView : FamiliesContentPage
    {
        /// <summary>
        /// Used as the page title, the search bar placeholder, the popup headings and part of the
        /// delete and references prompts.
        /// </summary>
        private string title;
        /// <summary>
        /// Compared with typeof(...) in every branch; a type that no branch names gives an empty
        /// list and does nothing when tapped.
        /// </summary>
        private Type listType;
        /// <summary>
        /// Used only for addresses, where it is cast to Address.AddressKind to pick which kind of
        /// address is loaded and edited.
        /// </summary>
        private int typeIndex;
        /// <summary>
        /// Not used on this page itself; it is handed on to the SearchListView opened by
        /// ShowReferences.
        /// </summary>
        private PersonSelected personSelected;
        private ListView listView;
        private SearchBar searchBar;
        /// <summary>
        /// Starts true and is never changed in this class, so the search bar is built, AddItem
        /// filters by its text and UpdateList runs.
        /// </summary>
        private bool searching = true;
        private Database db = AppContext.DB;
        /// <summary>
        /// Replaced with a new collection on every SetupList call, so any earlier reference to it
        /// goes stale after a reload.
        /// </summary>
        private ObservableCollection<ListItem> listItems;
        /// <summary>
        /// Key passed to AddHelp to pick this page's help entry.
        /// </summary>
        private string helpTitle = "MasterListView";

        /// <summary>
        /// Fields are assigned before Layout runs because SearchLayout and SetupList read title and
        /// listType straight away.
        /// </summary>
        public MasterListEditView(string title, Type listType, int typeIndex, PersonSelected personSelected)
        {
            this.title = title;
            this.listType = listType;
            this.typeIndex = typeIndex;
            this.personSelected = personSelected;
            this.Title = title;
            AddTopToolbarAndMenu();
            Layout();
        }

        /// <summary>
        /// The Add toolbar button is created only when the database is writable. The help entry is
        /// added in both cases.
        /// </summary>
        private void AddTopToolbarAndMenu()
        {
            if (!db.ReadOnly)
            {
                // Formats the "Add" resource with an empty string, so the button shows the verb
                // with no type name. The popup in Add fills the same slot with the title.
                ToolbarItem add = new ToolbarItem(string.Format(SR.Get("Add"), ""), "add", () => { Add(); });
                this.ToolbarItems.Add(add);
            }
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Rebuilds the whole page content. Add also calls it after inserting a record, which
        /// replaces the search bar and the list view with new ones.
        /// </summary>
        public override void Layout()
        {
            if (searching)
            {
                SearchLayout();
            }
        }

        /// <summary>
        /// Builds the search bar first because SetupList, through AddItem, reads searchBar.Text. If
        /// the list view were built first, that read would fail on a null search bar.
        /// </summary>
        private void SearchLayout()
        {
            bool canWrite = !db.ReadOnly;

            if (searching)
            {
                searchBar = new SearchBar()
                {
                    Placeholder = title,
                };
                // Each text change rebuilds the whole list from the database, so filtering always
                // works on fresh data and not on the current collection.
                searchBar.TextChanged += (a, c) =>
                {
                    SetupList();
                };
            }

            listView = new ListView()
            {
                ItemTemplate = new DataTemplate(typeof(MasterListEditCell)),
                Margin = Util.GetOuterLayoutMargin(),
            };
            SetupList();
            // Rows open an editor on a single tap. Delete and Show References come from the cell's
            // context actions instead.
            listView.ItemTapped += async (sender, e) => { await ItemSelected((ListItem)e.Item); };

            StackLayout layout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // A new SearchBar has no text, so a rebuilt page always shows the unfiltered list
            // again.
            layout.Children.Add(searchBar);
            layout.Children.Add(listView);
            this.Content = layout;
        }

        /// <summary>
        /// Loads the records of listType and builds a new collection from them. Each branch picks
        /// the property that becomes the row name, and AddItem drops records whose name is empty or
        /// fails the search filter. Records keep the order in which the database returns them.
        /// </summary>
        private void SetupList()
        {
            listItems = new ObservableCollection<ListItem>();
            if (listType == typeof(Address))
            {
                // The address kind comes from typeIndex, so one page shows a single kind of
                // address.
                List<Address> addresses = db.GetAddresses((Address.AddressKind)typeIndex);
                foreach (Address addr in addresses)
                {
                    AddItem(addr.ToString(), addr);
                }
            }
            else if (listType == typeof(CPRelationship))
            {
                List<CPRelationship> relationships = db.GetCPRelationshipList();
                foreach (CPRelationship cpr in relationships)
                {
                    AddItem(cpr.CPRelation, cpr);
                }
            }
            else if (listType == typeof(ChildStatusRecord))
            {
                List<ChildStatusRecord> statuses = db.GetChildStatusList();
                foreach (ChildStatusRecord csr in statuses)
                {
                    AddItem(csr.ChildStatus, csr);
                }
            }
            else if (listType == typeof(EvtType))
            {
                List<EvtType> eventTypes = db.GetEventTypeList();
                foreach (EvtType evt in eventTypes)
                {
                    AddItem(evt.EventType, evt);
                }
            }
            else if (listType == typeof(Hashtag))
            {
                // Calls GetHashtags with 0; the argument is passed through as it is.
                List<Hashtag> hashtags = db.GetHashtags(0);
                foreach (Hashtag h in hashtags)
                {
                    AddItem(h.GroupName, h);
                }
            }
            else if (listType == typeof(LocationInfo))
            {
                List<LocationInfo> locations = db.GetLocationInfos();
                foreach (LocationInfo lr in locations)
                {
                    AddItem(lr.Location, lr);
                }
            }
            else if (listType == typeof(MarriageStatus))
            {
                List<MarriageStatus> statuses = db.GetMarriageStatusList();
                foreach (MarriageStatus ms in statuses)
                {
                    AddItem(ms.MarStatus, ms);
                }
            }
            else if (listType == typeof(MasterSource))
            {
                List<MasterSource> sources = db.GetMasterSources();
                foreach (MasterSource ms in sources)
                {
                    AddItem(ms.SrcName, ms);
                }
            }
            else if (listType == typeof(SourceType))
            {
                List<SourceType> sources = db.GetSourceTypeList();
                foreach (SourceType sr in sources)
                {
                    AddItem(sr.SrcType, sr);
                }
            }
            else if (listType == typeof(SurnameRecord))
            {
                List<SurnameRecord> surnames = db.GetSurnameRecords();
                foreach (SurnameRecord sr in surnames)
                {
                    AddItem(sr.Surname, sr);
                }
            }
            else if (listType == typeof(ToDoCategory))
            {
				List<ToDoCategory> categories = db.GetToDoCategoryList();
				foreach (ToDoCategory tc in categories)
                {
                    AddItem(tc.Category, tc);
                }
            }
            else if (listType == typeof(ToDoLocality))
            {
				List<ToDoLocality> localities = db.GetToDoLocalityList();
				foreach (ToDoLocality sr in localities)
                {
                    AddItem(sr.Locality, sr);
                }
            }

            // Assigning a new collection to ItemsSource makes the list view show the rebuilt list.
            listView.ItemsSource = listItems;
        }

        /// <summary>
        /// Adds a row only if the name is non-empty and, while searching, starts with the search
        /// text, ignoring case. For example, with the search text "sm", "Smith" is kept and
        /// "Asmund" is dropped. A null search text keeps every name.
        /// </summary>
        private void AddItem(string name, object item)
        {
            if (string.IsNullOrEmpty(name)) return;
            // Both sides are lowercased with ToLower, which follows the current culture.
            if (searching && searchBar.Text != null && !name.ToLower().StartsWith(searchBar.Text.ToLower())) return;
            listItems.Add(new ListItem(name, item));
        }

        /// <summary>
        /// The edits that UpdateList can apply to the current collection without reloading it from
        /// the database.
        /// </summary>
        enum ListAction
        {
            Update,
            Add,
            Delete
        }

        /// <summary>
        /// Patches listItems in place, comparing names without regard to case. Add inserts before
        /// the first row whose lowercased name sorts after the new one, or appends if none does.
        /// Update replaces each row with the same name, and Delete removes it. For example, adding
        /// "Carol" to [Alice, Bob, Dave] stops at i = 2, because "dave" compares greater than
        /// "carol", and inserts there.
        /// </summary>
        private void UpdateList(ListItem item, ListAction action)
        {
            if (searching)
            {
                for (int i = 0; i < listItems.Count; ++i)
                {
                    ListItem li = listItems[i];
                    if (action == ListAction.Add)
                    {
                        // This ordering assumes the rows are already sorted by name. Otherwise the
                        // new item lands before the first larger name it meets.
                        if (li.Name.ToLower().CompareTo(item.Name.ToLower()) > 0)
                        {
                            listItems.Insert(i, item);
                            return;
                        }
                    }
                    else
                    {
                        if (li.Name.ToLower().Equals(item.Name.ToLower()))
                        {
                            if (action == ListAction.Update)
                            {
                                // Replacing the row by index raises a Replace change on the
                                // ObservableCollection, so the list view redraws that row with the
                                // new name.
                                listItems[i] = item;
                            }
                            else
                            {
                                // The loop keeps going after a removal, and i still moves forward,
                                // so the row that moves into position i is not checked.
                                listItems.Remove(li);
                            }
                        }
                    }
                }
                // Reached only when no row sorted after the new name, so the item goes at the end.
                // An empty list also ends up here.
                if (action == ListAction.Add)
                    listItems.Add(item);
            }
        }

        /// <summary>
        /// Finds a row by exact, case-sensitive name and by the runtime type of its record. Returns
        /// null when none matches.
        /// </summary>
        private ListItem FindListItem(string name, Type type)
        {
            foreach (ListItem item in listItems)
            {
                if (item.Info.GetType() == type && item.Name == name) return item;
            }
            return null;
        }

        /// <summary>
        /// Opens the editor for the tapped row. Addresses, locations and master sources open their
        /// own pages even when the database is read-only. Every other type opens only when it is
        /// writable, so tapping one of them in a read-only database does nothing. Most editors
        /// reload the list through SetupList when they report back.
        /// </summary>
        private async Task ItemSelected(ListItem listItem)
        {
            bool canWrite = !db.ReadOnly;
            object o = listItem.Info;
            if (listType == typeof(Address))
            {
                Address address = (Address)o;
                // Passes the record's IDAR, the address kind from typeIndex and -1 to the address
                // page. Its callback reloads the whole list.
                await PushPageAsync(new AddressView(address.IDAR, (Address.AddressKind)typeIndex, -1,
                    (addr, action) =>
                    {
                        SetupList();
                    }));
            }
            else if (canWrite && listType == typeof(CPRelationship))
            {
                CPRelationship cpRelationship = (CPRelationship)o;
                // The popup limits the entry to 1–50 characters and capitalizes words. On return,
                // the record is renamed in place, saved, and the list reloaded.
                await Navigation.PushPopupAsync(new EntryPopup(title, cpRelationship.CPRelation, EntryPopup.EditType.Default, 1, 50,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
                            cpRelationship.CPRelation = (string)text;
                            db.Update(cpRelationship);
                            SetupList();
                        }));
            }
            else if (canWrite && listType == typeof(ChildStatusRecord))
            {
                ChildStatusRecord childStatus = (ChildStatusRecord)o;
                await Navigation.PushPopupAsync(new EntryPopup(title, childStatus.ChildStatus, EntryPopup.EditType.Default, 1, 50,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
                            childStatus.ChildStatus = (string)text;
                            db.Update(childStatus);
                            SetupList();
                        }));
            }
            else if (canWrite && listType == typeof(EvtType))
            {
                EvtType eventType = (EvtType)o;
                // Event types allow up to 100 characters. Unlike the other popups, this one
                // patches the row through UpdateList instead of reloading the list.
                await Navigation.PushPopupAsync(new EntryPopup(title, eventType.EventType, EntryPopup.EditType.Default, 1, 100,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
                            eventType.EventType = (string)text;
                            db.Update(eventType);
                            // Name has to be set before UpdateList, because UpdateList matches
                            // rows by the name of the item it is given. The tapped row is that
                            // same object, so it is found by its new name.
                            listItem.Name = eventType.EventType;
                            UpdateList(listItem, ListAction.Update);
                        }));
            }
            else if (canWrite && listType == typeof(Hashtag))
            {
                Hashtag hashtag = (Hashtag)o;
                // Hashtags are edited on their own page, whose callback reloads the list.
                await PushPageAsync(new HashtagEditView(hashtag,
                    (i, a) =>
                    {
                        SetupList();
                    }));
            }
            else if (listType == typeof(LocationInfo))
            {
                LocationInfo locInfo = (LocationInfo)o;
                // Opens the location page by IDLR and passes true. The list is reloaded when the
                // page reports back.
                await PushPageAsync(new LocationView(locInfo.IDLR, true,
                    (i, a) =>
                    {
                        SetupList();
                    }));
            }
            else if (canWrite && listType == typeof(MarriageStatus))
            {
                MarriageStatus marriageStatus = (MarriageStatus)o;
                // Marriage statuses are limited to 30 characters, the same limit Add uses for this
                // type.
                await Navigation.PushPopupAsync(new EntryPopup(title, marriageStatus.MarStatus, EntryPopup.EditType.Default, 1, 30,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
                            marriageStatus.MarStatus = (string)text;
                            db.Update(marriageStatus);
                            SetupList();
                        }));
            }
            else if (listType == typeof(MasterSource))
            {
                MasterSource source = (MasterSource)o;
                // Passes both the source's IDSR and its current name to the source page.
                await PushPageAsync(new MasterSourceView(source.IDSR, source.SrcName,
                    (i, a) =>
                    {
                        SetupList();
                    }));
            }
            else if (canWrite && listType == typeof(SourceType))
            {
                SourceType sourceType = (SourceType)o;
                await Navigation.PushPopupAsync(new EntryPopup(title, sourceType.SrcType, EntryPopup.EditType.Default, 1, 30,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
                            sourceType.SrcType = (string)text;
                            db.Update(sourceType);
                            SetupList();
                        }));
            }
            else if (canWrite && listType == typeof(SurnameRecord))
            {
                SurnameRecord surnameRecord = (SurnameRecord)o;
                // Surnames allow up to 255 characters. This callback is async because it waits for
                // a confirmation alert before it saves.
                await Navigation.PushPopupAsync(new EntryPopup(title, surnameRecord.Surname, EntryPopup.EditType.Default, 1, 255,
                        CapitalizationType.Words,
                        async (text, action) =>
                        {
                            string oldSurname = surnameRecord.Surname;
                            // An unchanged name stops here, so the user is not asked to confirm
                            // and the database is not touched.
                            if ((string)text == oldSurname)
                            {
                                return;
                            }
                            // If the user declines, the record is left untouched and the list is
                            // not reloaded.
                            if (!await DisplayAlert(SR.Get("SaveChanges"), SR.Get("ConfirmChangeSurname"),
                                    SR.Get("Yes"), SR.Get("No")))
                            {
                                return;
                            }
                            surnameRecord.Surname = (string)text;
                            db.Update(surnameRecord);
                            // Saves the record first, then calls UpdateSurname with the old and
                            // new names so that the change reaches the places that still hold the
                            // old surname.
                            db.UpdateSurname(oldSurname, surnameRecord.Surname);
                            SetupList();
                        }));
            }
            else if (canWrite && listType == typeof(ToDoCategory))
            {
				ToDoCategory todoCategory = (ToDoCategory)o;
                // To-do categories are limited to 30 characters, matching the limit in Add.
                await Navigation.PushPopupAsync(new EntryPopup(title, todoCategory.Category, EntryPopup.EditType.Default, 1, 30,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
							todoCategory.Category = (string)text;
                            db.Update(todoCategory);
                            SetupList();
                        }));
            }
            else if (canWrite && listType == typeof(ToDoLocality))
            {
				ToDoLocality todoLocality = (ToDoLocality)o;
                // To-do localities allow up to 255 characters, the default limit in Add.
                await Navigation.PushPopupAsync(new EntryPopup(title, todoLocality.Locality, EntryPopup.EditType.Default, 1, 255,
                        CapitalizationType.Words,
                        (text, action) =>
                        {
							todoLocality.Locality = (string)text;
                            db.Update(todoLocality);
                            SetupList();
                        }));
            }
        }

        /// <summary>
        /// Adds a record of listType. Addresses are created on the address page. Every other type
        /// is entered in a text popup whose length limit depends on the type. This method is async
        /// void, so callers cannot await it, and an exception thrown inside it is not passed back
        /// to them.
        /// </summary>
        private async void Add()
        {
            if (listType == typeof(Address))
            {
                Address addr = new Address();
                // Passes id 0 with the address kind from typeIndex. The callback rebuilds the page
                // with Layout, not just the list with SetupList.
                await PushPageAsync(
                    new AddressView(0, (Address.AddressKind)typeIndex, 0,
                        (text, action) =>
                        {
                            Layout();
                        }));
            }
            else
            {
                // The limits below match the ones ItemSelected uses when editing: 30 for source
                // types, marriage statuses and to-do categories, 50 for child statuses and
                // relationships, 100 for event types, and 255 for every other type.
                int maxLength = 255;

                if (listType == typeof(SourceType) || listType == typeof(MarriageStatus) || listType == typeof(ToDoCategory))
                {
                    maxLength = 30;
                }
                else if (listType == typeof(ChildStatusRecord) || listType == typeof(CPRelationship))
                {
                    maxLength = 50;
                }
                else if (listType == typeof(EvtType))
                {
                    maxLength = 100;
                }

                EntryPopup popup = new EntryPopup(string.Format(SR.Get("Add"), title), "", EntryPopup.EditType.Default, 1,
                    maxLength, CapitalizationType.Words,
                    (text, action) =>
                    {
                        string entry = (string)text;
                        // Blank or whitespace-only entries are ignored.
                        if (entry.Trim().Length == 0) return;
                        // A name that exactly matches a row already on screen (case-sensitive, and
                        // only among the rows the search filter kept) is not inserted again; the
                        // list scrolls to the existing row instead.
                        foreach (ListItem item in listItems)
                        {
                            if (item.Name == entry)
                            {
                                listView.ScrollTo(item, ScrollToPosition.Start, false);
                                return;
                            }
                        }
                        // Holds the new record of whichever type is being added. Each branch
                        // creates one with only its name set.
                        object noTypeObject = null;
                        if (listType == typeof(LocationInfo))
                        {
                            noTypeObject = new LocationInfo() { Location = entry };
                        }
                        else if (listType == typeof(MasterSource))
                        {
                            // Master sources are created with InsertDefault and then renamed and
                            // saved with Update. That is why the generic Insert below skips them.
                            MasterSource ms = db.InsertDefault<MasterSource>();
                            ms.SrcName = entry;
                            noTypeObject = ms;
                            db.Update(ms);
                        }
                        else if (listType == typeof(SurnameRecord))
                        {
                            noTypeObject = new SurnameRecord() { Surname = entry };
                        }
                        else if (listType == typeof(SourceType))
                        {
                            noTypeObject = new SourceType() { SrcType = entry };
                        }
                        else if (listType == typeof(EvtType))
                        {
                            noTypeObject = new EvtType() { EventType = entry };
                        }
                        else if (listType == typeof(Hashtag))
                        {
                            noTypeObject = new Hashtag() { GroupName = entry };
                        }
                        else if (listType == typeof(MarriageStatus))
                        {
                            noTypeObject = new MarriageStatus() { MarStatus = entry };
                        }
                        else if (listType == typeof(ChildStatusRecord))
                        {
                            noTypeObject = new ChildStatusRecord() { ChildStatus = entry };
                        }
                        else if (listType == typeof(CPRelationship))
                        {
                            noTypeObject = new CPRelationship() { CPRelation = entry };
                        }
                        else if (listType == typeof(ToDoCategory))
                        {
							noTypeObject = new ToDoCategory() { Category = entry };
							}
                        else if (listType == typeof(ToDoLocality))
							{
                            noTypeObject = new ToDoLocality() { Locality = entry };
                        }
                        if (listType != typeof(MasterSource))
                        {
                            db.Insert(noTypeObject);
                        }
                        // Rebuilds the page so the new record is loaded from the database. The new
                        // search bar is empty, so the filter does not hide the record.
                        Layout();
                        // Looks up the row by name and record type in the rebuilt list and scrolls
                        // until it is visible.
                        listView.ScrollTo(FindListItem(entry, noTypeObject.GetType()), ScrollToPosition.MakeVisible, false);
                    });
                await Navigation.PushPopupAsync(popup);
            }
        }

        /// <summary>
        /// Refuses to delete a record that any person still uses, then asks the user to confirm.
        /// Only after both checks does it delete the record from the database and remove the first
        /// row whose name matches, ignoring case. Called from the cell's Delete context action.
        /// </summary>
        private async void Delete(ListItem item)
        {
            // Referenced returns false for types it does not check, such as hashtags, so those go
            // straight to the confirmation prompt.
            if (Referenced(item))
            {
                await DisplayAlert(SR.Get("CannotDelete"), SR.Get("ItemBeingUsed"), SR.Get("OK"));
                return;
            }
            if (!await DisplayAlert(title + " " + item.Name, SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No")))
            {
                return;
            }
            db.Delete(item.Info);
            for (int i = 0; i < listItems.Count; ++i)
            {
                ListItem li = listItems[i];
                if (li.Name.ToLower().Equals(item.Name.ToLower()))
                {
                    listItems.Remove(li);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the first row whose name matches exactly, loads the persons that use its record,
        /// writes them with WriteSearchList and opens them in a SearchListView. Nothing happens if
        /// no row has that name.
        /// </summary>
        private async void ShowReferences(string itemName)
        {
            for (int i = 0; i < listItems.Count; ++i)
            {
                ListItem li = listItems[i];
                if (li.Name == itemName)
                {
                    List<PersonIndexRecord> refPersons = GetReferencingPersons(li.Info);
                    db.WriteSearchList(refPersons, true);
                    // The local title hides the field of the same name, so the field is read as
                    // this.title.
                    string title = $"{SR.Get("Using")} {this.title} '{li.Name}'";
                    await PushPageAsync(new SearchListView(title, refPersons, typeof(TopView), personSelected));
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the persons that use a record. Each type is matched by its own id, except
        /// surnames, which are matched by text across all persons. Unhandled types, hashtags among
        /// them, give an empty list.
        /// </summary>
        private List<PersonIndexRecord> GetReferencingPersons(object item)
        {
            List<PersonIndexRecord> records = new List<PersonIndexRecord>();
            if (item is Address)
            {
                records = db.GetPersonAddressReferences(((Address)item).IDAR);
            }
            else if (item is LocationInfo)
            {
                records = db.GetPersonLocationReferences(((LocationInfo)item).IDLR);
            }
            else if (item is SurnameRecord)
            {
                records = db.GetPersonSurnameReferences(((SurnameRecord)item).Surname, Database.PersonFilter.All);
            }
            else if (item is MasterSource)
            {
                records = db.GetPersonSourceReferences(((MasterSource)item).IDSR);
            }
            else if (item is SourceType)
            {
                records = db.GetPersonSourceTypeReferences(((SourceType)item).IDST);
            }
            else if (item is EvtType)
            {
                records = db.GetPersonEventTypeReferences(((EvtType)item).IDET);
            }
            else if (item is MarriageStatus)
            {
                records = db.GetPersonMarriageStatusReferences(((MarriageStatus)item).IDMS);
            }
            else if (item is ChildStatusRecord)
            {
                records = db.GetPersonChildStatusReferences(((ChildStatusRecord)item).IDCS);
            }
            else if (item is CPRelationship)
            {
                records = db.GetPersonCPRelationshipReferences(((CPRelationship)item).IDCP);
            }
			else if (item is ToDoCategory)
            {
                records = db.GetPersonToDoCategoryReferences(((ToDoCategory)item).IDTC);
            }
			else if (item is ToDoLocality)
			{
                records = db.GetPersonToDoLocalityReferences(((ToDoLocality)item).IDTL);
            }
            return records;
        }

        /// <summary>
        /// Asks the same reference queries as GetReferencingPersons and returns true when any
        /// person is found. For surnames it searches by the row name rather than by a field of the
        /// record.
        /// </summary>
        private bool Referenced(ListItem item)
        {
            if (item.Info is Address)
            {
                return db.GetPersonAddressReferences(((Address)item.Info).IDAR).Count > 0;
            }
            else if (item.Info is LocationInfo)
            {
                return db.GetPersonLocationReferences(((LocationInfo)item.Info).IDLR).Count > 0;
            }
            else if (item.Info is SurnameRecord)
            {
                return db.GetPersonSurnameReferences(item.Name, Database.PersonFilter.All).Count > 0;
            }
            else if (item.Info is MasterSource)
            {
                return db.GetPersonSourceReferences(((MasterSource)item.Info).IDSR).Count > 0;
            }
            else if (item.Info is SourceType)
            {
                return db.GetPersonSourceTypeReferences(((SourceType)item.Info).IDST).Count > 0;
            }
            else if (item.Info is EvtType)
            {
                return db.GetPersonEventTypeReferences(((EvtType)item.Info).IDET).Count > 0;
            }
            else if (item.Info is MarriageStatus)
            {
                return db.GetPersonMarriageStatusReferences(((MarriageStatus)item.Info).IDMS).Count > 0;
            }
            else if (item.Info is ChildStatusRecord)
            {
                return db.GetPersonChildStatusReferences(((ChildStatusRecord)item.Info).IDCS).Count > 0;
            }
            else if (item.Info is CPRelationship)
            {
                return db.GetPersonCPRelationshipReferences(((CPRelationship)item.Info).IDCP).Count > 0;
            }
			else if (item.Info is ToDoCategory)
            {
                return db.GetPersonToDoCategoryReferences(((ToDoCategory)item.Info).IDTC).Count > 0;
            }
			else if (item.Info is ToDoLocality)
            {
                return db.GetPersonToDoLocalityReferences(((ToDoLocality)item.Info).IDTL).Count > 0;
            }
            // Reached for hashtags and any other type not listed, which counts them as
            // unreferenced.
            return false;
        }

        /// <summary>
        /// The row template: a name label bound to ListItem.Name, plus a forward arrow and a Delete
        /// context action when the database is writable. A Show References action is added in all
        /// cases. The read-only check happens once, when each cell is built.
        /// </summary>
        class MasterListEditCell : ViewCell
        {
            public MasterListEditCell()
            {
                bool canWrite = !AppContext.DB.ReadOnly;
                Label nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                StackLayout stackLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(10, 3, 0, 5),
                    Orientation = StackOrientation.Horizontal,
                    Children = { nameLabel }
                };
                if (canWrite)
                {
                    Image forwardImage = new Image
                    {
                        Source = ImageSource.FromFile("forward.png"),
                        HorizontalOptions = LayoutOptions.End,
                        HeightRequest = 16,
                        IsOpaque = true,
                    };
                    stackLayout.Children.Add(forwardImage);
                }
                View = stackLayout;

                if (canWrite)
                {
                    MenuItem actionDelete = new MenuItem
                    {
                        Text = SR.Get("Delete"),
                        IsDestructive = true,
                    };
                    // Binding to "." makes the command parameter the cell's binding context, which
                    // is the ListItem of that row.
                    actionDelete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                    actionDelete.Clicked += (sender, e) =>
                    {
                        // Util.GetContentPage finds the page that holds this cell, and the result
                        // is cast to MasterListEditView to reach its private Delete method.
                        ListItem item = (ListItem)((MenuItem)sender).CommandParameter;
                        ((MasterListEditView)Util.GetContentPage(this)).Delete(item);
                    };
                    ContextActions.Add(actionDelete);
                }

                MenuItem actionShowReferences = new MenuItem
                {
                    Text = SR.Get("ShowReferences"),
                };
                actionShowReferences.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                actionShowReferences.Clicked += (sender, e) =>
                {
                    ListItem item = (ListItem)((MenuItem)sender).CommandParameter;
                    ((MasterListEditView)Util.GetContentPage(this)).ShowReferences(item.Name);
                };
                // Show References is added even when the database is read-only, because it only
                // reads data.
                ContextActions.Add(actionShowReferences);
            }
        }

        /// <summary>
        /// A row of the list: the name shown, and the record it came from in Info. Name can be set
        /// so that an edit can rename a row in place; Info can only be set by the constructor.
        /// </summary>
        class ListItem
        {
            public string Name { get; set; }
            public object Info { get; private set; }

            public ListItem(string name, object info)
            {
                this.Name = name;
                this.Info = info;
            }

            /// <summary>
            /// Returns the first character of Name. An empty Name would throw here, but AddItem
            /// never creates a row with an empty name.
            /// </summary>
            public string Label
            {
                get
                {
                    return Name[0].ToString();
                }
            }
        }
    }
}
