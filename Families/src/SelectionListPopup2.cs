/*
 * Shows a two-level picker as a popup: a left list of fields and, for fields that have them, a
 * right list of subfields from getSubfieldStrings. Picking a field without subfields closes the
 * popup and reports the field with -1. Picking a field with subfields rebuilds the whole popup for
 * that field. Picking a subfield closes the popup and reports both indices through
 * selectionChanged. AppContext.Selecting is true from construction until the popup disappears.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;
using static Families.Util;
namespace Families
{
    public class SelectionListPopup2 : PopupPage
    {
        string title;
        string[] items;
        /// <summary>
        /// Taps update these two indices before each rebuild, so every rebuild starts from the
        /// latest choice.
        /// </summary>
        int fieldSelection;
        int subfieldSelection;
        GetSubfieldStrings getSubfieldStrings;
        SelectionChanged2 selectionChanged;

        public SelectionListPopup2(string title, string[] items, int fieldSelection, int subfieldSelection, GetSubfieldStrings getSubfieldStrings, SelectionChanged2 selectionChanged)
        {
            AppContext.Selecting = true;
            this.title = title;
            this.items = items;
            this.fieldSelection = fieldSelection;
            this.subfieldSelection = subfieldSelection;
            this.getSubfieldStrings = getSubfieldStrings;
            this.selectionChanged = selectionChanged;
            Layout();
        }

        void Layout()
        {
            Label label = new Label { Text = title, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Color.White, BackgroundColor = Color.Gray, HeightRequest = 32 };
            BoxView boxView = new BoxView { Color = Color.Gray, HeightRequest = 1 };

            ObservableCollection<SelectionItem> itemList = new ObservableCollection<SelectionItem>();
            // Rows are flagged before fieldSelection is range-checked. The fallback to 0 below
            // therefore affects the list selection and the subfield lookup, but not the row flags.
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i];
                itemList.Add(new SelectionItem(item, i == fieldSelection));
            }
            if (fieldSelection < 0 || fieldSelection > itemList.Count - 1)
                fieldSelection = 0;

            ListView listView1 = new ListView
            {
                ItemsSource = itemList,
                ItemTemplate = new DataTemplate(typeof(SelectionCell))
            };
            // An empty item list gets no selection and no scroll.
            if (itemList.Count > 0)
            {
                listView1.SelectedItem = itemList[fieldSelection];
                listView1.ScrollTo(itemList[fieldSelection], ScrollToPosition.Center, true);
            }


            // subitems is shared by the tap handler below and by the code after it. It is filled
            // for the displayed field before any tap, so the handler reads the subfields currently
            // on screen.
            string[] subitems = null;
            ListView listView2 = null;
            listView1.ItemTapped += async (sender, e) =>
            {
                fieldSelection = itemList.IndexOf((SelectionItem)listView1.SelectedItem);
                // The displayed subfield text is kept so the new field's list can reselect an
                // entry with the same text. Example: field A has x and y, with y chosen. Tapping
                // field B, which has y and z, finds y at index 0, so B opens with y selected.
                // Without a match the first subfield is used.
                string currentSelection = subitems == null ? null : subitems[subfieldSelection];
                subitems = getSubfieldStrings(itemList[fieldSelection].Item);
                subfieldSelection = 0;
                if (subitems != null)
                {
                    for (int i = 0; i < subitems.Length; i++)
                    {
                        if (subitems[i] == currentSelection)
                        {
                            subfieldSelection = i;
                            break;
                        }
                    }
                    ObservableCollection<SelectionItem> subitemList = new ObservableCollection<SelectionItem>();
                    for (int i = 0; i < subitems.Length; i++)
                    {
                        string subitem = subitems[i];
                        subitemList.Add(new SelectionItem(subitem, i == subfieldSelection));
                    }
                    // Layout rebuilds the entire popup from the updated indices, fetching the
                    // subfields again and wiring fresh handlers.
                    Layout();
                }
                else
                {
                    // The popup is closed before the callback runs. The -1 tells the receiver that
                    // this field has no subfields.
                    await PopupNavigation.Instance.PopAsync(true);
                    selectionChanged(fieldSelection, -1);
                }
            };

            StackLayout listLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children =
                {
                    listView1
                }
            };

            // Precondition: items is non-empty, because itemList[fieldSelection] is read here
            // without a check.
            subitems = getSubfieldStrings(itemList[fieldSelection].Item);
            if (subitems != null)
            {
                ObservableCollection<SelectionItem> subitemList = new ObservableCollection<SelectionItem>();
                for (int i = 0; i < subitems.Length; i++)
                {
                    string subitem = subitems[i];
                    subitemList.Add(new SelectionItem(subitem, i == subfieldSelection));
                }
                // The subfield index falls back to 0 when the field has fewer entries than the
                // remembered index.
                if (subfieldSelection < 0 || subfieldSelection > subitemList.Count - 1)
                    subfieldSelection = 0;

                listView2 = new ListView
                {
                    ItemsSource = subitemList,
                    ItemTemplate = new DataTemplate(typeof(SelectionCell)),
                    SelectedItem = subitemList[subfieldSelection]
                };
                listView2.ScrollTo(subitemList[subfieldSelection], ScrollToPosition.Center, true);

                listView2.ItemTapped += async (sender, e) =>
                {
                    // Both indices are read from the lists' current selections, so the reported
                    // pair matches what is highlighted.
                    fieldSelection = itemList.IndexOf((SelectionItem)listView1.SelectedItem);
                    subfieldSelection = subitemList.IndexOf((SelectionItem)listView2.SelectedItem);
                    await PopupNavigation.Instance.PopAsync(true);
                    selectionChanged(fieldSelection, subfieldSelection);
                };

                BoxView separatorBar = new BoxView { Color = Color.Gray, WidthRequest = 1 };

                listLayout.Children.Add(separatorBar);
                listLayout.Children.Add(listView2);
            }


            StackLayout layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children =
                {
                    label,
                    boxView,
                    listLayout
                }
            };
            // The frame is at most 375 wide and at least 10 units in from each side. Its height
            // allows a 32-unit header plus 44 per field row, capped at half the display. Example:
            // 5 fields on an 800-high display give min(32+220, 400) = 252.
            int displayHeight = GetDisplayHeight(this);
            int width = System.Math.Min(GetDisplayWidth(this) - 20, 375);
            int height = System.Math.Min(32 + 44 * items.Length, displayHeight / 2);
            int bottom = 0;
            // EndAndExpand places the frame at the bottom of the popup.
            Frame frame = new Frame
            {
                BackgroundColor = Color.White,
                BorderColor = Color.Accent,
                HasShadow = true,
                Padding = 3,
                Margin = new Thickness(0, 0, 0, bottom),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = height,
                WidthRequest = width,
                Content = layout
            };

            Content = frame;
        }

        protected override void OnDisappearing()
        {
            // Clearing Selecting here pairs with setting it in the constructor.
            base.OnDisappearing();
            AppContext.Selecting = false;
        }
    }
}
