/*
 * Builds a page that lists the app's editable master lists and opens the matching editor page when
 * one is tapped. The constructor stores the PersonSelected callback, sets the title and help
 * entry, then calls Layout. Layout binds a ListView to the items SetupList creates, and each item
 * carries a translated name, a data type and its position in the list. On a tap, the item's type
 * picks the page: Hashtag and LocationInfo have their own list views, and every other type goes to
 * MasterListEditView with the item's name, type and index.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Families
{
	public class MasterListsView : FamiliesContentPage {
        string helpTitle = "MasterListsView";

        /// <summary>
        /// Callback from the caller, passed on unchanged to LocationListView and
        /// MasterListEditView; this page never invokes it, and the hashtag page does not get it.
        /// </summary>
        PersonSelected personSelected;

		public MasterListsView(PersonSelected personSelected)
		{
            this.personSelected = personSelected;

			Title = SR.Get("MasterLists");
			AddTopToolbarAndMenu();
			Layout();
		}

        void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        public override void Layout()
        {
            ListView listView = new ListView()
            {
                ItemTemplate = new DataTemplate(typeof(MasterListCell)),
                ItemsSource = SetupList(),
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin(),
            };

            listView.ItemTapped += async (sender, e) =>
            {
                MasterListItem mli = (MasterListItem)e.Item;
                // Types are matched by exact equality, so the three Address entries and every
                // other type not named here all fall through to MasterListEditView.
                if (mli.ListType == typeof(Hashtag))
                {
                    await PushPageAsync(new HashtagListView("", 0, null));
                }
                else if (mli.ListType == typeof(LocationInfo))
                    {
                        await PushPageAsync(new LocationListView(null, personSelected));
                    }
                    else
                        await PushPageAsync(new MasterListEditView(mli.Name, mli.ListType, mli.Index, personSelected));
            };

            StackLayout layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            layout.Children.Add(listView);

            Content = layout;
        }

        /// <summary>
        /// Each index is list.Count read before its Add, so indices run 0, 1, 2 and so on in
        /// display order. Hashtags is added only when LegacyVersion is 9 or more, so on older
        /// databases every later index drops by one: Location is 7 with Hashtags and 6 without.
        /// </summary>
        ObservableCollection<MasterListItem> SetupList()
		{
			ObservableCollection<MasterListItem> list = new ObservableCollection<MasterListItem>();
            // The three address entries share typeof(Address), so only their name and index tell
            // them apart when passed to MasterListEditView.
            list.Add(new MasterListItem("AddressMailing", typeof(Address), list.Count));
            list.Add(new MasterListItem("AddressEvent", typeof(Address), list.Count));
            list.Add(new MasterListItem("AddressRepository", typeof(Address), list.Count));
            list.Add(new MasterListItem("ChildParentRelationship", typeof(CPRelationship), list.Count));
			list.Add(new MasterListItem("ChildStatus", typeof(ChildStatusRecord), list.Count));
			list.Add(new MasterListItem("EventTypeName", typeof(EvtType), list.Count));
			if (AppContext.DB.LegacyVersion >= 9)
				list.Add(new MasterListItem("Hashtags", typeof(Hashtag), list.Count));
            list.Add(new MasterListItem("Location", typeof(LocationInfo), list.Count));
			list.Add(new MasterListItem("MarriageStatus", typeof(MarriageStatus), list.Count));
            list.Add(new MasterListItem("MasterSource", typeof(MasterSource), list.Count));
            list.Add(new MasterListItem("SourceType", typeof(SourceType), list.Count));
            list.Add(new MasterListItem("Surname", typeof(SurnameRecord), list.Count));
            list.Add(new MasterListItem("ToDoCategory", typeof(ToDoCategory), list.Count));
            list.Add(new MasterListItem("ToDoLocality", typeof(ToDoLocality), list.Count));
        
			return list;
		}

        /// <summary>
        /// Ordering compares the translated Name with string.CompareTo, which is culture-sensitive.
        /// </summary>
        class MasterListItem : IComparable<MasterListItem>
        {
            public string Name { get; private set; }
            public Type ListType { get; private set; }
            public int Index { get; private set; }

            public MasterListItem(string name, Type listType, int index)
            {
                // The key is translated here, so the cell binding shows and compares translated
                // text, not the key.
                Name = SR.Get(name);
                ListType = listType;
                Index = index;
            }
            int IComparable<MasterListItem>.CompareTo(MasterListItem value)
            {
                return this.Name.CompareTo(value.Name);
            }
        }

        /// <summary>
        /// Row template with the translated name on the left and a 16-unit forward arrow pushed to
        /// the right end.
        /// </summary>
        class MasterListCell : ViewCell
        {
            public MasterListCell()
            {
                Label l = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                };
                // Binds by the property name "Name" against the MasterListItem behind each row.
                l.SetBinding(Label.TextProperty, nameof(MasterListItem.Name));

                Image i = new Image()
                {
                    Source = ImageSource.FromFile("forward.png"),
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 16,
                    IsOpaque = true,
                };

                StackLayout layout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(10, 3, 0, 5),
                    Orientation = StackOrientation.Horizontal
                };
                layout.Children.Add(l);
                layout.Children.Add(i);

                View = layout;
            }
        }
    }
}
