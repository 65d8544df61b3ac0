/*
 * Lets the user pick a master source by name from a searchable list and reports the chosen
 * source's IDSR through the selected callback. The constructor calls Layout once, which puts a
 * search bar above a ListView filled by SetupList from MasterSourceListItemCollection.GetData.
 * Each change to the search text reloads from the database and replaces the list's source with a
 * new collection. The search matches the text anywhere in a name, ignoring case. Tapping a row
 * pops the page and then calls the callback with that row's IDSR.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Families.Data;

namespace Families
{
    public class MasterSourceListView : FamiliesContentPage
    {
        /// <summary>
        /// Key handed to AddHelp for this page's help.
        /// </summary>
        string helpTitle = "MasterSourceListView";
        SelectionChanged selected;
        /// <summary>
        /// Search text for the first list; it starts empty, which lists every source that has a
        /// name.
        /// </summary>
        string masterSource;
        /// <summary>
        /// Holds only the first list; later searches give the ListView new collections without
        /// updating this field.
        /// </summary>
        ObservableCollection<MasterSourceItemValue> listItems;

        public MasterSourceListView(SelectionChanged selected)
        {
            Title = SR.Get("MasterSourceList");
            this.selected = selected;
            masterSource = "";
            AddTopToolbarAndMenu();

            Layout();
        }

        void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Called from the constructor; builds the search bar and the list and sets them as the
        /// page content.
        /// </summary>
        public override void Layout()
        {
            listItems = SetupList(masterSource);
            // ItemsSource starts as listItems, seen through a cast to
            // IList<MasterSourceItemValue>, and rows use MasterSourceTextCell.
            ListView listView = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(MasterSourceTextCell)),
#pragma warning disable CA1416 // Validate platform compatibility
                GroupHeaderTemplate = new DataTemplate(typeof(MasterSourceTextCell)),
#pragma warning restore CA1416 // Validate platform compatibility
#pragma warning disable CS0618 // Type or member is obsolete
                ItemsSource = (IList<MasterSourceItemValue>)listItems,
#pragma warning restore CS0618 // Type or member is obsolete
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
            };

            // The page is popped first, without awaiting, and the IDSR is passed afterwards, which
            // is the reverse of the order in AddressListView.
            listView.ItemTapped += (sender, e) =>
            {
                var value = (MasterSourceItemValue)e.Item;
                Navigation.PopAsync();
                selected(value.IDSR);
            };

            SearchBar sBar = new SearchBar
            {
                Placeholder = SR.Get("MasterSource")
            };

            // Seems to be needed for search to work
            sBar.SearchButtonPressed += (a, c) => { };

            // Each change builds a new collection from the database, filtered by the new text.
            sBar.TextChanged += (a, c) =>
            {
#pragma warning disable CS0618 // Type or member is obsolete
                listView.ItemsSource = SetupList(sBar.Text);
#pragma warning restore CS0618 // Type or member is obsolete
            };

            StackLayout stackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        sBar,
                        listView
                    }
            };

            Content = stackLayout;
        }

        /// <summary>
        /// Copies GetData's list, in the same order, into a fresh ObservableCollection.
        /// </summary>
        private ObservableCollection<MasterSourceItemValue> SetupList(string searchText)
        {
            var returnValue = new ObservableCollection<MasterSourceItemValue>();

            foreach(var value in MasterSourceListItemCollection.GetData(searchText))
            {
                returnValue.Add(value);
            }
            return returnValue;
        }

        /// <summary>
        /// Row template that shows the item's Name in a medium black label on white.
        /// </summary>
        class MasterSourceTextCell : ViewCell
        {
            public MasterSourceTextCell()
            {
                Label label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                label.SetBinding(Label.TextProperty, "Name");

                StackLayout layout = new StackLayout
                {
                    Padding = new Thickness(10, 0, 10, 0),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    Children = { label }
                };

                View = layout;
            }
        }

        /// <summary>
        /// Title keeps the string given to the constructor; the static GetData builds plain item
        /// lists on its own.
        /// </summary>
        class MasterSourceListItemCollection : ObservableCollection<MasterSourceItemValue>
        {
            public string Title { get; private set; }

            public MasterSourceListItemCollection(string title) : base()
            {
                this.Title = title;
            }

            /// <summary>
            /// Loads all master sources and keeps those whose SrcName contains searchText, ignoring
            /// case. Each one with a non-empty SrcName becomes an item carrying its IDSR. With
            /// searchText "par", both "Parish register" and "Old parish book" match. A null
            /// searchText returns every named source.
            /// </summary>
            public static List<MasterSourceItemValue> GetData(string searchText)
            {
                var categories = AppContext.DB.GetMasterSources();
                if (searchText != null)
                {
                    List<MasterSource> filtered = new List<MasterSource>();
                    foreach (var c in categories)
                    {
                        // A source with a null SrcName is skipped while filtering; the empty-name
                        // check further down also drops such sources on the unfiltered path.
                        if (c.SrcName != null && c.SrcName.ToLower().Contains(searchText.ToLower()))
                        {
                            filtered.Add(c);
                        }
                    }
                    categories = filtered;
                }
                List<MasterSourceItemValue> returnValue = new List<MasterSourceItemValue>();
                foreach (var c in categories)
                {
                    if (!string.IsNullOrEmpty(c.SrcName))
                    {
                        returnValue.Add(new MasterSourceItemValue(c.IDSR, c.SrcName));
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Row item: Name is shown in the list, and IDSR is handed to the callback.
        /// </summary>
        class MasterSourceItemValue : IComparable<MasterSourceItemValue>
        {
            public string Name { get; private set; }

            public int IDSR { get; private set; }

            public MasterSourceItemValue(int idsr, string name)
            {
                this.IDSR = idsr;
                this.Name = name;
            }

            /// <summary>
            /// Culture-sensitive ordering by Name, reachable only through
            /// IComparable&lt;MasterSourceItemValue&gt;.
            /// </summary>
            int IComparable<MasterSourceItemValue>.CompareTo(MasterSourceItemValue value)
            {
                return Name.CompareTo(value.Name);
            }

            /// <summary>
            /// First character of Name; GetData only creates items whose name is non-empty.
            /// </summary>
            public string Label { get { return Name[0].ToString(); } }
        }
    }
}
