/*
 * Shows the locations from the database as a searchable, sortable list page. It is used either to
 * pick a location for a callback or, through the second constructor, to find the people who
 * reference a location. Layout builds the search bar, list and bottom toolbar; it runs on first
 * appearance and again after each add, sort or location edit, and reloads the list from the
 * database each time. Every reload goes through LocationListItemCollection.GetData, which filters
 * by the search text, sorts on the comma-separated fields in the order held in the static
 * sortOrder array, and rewrites each location's text into that order. When locations are editable,
 * a tap opens the location editor and each row offers a delete action and a show-references
 * action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

using Rg.Plugins.Popup.Extensions;

using Families.Data;
namespace Families {
    public class LocationListView : FamiliesContentPage {
        /// <summary>
        /// True only for the constructor that takes a PersonSelected callback; outside edit mode it
        /// decides whether a tap returns the location or lists the people who use it.
        /// </summary>
        private readonly bool selectPerson;
        private readonly LocationSelected locationSelected;
        private readonly PersonSelected personSelected;
        /// <summary>
        /// Zero-based field positions in comparison and display order, shared by every instance and
        /// refilled by SetSortOrder before each use. For example, [3,0,1,2,4,5,6,7,8] puts the
        /// fourth comma-separated field first.
        /// </summary>
        private static int[] sortOrder;
        /// <summary>
        /// Starting search text; null in the second constructor means the full master list with
        /// editing.
        /// </summary>
        private readonly string location;
        private readonly bool editLocations;
        private string helpTitle = "LocationListView";
        private ListView listView;
        private ObservableCollection<LocationItemValue> listItems;
        private Database db = AppContext.DB;

        // view locations
        public LocationListView(LocationSelected locationSelected) {
            Title = SR.Get("Locations");
            this.locationSelected = locationSelected;
            this.selectPerson = false;
            AddTopToolbarAndMenu();
        }

        // select location for person or family event
        public LocationListView(string location, PersonSelected personSelected) {
            Title = SR.Get("Locations");
            this.location = location;
            if (location == null) {
                helpTitle = "Master List View";
            }
            // Editing is offered only for the unfiltered master list on a writable database. It
            // must be set before AddTopToolbarAndMenu, which checks it.
            this.editLocations = this.location == null && !AppContext.DB.ReadOnly;
            this.personSelected = personSelected;
            this.selectPerson = true;
            AddTopToolbarAndMenu();
        }

        /// <summary>
        /// The page is built only on first appearance, so returning from a pushed page keeps the
        /// current list and search text; later rebuilds come from explicit Layout calls.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            if (this.listView != null) {
                return;
            }
            Layout();
        }

        override public void Layout() {
            // The list is rebuilt from the constructor's location text, not from what is typed in
            // the search bar, so each relayout after an add, edit or sort resets the filter to
            // that text.
            listItems = SetupList(location);

            // The cell type is fixed for the page: edit cells carry the delete and show-references
            // context actions.
            var cellType = editLocations ? typeof(LocationTextEditCell) : typeof(LocationTextCell);

            this.listView = new ListView {
                ItemTemplate = new DataTemplate(cellType),
                ItemsSource = this.listItems,
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
            };
            // A null item is ignored; otherwise edit mode takes priority over both selection
            // modes.
            listView.ItemTapped += async (sender, e) => {
                if (e.Item == null) {
                    return;
                }

                if (this.editLocations) {
                    var item = (LocationItemValue)e.Item;
                    // The editor's callback reruns Layout so a changed location shows in the
                    // rebuilt list.
                    await PushPageAsync(new LocationView(item.Info.IDLR, true, (i, a) => Layout()));
                }
                else {
                    if (!this.selectPerson) {
                        this.locationSelected(((LocationItemValue)e.Item).Info);
                        await Navigation.PopAsync();
                    }
                    else {
                        var item = (LocationItemValue)e.Item;
                        // Collects the people who reference the location, stores them as the
                        // current search list (replacing any previous one) and opens them in a
                        // SearchListView whose selection goes to personSelected.
                        var personList = db.GetPersonLocationReferences(item.Info.IDLR);
                        db.WriteSearchList(personList, clearFirst:true);
                        string listMesssage = string.Format("{0} {1}\n'{2}'", SR.Get("using"), SR.Get("Location"), item.Info.Location);
                        await PushPageAsync(new SearchListView(listMesssage, personList, typeof(TopView), personSelected));
                    }
                }
            };

            var searchBar = new SearchBar {
                Placeholder = SR.Get("Location"),
            };
            // Each text change replaces the whole collection with a freshly filtered and sorted
            // one rather than filtering the existing items.
            searchBar.TextChanged += (a, b) => {
                listItems = SetupList(searchBar.Text);
                listView.ItemsSource = listItems;
                if (selectPerson) { // used to maintain search when returning from location edit screen
                    this.db.SetSetting("FAMILIES_LastSearch", searchBar.Text);
                    this.db.SetSetting("FAMILIES_LastSearchType", AppContext.SearchType.SearchByLocation.ToString());
                }
            };
            // Text is assigned after the handler is attached, so a starting text that changes the
            // bar's text passes through the same filtering and settings code.
            searchBar.Text = location;

            var mainGrid = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            mainGrid.Children.Add(searchBar);
            mainGrid.Children.Add(listView);
            mainGrid.Children.Add(AddBottomToolbar(this));

            this.Content = mainGrid;
        }

        /// <summary>
        /// Adds the Add toolbar item only for an editable master list on a writable database, then
        /// adds the help item keyed by helpTitle, which the second constructor may already have
        /// changed.
        /// </summary>
        private void AddTopToolbarAndMenu() {
            if (!db.ReadOnly) {
                if (editLocations) {
                    var add = new ToolbarItem(string.Format(SR.Get("Add"), ""), "add", () => Add(), ToolbarItemOrder.Default);
                    ToolbarItems.Add(add);
                }
            }
            AddHelp(this.helpTitle);
        }

        /// <summary>
        /// Appends a Sort button to the shared bottom toolbar returned by Util.BottomToolbar.
        /// </summary>
        private StackLayout AddBottomToolbar(ContentPage page) {
            var sort = new ToolbarTextButton(SR.Get("Sort")) {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            sort.Clicked += async (object sender, EventArgs e) => {
                await Sort();
            };
            var divider = new Label() {HorizontalOptions = LayoutOptions.FillAndExpand};
            StackLayout toolbar = Util.BottomToolbar(this);
            toolbar.Children.Add(sort);
            return toolbar;
        }

        private async void Add() {
            // Prompts for a new name. The callback ignores blank input, and if a displayed name
            // matches exactly (case-sensitive) it scrolls to that row instead of inserting a
            // duplicate.
            var entryDialog = new EntryPopup(string.Format(SR.Get("Add"), SR.Get("Location")), "", EntryPopup.EditType.Default, 1, 255, CapitalizationType.Words, (UpdateDelegate)((text,action) => {
                string location = (string)text;
                if (location.Trim().Length == 0) {
                    return;
                }
                foreach (LocationItemValue li in this.listItems) {
                    if (li.Name == location) {
                        listView.ScrollTo(li, ScrollToPosition.Start, false);
                        return;
                    }
                }
                // Location and ShortName both start as the typed text. Layout then reloads from
                // the database so the new row appears in its sorted position before it is scrolled
                // into view.
                db.Insert(new LocationInfo { Location = location, ShortName = location });
                this.Layout();
                listView.ScrollTo(FindListItem(location), ScrollToPosition.MakeVisible, false);
            }));
            await Navigation.PushPopupAsync(entryDialog);
        }

        /// <summary>
        /// Returns the first row whose displayed name equals name exactly, or null when none does.
        /// </summary>
        private LocationItemValue FindListItem(string name) {
            foreach (LocationItemValue li in listItems) {
                if (li.Name == name) {
                    return li;
                }
            }
            return null;
        }
        /// <summary>
        /// Shows the nine field positions in the current sort order and saves the order the user
        /// arranges.
        /// </summary>
        private async Task Sort() {
            SetSortOrder();
            string position = SR.Get("Position");
            string[] sortNames = {
                position + " 1 (" + SR.Get("City") + ")",
                position + " 2 (" + SR.Get("County") + ")",
                position + " 3 (" + SR.Get("StateProv") + ")",
                position + " 4 (" + SR.Get("Country") + ")",
                position + " 5",
                position + " 6",
                position + " 7",
                position + " 8",
                position + " 9"
            };
            var sortItems = new NameItem[sortNames.Length];
            // Each item carries its 1-based position as its value. With sortOrder [2,0,1,...], the
            // first item is "Position 3 (StateProv)" with value 3.
            for (var i = 0; i < 9; i++) {
                int j = sortOrder[i];
                sortItems[i] = new NameItem(sortNames[j], j + 1);
            }
            // The callback receives the reordered items and saves their values comma-joined, for
            // example "3,1,2,4,5,6,7,8,9". SetSortOrder later reads this back by subtracting one
            // from each value, and Layout then re-sorts the list with the new order.
            await PushPageAsync(new SortListView(SR.Get("LocationSort"), sortItems, "Location Sort View", (i, o) => {
                sortItems = (NameItem[])i;
                var sb = new StringBuilder();
                for (var j = 0; j < sortItems.Length; j++) {
                    if (sb.Length > 0) {
                        sb.Append(",");
                    }
                    sb.Append(sortItems[j].Item);
                }
                AppContext.AppSettings.LocationSortOrder = sb.ToString();
                Families.Data.Settings.Write(AppContext.AppSettings);
                this.Layout();
            }));
        }

        /// <summary>
        /// Copies GetData's list into a new ObservableCollection so it can be bound and so Delete
        /// can remove rows from the view.
        /// </summary>
        ObservableCollection<LocationItemValue> SetupList(string searchText) {
            ObservableCollection<LocationItemValue> locationInfos = new ObservableCollection<LocationItemValue>();
            foreach (var lv in LocationListItemCollection.GetData(searchText)) {
                locationInfos.Add(lv);
            }
            return locationInfos;
        }
        // read the sort order from the Settings, falling back to the natural order
        static void SetSortOrder() {
            string sortOrder = AppContext.AppSettings.LocationSortOrder;
            // A new array replaces the shared one on each call. The setting is split into at most
            // nine fields. A null setting, fewer than nine fields or a non-number throws, and the
            // catch resets all nine positions to 0..8, so a partly read value never survives.
            LocationListView.sortOrder = new int[9];
            try {
                var ss = sortOrder.Split(new[] { ',' }, 9);
                for (var i = 0; i < 9; i++) {
                    LocationListView.sortOrder[i] = (int.Parse(ss[i].Trim()) - 1);
                }
            }
            catch {
                for (var i = 0; i < 9; i++) {
                    LocationListView.sortOrder[i] = i;
                }
            }
        }
        /// <summary>
        /// Builds the list rows from the database.
        /// </summary>
        class LocationListItemCollection : ObservableCollection<LocationItemValue> {
            public string Title { get; private set; }
            public string LongTitle { get { return this.Title; } }
            public LocationListItemCollection(string title) : base() {
                Title = title;
            }
            /// <summary>
            /// Loads every location and keeps those whose text contains the search text, ignoring
            /// case; an empty search keeps all. It then sorts by the configured field order,
            /// rewrites each location's text into that order, and returns one row per non-empty
            /// text with diacritics removed.
            /// </summary>
            public static List<LocationItemValue> GetData(string searchText) {
                var locationInfos = AppContext.DB.GetLocationInfos();
                if (searchText != null) {
                    var locations = new List<LocationInfo>();
                    foreach (LocationInfo li in locationInfos) {
                        if (li.Location.ToLower().Contains(searchText.ToLower())) {
                            locations.Add(li);
                        }
                    }
                    locationInfos = locations;
                }
                // The order is reread here so a change saved by Sort applies to CompareLocations
                // and ReorderLocationText, which both read the static array.
                SetSortOrder();
                // Sorting runs on the stored field order, before ReorderLocationText rewrites
                // Location on these same objects into display order.
                locationInfos.Sort(CompareLocations);
                ReorderLocationText(locationInfos);
                var lvs = new List<LocationItemValue>();
                foreach (LocationInfo info in locationInfos) {
                    var text = RemoveDiacritics(info.Location);
                    // Empty texts are skipped, which keeps LocationItemValue.Label from indexing
                    // an empty Name.
                    if (!String.IsNullOrEmpty(text)) {
                        lvs.Add(new LocationItemValue(text, info));
                    }
                }
                return lvs;
            }
            /// <summary>
            /// FormD splits an accented letter such as é into e plus a combining mark; dropping the
            /// NonSpacingMark characters leaves e.
            /// </summary>
            public static string RemoveDiacritics(string s) {
                string normalizedString = s.Normalize(NormalizationForm.FormD);
                StringBuilder stringBuilder = new StringBuilder();

                for (int i = 0; i < normalizedString.Length; i++) {
                    char c = normalizedString[i];
                    if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                        stringBuilder.Append(c);
                }

                return stringBuilder.ToString();
            }
            /// <summary>
            /// Compares two locations field by field in sortOrder order, counting a missing field
            /// as empty, ignoring case and returning on the first difference. Fields are not
            /// trimmed, and splitting into at most nine parts leaves any extra commas inside the
            /// ninth field. With the natural order, "Ogden,Utah" sorts before "Provo,Utah" on field
            /// 0.
            /// </summary>
            static int CompareLocations(LocationInfo x, LocationInfo y) {
                var xss = x.Location.Split(new[] { ',' }, 9);
                var yss = y.Location.Split(new[] { ',' }, 9);
                for (var i = 0; i < 9; i++) {
                    var j = sortOrder[i];
                    string xField = null;
                    if (j >= xss.Length) {
                        xField = "";
                    }
                    else {
                        try {
                            xField = xss[j];
                        }
                        catch (Exception) {
                        }
                    }
                    string yField = j >= yss.Length ? "" : yss[j];
                    var c = string.Compare(xField, yField, StringComparison.InvariantCultureIgnoreCase);
                    if (c != 0) {
                        return c;
                    }
                }
                return 0;
            }
            /// <summary>
            /// Computes maxIndex as the highest position taken from sortOrder before the first
            /// entry already in its natural place. With [3,0,1,2,4,...] the scan stops at index 4
            /// and gives 3; with the natural order it stops at once and gives 0.
            /// </summary>
            static void ReorderLocationText(List<LocationInfo> locationInfos) {
                int maxIndex = 0;
                for (int i = 0; i < sortOrder.Length; i++) {
                    if (sortOrder[i] == i) {
                        break;
                    }
                    if (sortOrder[i] > maxIndex) {
                        maxIndex = sortOrder[i];
                    }
                }
                // reorder text into sort order, discarding any extra text, filling in blanks as needed
                for (var j = 0; j < locationInfos.Count; j++) {
                    var list = new List<string>();
                    var parts = locationInfos[j].Location.Split(new[] { ',' }, 9);
                    for (var k = 0; k < sortOrder.Length; k++) {
                        var index = sortOrder[k];
                        // A non-blank field is kept, trimmed; a missing or blank one becomes an
                        // empty entry only while k is below the larger of the field count and
                        // maxIndex. With [3,0,1,2,...], "Provo, Utah County, Utah, USA" becomes
                        // "USA, Provo, Utah County, Utah"; with the natural order, "Provo,,Utah"
                        // becomes "Provo, , Utah".
                        if (index < parts.Length && parts[index].Trim().Length > 0) {
                            list.Add(parts[index].Trim());
                        }
                        else {
                            if (k < Math.Max(parts.Length, maxIndex)) {
                                list.Add("");
                            }
                        }
                    }
                    StringBuilder sb = new StringBuilder();
                    for (int index = 0; index < list.Count; index++) {
                        if (index > 0) {
                            sb.Append(", ");
                        }
                        sb.Append(list[index]);
                    }
                    // Overwrites Location on the objects returned by GetLocationInfos; the rows
                    // show this rewritten text.
                    locationInfos[j].Location = sb.ToString();
                }
            }
        }
        /// <summary>
        /// Plain row used when locations are not editable: one label bound to the row's Name.
        /// </summary>
        class LocationTextCell : ViewCell {
            public LocationTextCell() {
                var name = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) 
                };
                name.SetBinding(Label.TextProperty, "Name");

                var mainGrid = new Grid { 
                    Padding = new Thickness(5, 0, 5, 0)
                };
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.Children.Add(name);
                View = mainGrid;
            }
        }
        class LocationTextEditCell : ViewCell {
            public LocationTextEditCell() {
                // The forward arrow and the Delete action appear only on a writable database; Show
                // References is always added.
                var showTouch = !AppContext.DB.ReadOnly;

                var name = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) 
                };
                name.SetBinding(Label.TextProperty, "Name");
                var row = new StackLayout {
                    Spacing = 0,
                    Padding = new Thickness(10, 3, 0, 5),
                    Orientation = StackOrientation.Horizontal,
                    Children = { name },
                };
                if (showTouch) {
                    var forward = new Image {
                        Source = ImageSource.FromFile("forward.png"),
                        HorizontalOptions = LayoutOptions.End,
                        HeightRequest = 16, 
                        IsOpaque = true
                    };
                    row.Children.Add(forward);
                }
                View = row;

                if (showTouch) {
                    var deleteAction = new MenuItem { Text = SR.Get("Delete"), IsDestructive = true }; // red background
                    // Binding "." passes the row's LocationItemValue as CommandParameter, so the
                    // handler knows which row the action belongs to.
                    deleteAction.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                    deleteAction.Clicked += (sender, e) => {
                        // The owning page is found through Util.GetContentPage and cast to
                        // LocationListView to reach its private Delete.
                        var o = (LocationItemValue)((MenuItem)sender).CommandParameter;
                        ((LocationListView)Util.GetContentPage(this)).Delete(o);
                    };
                    ContextActions.Add(deleteAction);
                }
                var referencesAction = new MenuItem { Text = SR.Get("ShowReferences") };
                referencesAction.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                referencesAction.Clicked += (sender, e) => {
                    var o = (LocationItemValue)((MenuItem)sender).CommandParameter;
                    ((LocationListView)Util.GetContentPage(this)).ShowReferences(o.Name);
                };
                ContextActions.Add(referencesAction);
            }
        }

        /// <summary>
        /// One list row: Name is the display text after reordering and diacritic removal, and Info
        /// is the database record it came from.
        /// </summary>
        class LocationItemValue : IComparable<LocationItemValue> {
            // the name is the same as the Location
            public string Name { get; private set; }
            public LocationInfo Info { get; private set; }
            int IComparable<LocationItemValue>.CompareTo(LocationItemValue value) {
                // Orders rows by Name with string.CompareTo, which is culture-sensitive.
                return this.Name.CompareTo(value.Name);
            }
            public LocationItemValue(string name, LocationInfo locationInfo) {
                this.Name = name;
                this.Info = locationInfo;
            }
            /// <summary>
            /// First character of Name; GetData never creates a row with an empty Name.
            /// </summary>
            public string Label { get { return this.Name[0].ToString(); } }
        }

        /// <summary>
        /// Refuses to delete a location that any person still references, then asks for
        /// confirmation before deleting the record.
        /// </summary>
        async void Delete(LocationItemValue item) {
            if (db.GetPersonLocationReferences(item.Info.IDLR).Count > 0) {
                await DisplayAlert(SR.Get("CannotDelete"), SR.Get("ItemBeingUsed"), SR.Get("OK"));
                return;
            }
            var delete = await DisplayAlert(SR.Get("Location") + " " + item.Name, SR.Get("Delete") + "?",
                    SR.Get("Yes"), SR.Get("No"));
            if (!delete) {
                return;
            }
            db.Delete(item.Info);
            // Removes only the first row whose name matches ignoring case; removing it from the
            // bound ObservableCollection updates the list without a relayout.
            for (int i = 0; i < this.listItems.Count; i++) {
                var li = this.listItems[i];
                if (li.Name.ToLower().Equals(item.Name.ToLower())) {
                    listItems.Remove(li);
                    return;
                }
            }
        }
        /// <summary>
        /// Finds the first row with this exact name and lists the people who reference it, as a
        /// non-edit tap does, replacing the stored search list.
        /// </summary>
        async void ShowReferences(string itemName) {
            foreach (LocationItemValue li in listItems) {
                if (li.Name == itemName) {
                    var personList = db.GetPersonLocationReferences(li.Info.IDLR);
                    db.WriteSearchList(personList, clearFirst:true);
                    string listMesssage = string.Format("{0} {1} '{2}'", SR.Get("Using"), SR.Get("Location"), li.Name);
                    await PushPageAsync(new SearchListView(listMesssage, personList, typeof(TopView), personSelected));
                    break;
                }
            }
        }
    }
}
