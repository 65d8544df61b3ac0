/*
 * Shows a searchable list of people and, on a tap, reports the chosen person through a callback
 * and returns to a given earlier page. Layout runs on every OnAppearing and again after a sort or
 * options change, rebuilding the search bar, heading and list. SetupList turns the cached
 * personList into NameItemValue rows, filtered by the search text and the married or alternate
 * name settings. personList is read from the database only while it is null, so sorting clears it
 * to force a reload in the new order, and search filtering reuses it. The sort choice and the
 * tapped row's position are kept in AppContext so they persist when the page is left and shown
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Rg.Plugins.Popup.Extensions;
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Text;
using Families.Data;

namespace Families
{
    public class SearchListView : FamiliesContentPage
    {
        /// <summary>
        /// Database captured once when the page is constructed.
        /// </summary>
        Database db = AppContext.DB;
        string helpTitle = "SearchListView";

        readonly string heading;
        /// <summary>
        /// Cache of the rows to show; null means SetupList loads them from the database. A non-null
        /// list passed to the constructor is shown as given until a sort clears it.
        /// </summary>
        List<PersonIndexRecord> personList;
        /// <summary>
        /// Page type to return to; the tap handler removes pages below this one until the page
        /// directly beneath is this type or a subclass of it.
        /// </summary>
        readonly Type returnToView;
        readonly PersonSelected selected;
        SearchBar searchBar;
        ListView listView;
        Label headingLabel;

        /// <summary>
        /// Replaced with a new collection by each SetupList run, so listView.ItemsSource must be
        /// reassigned after every run.
        /// </summary>
        ObservableCollection<NameItemValue> items;

        public SearchListView(string heading, List<PersonIndexRecord> personList, Type returnToView, PersonSelected selected)
        {
            this.personList = personList;
            this.returnToView = returnToView;
            this.selected = selected;
            Title = SR.Get("SearchList");
            this.heading = heading;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Layout();
        }

        /// <summary>
        /// The ToolbarItems check keeps the help item from being added again, because Layout runs
        /// on every appearance.
        /// </summary>
        public override async void Layout()
        {
            if (ToolbarItems.Count == 0)
                AddTopToolbarAndMenu();

            // The placeholder names the current sort field, which is also the field the search
            // text is matched against.
            searchBar = new SearchBar()
            {
                Placeholder = SR.Get(AppContext.SearchListSortBy.ToString()),
            };
            // Each text change rebuilds every row from the cached personList without a database
            // read, then rebinds the list and recounts the heading.
            searchBar.TextChanged += async (a, c) =>
            {
                await SetupList();
                listView.ItemsSource = items;
                // Heading reads, for example, "1 Individual" or "12 Individuals", followed by the
                // heading passed to the constructor.
                headingLabel.Text = $"{items.Count} {(items.Count == 1 ? SR.Get("Individual") : SR.Get("Individuals"))} {heading}";
                return;
            };
            // Must finish before the heading label and list view are built, because both read
            // items.
            await SetupList();

            headingLabel = new Label()
            {
                Text = $"{items.Count} {(items.Count == 1 ? SR.Get("Individual") : SR.Get("Individuals"))} {heading}",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HeightRequest = 44,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.FromHex("#E8E8E8"),
            };
            StackLayout headingLayout = new StackLayout()
            {
                HeightRequest = 50,
            };
            headingLayout.Children.Add(headingLabel);

            DataTemplate itemTemplate = new DataTemplate(typeof(TextCell));
            itemTemplate.SetBinding(TextCell.TextProperty, nameof(NameItemValue.Name));
            itemTemplate.SetBinding(TextCell.TextColorProperty, nameof(NameItemValue.NameColor));
            itemTemplate.SetBinding(TextCell.DetailProperty, nameof(NameItemValue.DateInfo));

            listView = new ListView()
            {
                ItemTemplate = itemTemplate,
                ItemsSource = items,
                Margin = Util.GetOuterLayoutMargin(),
            };

            // SearchListIndex is a position in the list built on an earlier visit. The options
            // popup, which can hide married or alternate names and so shorten the list, resets it;
            // a list that is shorter for another reason (such as another file's) selects nothing.
            if (AppContext.SearchListIndex >= 0 && AppContext.SearchListIndex < items.Count)
            {
                listView.SelectedItem = items[AppContext.SearchListIndex];
                listView.ScrollTo(listView.SelectedItem, ScrollToPosition.MakeVisible, false);
            }

            listView.ItemTapped += (sender, e) =>
            {
                NameItemValue n = (NameItemValue)e.Item;

                // Saved so the same row is selected and scrolled into view on the next Layout.
                AppContext.SearchListIndex = items.IndexOf(n);

                // With a null callback the tap only navigates back.
                if (selected != null)
                    selected.Invoke(db.GetPerson(n.IDIR));

                try
                {
                    // With a stack of Home, Family, Picker and this page, and returnToView of
                    // Family, Picker is removed and the loop stops at Family, so the pop below
                    // lands on Family. A null returnToView makes IsSubclassOf throw, and any
                    // exception from this walk goes to the catch.
                    while (true)
                    {
                        Type next = Navigation.NavigationStack[Navigation.NavigationStack.Count - 2].GetType();

                        if (next == returnToView || next.IsSubclassOf(returnToView))
                            break;

                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    }
                }
                catch(Exception ex)
                {
                    TraceIt.WriteException(ex);
                    // Sends the comma-joined titles of the remaining pages with the error.
                    Page[] pages = Navigation.NavigationStack.ToArray();
                    List<string> titles = new List<string>();
                    foreach (Page p in pages)
                        titles.Add(p.Title);
                    string s = String.Join(",", titles);
                    TraceIt.TrackError(ex, "SearchListView", "Pop", s);
                }

                // Runs whether or not the walk succeeded; the pop is not animated and not awaited.
                Navigation.PopAsync(false);
            };

            StackLayout layout = new StackLayout()
            {
                Spacing = 0,
            };
            if (headingLabel != null)
                layout.Children.Add(headingLayout);
            layout.Children.Add(searchBar);
            layout.Children.Add(listView);
            layout.Children.Add(AddBottomToolbar());

            Content = layout;
        }
        void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        StackLayout AddBottomToolbar()
        {
            toolbar = Util.BottomToolbar(this);

            ToolbarTextButton sortButton = new ToolbarTextButton(SR.Get("Sort"))
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            sortButton.Clicked += async (sender, e) =>
            {
                bool showID = AppContext.AppSettings.ShowIdAfterName;
                // Each label sits at its SortBy value as an integer, so the array lines up only if
                // Surname and GivenName are 0 and 1 and RIN is 2. The ID option is offered only
                // when IDs are shown after names.
                string[] buttons = new string[showID ? 3 : 2];
                buttons[(int)Database.SortBy.Surname] = SR.Get("Surname");
                buttons[(int)Database.SortBy.GivenName] = SR.Get("GivenName");
                if (showID)
                    buttons[(int)Database.SortBy.RIN] = SR.Get(db.Gedcom ? "ID" : "RIN");

                string result = await DisplayActionSheet(SR.Get("SortBy"), SR.Get("Cancel"), null, buttons);

                // A sheet dismissed without Cancel gives null, which keeps the order too.
                if (result == SR.Get("Cancel") || result == null)
                    return;

                // The chosen label's position in buttons maps straight back to the SortBy value.
                AppContext.SearchListSortBy = (Database.SortBy)buttons.ToList().IndexOf(result);

                // Clearing the cache makes SetupList reload from the database in the new order
                // instead of reusing the old one.
                personList = null;
                Layout();
            };

            toolbar.Children.Add(sortButton);

            ToolbarTextButton optionsButton = new ToolbarTextButton(SR.Get("Options"))
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            optionsButton.Clicked += async (sender, e) =>
            {
                // The popup gets a callback that clears the saved row position and rebuilds the
                // page.
                await Navigation.PushPopupAsync(new SearchListOptionsPopup(delegate ()
                {
                    AppContext.SearchListIndex = -1;
                    Layout();
                }));
            };

            toolbar.Children.Add(optionsButton);

            return toolbar;
        }

        async Task SetupList()
        {
            if (personList == null)
            {
                // Tables under 10000 rows load on the calling thread. Larger ones load on a
                // background task behind an indeterminate progress dialog, which is disposed when
                // the load finishes.
                if (db.GetRowCount("SearchList") < 10000)
                {
                    personList = db.GetSearchList(AppContext.SearchListSortBy);
                }
                else
                {
                    ProgressDialogConfig config = new ProgressDialogConfig()
                    {
                        Title = String.Format(SR.Get("Loading"), SR.Get("SearchList")),
                        IsDeterministic = false,
                    };
                    using (IProgressDialog progress = UserDialogs.Instance.Progress(config))
                    {
                        await Task.Run(() => personList = db.GetSearchList(AppContext.SearchListSortBy));
                    }
                }
            }

            ObservableCollection<NameItemValue> nameItemValues = new ObservableCollection<NameItemValue>();

            foreach (Data.PersonIndexRecord pe in personList)
            {
                var searchString = new StringBuilder();

                string s = pe.Surname;
                if (AppContext.AppSettings.SurnameInUppercase)
                    s = s.ToUpper();
                // The sign of OrderX gives the name kind: negative is married, positive is
                // alternate, and zero is a primary name with no prefix. Married and alternate
                // names are dropped when their setting is off, and otherwise marked with "§ " or
                // "~ ".
                if (pe.OrderX < 0)      // Married name
                {
                    if (!AppContext.AppSettings.IncludeMarriedNames)
                        continue;
                    searchString.Append("§ ");
                }
                else if (pe.OrderX > 0) // Alternate name
                {
                    if (!AppContext.AppSettings.IncludeAlternateNames)
                        continue;
                    searchString.Append("~ ");
                }

                string nameString;
                if (AppContext.SearchListSortBy == Database.SortBy.Surname)
                {
                    // The prefix test ignores case, so upper-casing the surname does not change
                    // matches; "mac" keeps "MacLeod".
                    if (!string.IsNullOrEmpty(searchBar.Text))
                        if (!s.StartsWith(searchBar.Text, StringComparison.CurrentCultureIgnoreCase))
                            continue;
                    searchString.Append(s);
                    searchString.Append(", ");
                    searchString.Append(pe.GivenName);
                    if (AppContext.AppSettings.ShowIdAfterName)
                    {
                        string id = pe.IDIR.ToString();
                        searchString.Append($" [{id}]");
                    }
                    nameString = searchString.ToString();
                }
                else
                {
                    // Given-name and ID sorts test their own field by prefix; with RIN sort,
                    // typing 12 keeps IDs 12, 120 and 1234.
                    if (!string.IsNullOrEmpty(searchBar.Text))
                    {
                        if (AppContext.SearchListSortBy == Database.SortBy.GivenName)
                        {
                            if (!pe.GivenName.StartsWith(searchBar.Text, StringComparison.CurrentCultureIgnoreCase))
                                continue;
                        }
                        else if (AppContext.SearchListSortBy == Database.SortBy.RIN)
                        {
                            if (!pe.IDIR.ToString().StartsWith(searchBar.Text, StringComparison.CurrentCultureIgnoreCase))
                                continue;
                        }
                    }
                    searchString.Append(pe.GivenName);
                    searchString.Append(" ");
                    searchString.Append(s);
                    if (AppContext.AppSettings.ShowIdAfterName)
                    {
                        string id = pe.IDIR.ToString();
                        searchString.Append($" [{id}]");
                    }
                    nameString = searchString.ToString();
                }
                // The builder is cleared and reused for the date line.
                searchString.Length = 0;

                string birth = Date.FormatDate(pe.BirthD, false);
                string death = Date.FormatDate(pe.DeathD, false);

                // If birth formats as 1900 and death as 1980, the line is " 1900 - 1980"; with
                // only a birth it is " 1900 - ". When both are empty, the lone " - " is cleared
                // below so no detail text shows.
                if (birth.Length > 0)
                    searchString.Append($" {birth}");
                searchString.Append(" - ");
                if (death.Length > 0)
                    searchString.Append($"{death}");
                if (searchString.ToString() == " - ")
                    searchString.Length = 0;
                string dateString = searchString.ToString();

                // Name colour comes from gender, not from the name kind.
                Color c = Util.GetPersonColor(pe.Gender);

                nameItemValues.Add(new NameItemValue(nameString, c, dateString, pe.IDIR));
            }
            items = nameItemValues;
        }

        /// <summary>
        /// Builds upper-cased comparison keys for the current sort. Under RIN sort the IDs compare
        /// as text, so "10" sorts before "9".
        /// </summary>
        static int CompareIndexRecord(PersonIndexRecord x, PersonIndexRecord y)
        {
            StringBuilder sbx = new StringBuilder();
            StringBuilder sby = new StringBuilder();
            if (AppContext.SearchListSortBy == Database.SortBy.Surname)
            {
                sbx.Append(x.Surname.ToUpper());
                sbx.Append(", ");
                sbx.Append(x.GivenName.ToUpper());
                sby.Append(y.Surname.ToUpper());
                sby.Append(", ");
                sby.Append(y.GivenName.ToUpper());
            }
            else if (AppContext.SearchListSortBy == Database.SortBy.GivenName)
            {
                sbx.Append(x.GivenName.ToUpper());
                sbx.Append(" ");
                sbx.Append(x.Surname.ToUpper());
                sby.Append(y.GivenName.ToUpper());
                sby.Append(" ");
                sby.Append(y.Surname.ToUpper());
            }
            else
            {
                sbx.Append(x.IDIR.ToString());
                sby.Append(y.IDIR.ToString());
            }
            return sbx.ToString().CompareTo(sby.ToString());
        }
    }

    /// <summary>
    /// Row model bound by property name in the list's TextCell template; IDIR is the key used to
    /// fetch the person on a tap.
    /// </summary>
    public class NameItemValue : IComparable<NameItemValue>
    {
        public string Name { get; private set; }
        public Color NameColor { get; private set; }
        public string DateInfo { get; private set; }
        public int IDIR { get; private set; }

        public NameItemValue(string name, Color nameColor, string dateInfo, int idir)
        {
            Name = name;
            NameColor = nameColor;
            DateInfo = dateInfo;
            IDIR = idir;
        }

        /// <summary>
        /// Orders by the full displayed name, including any "§ " or "~ " prefix and ID suffix.
        /// </summary>
        int IComparable<NameItemValue>.CompareTo(NameItemValue value)
        {
            return this.Name.CompareTo(value.Name);
        }
    }
}
