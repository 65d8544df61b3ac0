/*
 * A settings row for choosing a named colour. It holds a heading label, a button that shows the
 * chosen name in its own colour, and a picker only 1 unit wide. Clicking the button focuses the
 * picker to open its list. Picking an entry writes the name, and its Color from the Colors
 * dictionary, onto the button. Colors must be set before a choice is made, because the picker's
 * items come from its keys and the handler looks the colours up there.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace Families
{
    public class SettingColorPickerCell : ViewCell
    {
        public static readonly BindableProperty SelectedIndexProperty;


        Label headingLabel;
        Button valueButton;
        Picker picker;
        StackLayout layout;
        Dictionary<string, Color> colors;

        public string Text
        {
            set { headingLabel.Text = value; }
            get { return headingLabel.Text; }
        }

        public int SelectedIndex
        {
            set { picker.SelectedIndex = value; }
            get { return picker.SelectedIndex; }
        }

        /// <summary>
        /// Adds the keys to the picker in dictionary enumeration order, so picker index i names the
        /// i-th key; assigning again adds the keys again after the existing items.
        /// </summary>
        public Dictionary<string, Color> Colors
        {
            set 
            {
                colors = value;
                foreach (var e in colors.Keys)
                {
                    picker.Items.Add(e);
                }
            }
            get { return colors; }
        }

        public SettingColorPickerCell()
        {
            headingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))                
            };

            // Shows "Black" in black until a selection is made.
            valueButton = new Button
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Text = "Black",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            valueButton.Clicked += (a, c) =>
            {
                picker.Focus();
            };

            // The 1-unit width keeps the picker nearly invisible in the row, so the button is what
            // the user sees.
            picker = new Picker
            {
                WidthRequest = 1
            };

            picker.SelectedIndexChanged += (object sender, EventArgs args) =>
            {
                // A SelectedIndex of -1 means nothing is selected, and the button is then left
                // unchanged.
                if (picker.SelectedIndex >= 0)
                {
                    string s = picker.Items[picker.SelectedIndex];
                    valueButton.Text = s;
                    valueButton.TextColor = colors[s];
                }
            };

            layout = new StackLayout
            {
                Padding = new Thickness(15, 0, 15, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Children = { headingLabel, valueButton, picker }
            };

            View = layout;
        }

        /// <summary>
        /// Binds the picker's SelectedIndex to the given path whatever bp is passed; on this type,
        /// a SetBinding call with a string path reaches this method before the Forms extension
        /// method.
        /// </summary>
        public void SetBinding(BindableProperty bp, string binding)
        {
            picker.SetBinding(Picker.SelectedIndexProperty, binding);
        }
    }
}
