/*
 * Shows a titled popup list of strings, highlights the entry at the given index and reports the
 * chosen index through the selectionChanged delegate. Without an OK button, a tap closes the popup
 * and reports at once. With an OK button, taps only record the choice, and the bottom toolbar
 * closes the popup and reports it. AppContext.Selecting is true from construction until
 * OnDisappearing clears it. Each string is wrapped in a SelectionItem and drawn by SelectionCell,
 * which binds only the Item text.
 */
using Families.Data;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;

namespace Families
{
    public class SelectionListPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        ListView listView;

        /// <summary>
        /// Shorthand for the tap-to-choose mode, which has no OK button.
        /// </summary>
        public SelectionListPopup(string title, string[] items, int selection, SelectionChanged selectionChanged)
            : this(title, items, selection, false, selectionChanged)
        {
            // No-op
        }

        public SelectionListPopup(string title, string[] items, int selection, bool okButton, SelectionChanged selectionChanged)
        {
            // The flag is raised while the popup is built and is cleared only in OnDisappearing.
            AppContext.Selecting = true;

            // Title
            var titleLabel = new Label
            {
                Text = title,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                BackgroundColor = Color.Gray,
                HeightRequest = 32,
            };

            // Title Separator
            var separatorBoxView = new BoxView
            {
                Color = Color.Gray,
                HeightRequest = 1
            };

            // Items
            ObservableCollection<SelectionItem> itemList = new ObservableCollection<SelectionItem>();
            {
                for (int index = 0; index < items.Length; index++)
                {
                    string item = items[index];
                    // Selected flags come from the index as passed, before clamping, so an
                    // out-of-range index leaves every item unselected.
                    itemList.Add(new SelectionItem(item, index == selection));
                }
                // An out-of-range index falls back to 0, so -1 or 5 with three items selects the
                // first item. With no items, selection becomes 0 but is never used because of the
                // check below.
                if (selection < 0 || selection > itemList.Count - 1)
                    selection = 0;
            }

            // Items ListView
            listView = new ListView
            {
                ItemsSource = itemList,
                ItemTemplate = new DataTemplate(typeof(SelectionCell))
            };
            // This guard keeps the indexing below from running on an empty list, where it would
            // throw.
            if (itemList.Count > 0)
            {
                listView.SelectedItem = itemList[selection];
                listView.ScrollTo(itemList[selection], ScrollToPosition.Center, true);
            }
            // The index is read from SelectedItem, and IndexOf returns -1 if it is null. The popup
            // is popped before the delegate runs, so the caller acts after the popup has closed.
            listView.ItemTapped += async (object sender, ItemTappedEventArgs e) =>
            {
                // Save the selected item
                selection = itemList.IndexOf((SelectionItem)listView.SelectedItem);

                // Trigger the selectionChanged event
                if (!okButton)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    selectionChanged(selection);
                }
            };

            var rootStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children = { titleLabel, separatorBoxView, listView }
            };

            // In OK mode the toolbar's Up handler commits the selection instead of the tap, so it
            // reports the last tapped item or the initial one.
            if (okButton)
            {
                var okButton2 = new ToolbarTextButton(SR.Get("OK"))
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                var bottomToolbar = Util.BottomToolbar(this);
                bottomToolbar.Children.Add(okButton2);
                bottomToolbar.Up += async (sender, e) =>
                {
                    // Save the selected item
                    selection = itemList.IndexOf((SelectionItem)listView.SelectedItem);

                    await PopupNavigation.Instance.PopAsync(true);
                    selectionChanged(selection);
                };
                rootStackLayout.Children.Add(bottomToolbar);
            }

            int displayHeight = Util.GetDisplayHeight(this);
            // The popup is at most 375 wide and keeps 10 free on each side of smaller displays.
            int width = Math.Min(Util.GetDisplayWidth(this) - 20, 375);
            // Height allows 32 for the title, 44 per item and 44 for the toolbar in OK mode, so
            // five items with OK give 32 + 220 + 44 = 296. That figure is then capped at half the
            // display height, and longer lists scroll inside the ListView.
            int listHeight = 32 + (44 * items.Length) + (okButton ? 44 : 0);
            listHeight = Math.Min(listHeight, displayHeight / 2);

            Content = new Frame
            {
                BorderColor = Color.Accent,
                BackgroundColor = Color.White,
                HasShadow = true,
                Padding = 3,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = listHeight,
                WidthRequest = width,
                Content = rootStackLayout
            };
        }

        /// <summary>
        /// This runs whenever the page disappears, so Selecting is reset even when the popup closes
        /// without a choice.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AppContext.Selecting = false;
        }
    }

    /// <summary>
    /// Row model holding the string to show and a Selected flag. SelectionCell binds only Item, so
    /// Selected does not change how a row looks.
    /// </summary>
    public class SelectionItem
    {
        public string Item { get; private set; }
        public bool Selected { get; set; }
        public SelectionItem(string item, bool selected)
        {
            Item = item;
            Selected = selected;
        }
    }

    /// <summary>
    /// The ListView creates this template for each SelectionItem, and the label text follows the
    /// item's Item property through the binding.
    /// </summary>
    public class SelectionCell : ViewCell
    {
        public SelectionCell()
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            };
            label.SetBinding(Label.TextProperty, nameof(SelectionItem.Item));

            View = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { label },
            };
        }
    }
}
