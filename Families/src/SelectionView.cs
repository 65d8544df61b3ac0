/*
 * Shows a list page of choices with a check mark beside the current one, then reports the tapped
 * choice through a callback. It works in one of two modes. In array mode, the selection and the
 * reported value are positions in the string array. In dictionary mode, rows are the dictionary's
 * keys in sorted order, and the reported value is the int mapped to the tapped key. A tap closes
 * the page and then invokes the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Families
{
    public class SelectionView : ContentPage

    {
        string[] values;
        int selection;
        SortedDictionary<string, int> dictionary;
        SelectionChanged update;
        /// <summary>
        /// Chooses whether values or dictionary is used; the one not passed to the constructor
        /// stays null.
        /// </summary>
        bool viaDictionary;

        /// <summary>
        /// selectedIndex is a position in values; -1 or any out-of-range number leaves no row
        /// checked.
        /// </summary>
        public SelectionView(string title, string[] values, int selectedIndex, SelectionChanged updateSingle)
        {
            this.values = values;
            selection = selectedIndex;
            update = updateSingle;
            Title = title;
            viaDictionary = false;

            Layout();
        }

        /// <summary>
        /// selectedValue is matched against the dictionary's values, not its keys.
        /// </summary>
        public SelectionView(string title, SortedDictionary<string, int> dictionary, int selectedValue, SelectionChanged updateSingle)
        {
            this.dictionary = dictionary;
            selection = selectedValue;
            update = updateSingle;
            Title = title;
            viaDictionary = true;

            Layout();
        }

        private void Layout()
        {
            ListView listView = new ListView()
            {
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
            };

            List<SelectionItem> items = new List<SelectionItem>();
            if (viaDictionary)
            {
                // A SortedDictionary lists Keys and Values in the same sorted order, so index i
                // pairs a key with its value. For example, {"B":0,"A":1} with selection 1 gives
                // rows "A ✔" and "B".
                for (int i = 0; i < dictionary.Keys.Count; i++)
                {
                    items.Add(new SelectionItem()
                    {
                        Text = dictionary.Keys.ToArray<string>()[i],
                        Checked = dictionary.Values.ToArray<int>()[i] == selection ? "✔" : ""
                    });
                }
            }
            else
            {
                for (int i = 0; i < values.Length; i++)
                {
                    items.Add(new SelectionItem()
                    {
                        Text = values[i],
                        Checked = i == selection ? "✔" : ""
                    });
                }
            }
            listView.ItemsSource = items;
            listView.ItemTemplate = new DataTemplate(typeof(LabelCheckCell));
            listView.ItemTapped += (object sender1, ItemTappedEventArgs e1) =>
            {
                // The tapped row's position in items is found first; in dictionary mode it is then
                // turned back into the mapped value through the row's text.
                selection = items.IndexOf((SelectionItem)listView.SelectedItem);
                if (viaDictionary)
                {
                    string text = items[selection].Text;
                    selection = dictionary[text];
                }
                // The pop is started without being awaited, so update runs while the page is still
                // being removed.
                Navigation.PopAsync();
                // With a null callback, a tap only closes the page.
                if (update != null)
                    update(selection);
            };

            Content = listView;
        }

        internal class SelectionItem
        {
            public string Text { get; set; }
            public string Checked { get; set; }
        }

        /// <summary>
        /// Each row binds its two labels to the Text and Checked properties of a SelectionItem.
        /// </summary>
        internal class LabelCheckCell : ViewCell
        {
            public LabelCheckCell()
            {
                // Instantiate the Label and set its properties.
                Label label = new Label()
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                label.SetBinding(Label.TextProperty, new Binding("Text"));

                Label check = new Label()
                {
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center
                };
                check.SetBinding(Label.TextProperty, new Binding("Checked"));

                // The StackLayout's Orientation property
                // and child views determine the layout.
                StackLayout stackLayout = new StackLayout
                {
                    HeightRequest = 40,
                    Padding = new Thickness(10, 0, 10, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    Children = {
                        label, check
                    }
                };

                // Return the fully instantiated
                // and configued StackLayout as
                // the View visualizing the Item
                View = stackLayout;
            }
        }
    }
}
