/*
 * Shows the addresses of one kind as a searchable list and hands the tapped address back to the
 * caller. Layout puts a search bar above a ListView. The ListView's items come from SetupList,
 * which copies the results of AddressListItemCollection.GetData into an ObservableCollection. Each
 * change to the search text builds a fresh collection and swaps it in as the list's source.
 * Tapping an item calls the addressSelected callback with its Address and then pops the page from
 * the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;

namespace Families
{
    public class AddressListView: FamiliesContentPage
    {
        /// <summary>
        /// Callback given at construction; it receives the Address of the tapped row.
        /// </summary>
        AddressSelected addressSelected;
        /// <summary>
        /// Decides which addresses GetData loads from the database.
        /// </summary>
        Families.Data.Address.AddressKind kind;

        public AddressListView(Families.Data.Address.AddressKind kind, AddressSelected addressSelected)
        {
            this.kind = kind;
            this.addressSelected = addressSelected;
        }

        /// <summary>
        /// Layout runs on every appearance, so the search bar, its text and the list are rebuilt
        /// each time the page comes back into view.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Layout();
        }

        public override void Layout()
        {
            // An empty search string still goes through the filter in GetData, but every text
            // starts with "", so the list opens with all addresses of the kind.
            ListView listView = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(AddressTextCell)),
                ItemsSource = SetupList(""),
                Margin = Util.GetOuterLayoutMargin()
            };

            // The callback runs before PopAsync is started, and PopAsync is not awaited, so the
            // handler returns while the page is still leaving.
            listView.ItemTapped += (sender, e) =>
            {
                var value = (AddressItemValue)e.Item;
                addressSelected(value.AddressInfo);
                Navigation.PopAsync();
            };

            SearchBar sBar = new SearchBar
            {
                Placeholder = SR.Get("Address")
            };

            // Seems to be needed for search to work
            sBar.SearchButtonPressed += (a, c) => { };
            // Each keystroke reloads from the database through SetupList and replaces ItemsSource
            // with a new collection instead of editing the existing one.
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
        /// Copies GetData's list, in the same order, into a new ObservableCollection.
        /// </summary>
        private ObservableCollection<AddressItemValue> SetupList(string searchText)
        {
            var returnValue = new ObservableCollection<AddressItemValue>();

            foreach(var value in AddressListItemCollection.GetData(kind, searchText))
            {
                returnValue.Add(value);
            }
            return returnValue;
        }

        /// <summary>
        /// Row template: one centred small black label bound to the item's Name.
        /// </summary>
        class AddressTextCell : ViewCell
        {
            public AddressTextCell()
            {
                Label label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center
                };
                label.SetBinding(Label.TextProperty, "Name");

                StackLayout layout = new StackLayout
                {
                    Padding = new Thickness(10, 0, 10, 0),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { label }
                };

                View = layout;
            }
        }

        /// <summary>
        /// Title is set from the constructor, and LongTitle returns the same string.
        /// </summary>
        class AddressListItemCollection : ObservableCollection<AddressItemValue>
        {
            public string Title { get; private set; }

            public string LongTitle { get { return Title; } }

            public AddressListItemCollection(string title)  : base()
            {
                this.Title = title;
            }

            /// <summary>
            /// Loads the kind's addresses and keeps those whose ToString text begins with
            /// searchText, using ToLower on both sides so case is ignored. It then wraps each one
            /// whose text is non-empty as an AddressItemValue. With searchText "ba", an address
            /// shown as "Baker St" stays and "Abbey Rd" is dropped. A null searchText skips the
            /// filtering.
            /// </summary>
            public static List<AddressItemValue> GetData(Families.Data.Address.AddressKind kind, string searchText)
            {
                var categories = AppContext.DB.GetAddresses(kind);
                if (searchText != null)
                {
                    List<Families.Data.Address> filtered = new List<Families.Data.Address>();
                    foreach(var c in categories)
                    {
                        if (c.ToString().ToLower().StartsWith(searchText.ToLower()))
                        {
                            filtered.Add(c);
                        }
                    }
                    categories = filtered;
                }
                List<AddressItemValue>returnValue = new List<AddressItemValue>();
                foreach (var c in categories)
                {
                    string s = c.ToString();
                    // Addresses whose text is empty are left out, which is also what lets Label
                    // read Name[0].
                    if (!string.IsNullOrEmpty(s))
                    {
                        returnValue.Add(new AddressItemValue(s, c));
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Item bound by AddressTextCell: Name is the text shown, and AddressInfo is the Address
        /// passed to the callback.
        /// </summary>
        class AddressItemValue : IComparable<AddressItemValue>
        {
            public string Name { get; private set; }

            public Families.Data.Address AddressInfo { get; private set; }

            public AddressItemValue(string name, Families.Data.Address addressInfo)
            {
                this.Name = name;
                this.AddressInfo = addressInfo;
            }

            /// <summary>
            /// Orders items by Name with string.CompareTo, which is culture-sensitive; as an
            /// explicit implementation it is reachable only through
            /// IComparable&lt;AddressItemValue&gt;.
            /// </summary>
            int IComparable<AddressItemValue>.CompareTo(AddressItemValue value)
            {
                return Name.CompareTo(value.Name);
            }

            /// <summary>
            /// First character of Name; GetData never builds an item with an empty Name, so index 0
            /// exists for every item it creates.
            /// </summary>
            public string Label { get { return Name[0].ToString(); } }
        }
    }
}
