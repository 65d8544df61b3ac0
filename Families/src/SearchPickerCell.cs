/*
 * A table cell with a heading and one or two pickers, each passing its new selected index to an
 * optional callback. The constructor's flag decides whether the second picker exists. The members
 * for the second picker can be used only when it was created. Picker items are appended through
 * the display-value setters. CustomPicker is an empty Picker subclass.
 */
using System;
using Xamarin.Forms;

namespace Families
{
	public class SearchPickerCell : MR.Gestures.ViewCell
	{
		public static readonly BindableProperty SelectedIndexProperty = 
			BindableProperty.Create (
			"SelectedIndex", 
			typeof (int),
			typeof (SearchPickerCell), 
			-1);

		Label headingLabel;
		CustomPicker valuePicker1;
        CustomPicker valuePicker2;
		StackLayout layout;

		public string Text 
		{
			get
			{
				return headingLabel.Text;
			}
			set
			{
				headingLabel.Text = value;
			}
		}

		public int SelectedIndex1 
		{
			get
			{
				return valuePicker1.SelectedIndex;
			}
			set
			{
				valuePicker1.SelectedIndex = value;
			}
		}

        public int SelectedIndex2
        {
            get
            {
                return valuePicker2.SelectedIndex;
            }
            set
            {
                valuePicker2.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Appends rather than replaces, so assigning twice accumulates items.
        /// </summary>
        public string[] DisplayValues1
        {
            set
            {
                foreach (string s in value)
                    valuePicker1.Items.Add(s);
            }
        }

        /// <summary>
        /// Needs the cell to have been built with twoPickers true, because valuePicker2 is created
        /// only then; the same holds for SelectedIndex2 and Selected2.
        /// </summary>
        public string[] DisplayValues2
        {
            set
            {
                foreach (string s in value)
                    valuePicker2.Items.Add(s);
            }
        }

        public SelectionChanged Selected1 { get; set; }

        public SelectionChanged Selected2 { get; set; }

		public SearchPickerCell(bool twoPickers)
		{
			headingLabel = new Label ();
			headingLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
			headingLabel.VerticalOptions = LayoutOptions.Center;
			headingLabel.TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1.0);

			headingLabel.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));

			valuePicker1 = new CustomPicker ();
			valuePicker1.HorizontalOptions = LayoutOptions.EndAndExpand;
			valuePicker1.VerticalOptions = LayoutOptions.End;
		    // Narrower when sharing the row: 90 plus 120 for two pickers, against 200 for one.
		    valuePicker1.WidthRequest = twoPickers ? 90 : 200;
            valuePicker1.VerticalOptions = LayoutOptions.End;
            // Fires on any index change, including assignments made through SelectedIndex1.
            valuePicker1.SelectedIndexChanged += ((object sender, EventArgs e) 
                => { if (this.Selected1 != null) this.Selected1(valuePicker1.SelectedIndex); });
		    
            if (twoPickers)
            {
                valuePicker2 = new CustomPicker();
                valuePicker2.HorizontalOptions = LayoutOptions.EndAndExpand;
                valuePicker2.VerticalOptions = LayoutOptions.End;
                valuePicker2.WidthRequest = 120;
                valuePicker2.VerticalOptions = LayoutOptions.End;
                valuePicker2.SelectedIndexChanged += ((object sender, EventArgs e)
                    => { if (this.Selected2 != null) this.Selected2(valuePicker2.SelectedIndex); });
            }
		    

			layout = new StackLayout () {
				Padding = new Thickness(15,0,15,0),
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Children = { headingLabel, valuePicker1 }
			};
			// The second picker joins the row after the first only when it was created.
			if (twoPickers)
				layout.Children.Add (valuePicker2);

			View = layout;
		}
	}

    public class CustomPicker : Xamarin.Forms.Picker
    {
        public CustomPicker()
        {
        }
    }
}
