/*
 * Builds a cell with a heading and one or two popup buttons, each showing the current choice from
 * a list of strings. Pressing a button opens a list popup. A non-negative pick goes through
 * SelectionPopup's update callback to the cell, which forwards it to Selected1 or Selected2 if
 * that callback is set. The second button is created only when a second value list is given.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using MR.Gestures;
using ViewCell = MR.Gestures.ViewCell;
using Label = Xamarin.Forms.Label;
using StackLayout = Xamarin.Forms.StackLayout;

namespace Families
{
	public class SearchPopupCell : ViewCell
	{
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex1", typeof(int), typeof(SearchPopupCell), 0);

        /// <summary>
        /// These read and write the buttons' own SelectedIndex, which in SelectionPopup is a plain
        /// property: assigning it does not change the button text.
        /// </summary>
        public int SelectedIndex1 { get { return valuePicker1.SelectedIndex; } set { valuePicker1.SelectedIndex = value; } }
        public int SelectedIndex2 { get { return valuePicker2.SelectedIndex; } set { valuePicker2.SelectedIndex = value; } }
        /// <summary>
        /// SelectionPopup keeps the list it was given. Clearing and refilling Items here therefore
        /// also changes the caller's list and what the next popup shows.
        /// </summary>
        public string[] DisplayValues1 { set { valuePicker1.Items.Clear(); foreach (string v in value) valuePicker1.Items.Add(v); } }
        public string[] DisplayValues2 { set { valuePicker2.Items.Clear(); foreach (string v in value) valuePicker2.Items.Add(v); } }

        public SelectionChanged Selected1 { get; set; }
        public SelectionChanged Selected2 { get; set; }
        Label headingLabel;
        SelectionPopup valuePicker1;
        SelectionPopup valuePicker2;
		StackLayout layout;

		public SearchPopupCell(string heading, List<string> values1, int selectedIndex1)
            : this(heading, values1, selectedIndex1, null, 0)
        {
        }

        public SearchPopupCell(string heading, List<string> values1, int selectedIndex1, List<string> values2, int selectedIndex2)
		{
            // A null second list selects the single-picker layout, where the first button is 200
            // wide instead of 90.
            bool twoPickers = values2 != null;

            headingLabel = new Label
			{
				Text = heading,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            };

			valuePicker1 = new SelectionPopup(heading, values1, selectedIndex1, (int selection) =>
			{
                // The callbacks are looked up when the pick arrives, so Selected1 and Selected2
                // may be set after construction.
                if (Selected1 != null)
                    Selected1(selection);
			})
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.End,
                WidthRequest = twoPickers ? 90 : 200
            };

            if (twoPickers)
            {
                valuePicker2 = new SelectionPopup(heading, values2, selectedIndex2, (int selection) =>
                {
                    if (Selected2 != null)
                        Selected2(selection);
                })
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    WidthRequest = 120
                };
            }


            layout = new StackLayout()
			{
				Padding = new Thickness(15, 0, 15, 0),
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Children = {
					headingLabel,
					valuePicker1
				}
			};
			// The second button is added after the first, so it sits at the right end of the row.
			if (twoPickers)
				layout.Children.Add(valuePicker2);
			View = layout;
		}
	}

	public class SelectionPopup : CustomPopupButton
	{
		public List<string> Items { get; set; }
		public int SelectedIndex { get; set; }

        public SelectionPopup(string heading, List<string> items, int selectedIndex, SelectionChanged update)
		{
			Items = items;
			SelectedIndex = selectedIndex;
            
			// The text is the chosen item prefixed with two spaces. selectedIndex must lie within
			// items, or this indexing throws.
			Text = "  " + Items[SelectedIndex];
			Margin = new Thickness(0, 3, 0, 3);
			BorderWidth = 1;
			CornerRadius = 6;
			BorderColor = Color.LightGray;
			TextColor = Color.Black;
			BackgroundColor = Color.White;
			HorizontalOptions = LayoutOptions.StartAndExpand;
			FontSize = 16;

			// The popup gets the list and index captured at construction, not the current
			// SelectedIndex. A negative result is ignored, so update only receives real picks.
			Up += (sender, e) =>
			{
                Navigation.PushPopupAsync(new SelectionListPopup(heading, items.ToArray(), selectedIndex, (int selected) =>
                {
                    if (selected >= 0)
                        update(selected);
                }));
            };
		}
    }
}
