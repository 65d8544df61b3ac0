/*
 * Builds a list cell that shows bold heading text with an icon button at its right end, and
 * flashes a grey background for half a second when tapped. The constructor creates a horizontal
 * layout, fills it through AddChildren, and wires the tap handler to that same layout.
 */
using System;
using Xamarin.Forms;

namespace Families
{
	public class LabelIconCell:MR.Gestures.ViewCell
	{
		public string HeadingText { get; set; }
		Label headingLabel;
		StackLayout headingValue;
		/// <summary>
		/// Field initializers run before the constructor body, so this size is ready when
		/// AddChildren builds the label.
		/// </summary>
		private double fontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
		Page page;
		public LabelIconCell (Page page, string text, string icon)
		{
			this.page = page;
			var layout = new StackLayout {
				Padding = new Thickness (0, 0, 4, 0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
			};
			AddChildren (page, layout, text, icon);
			View = layout;
			this.Tapping += (object sender, MR.Gestures.TapEventArgs e) => {
				layout.BackgroundColor = Color.FromHex ("#DCDCDC");
                // The callback returns false, so it runs once and restores transparency after 0.5
                // s; each tap starts its own timer.
                Device.StartTimer(TimeSpan.FromSeconds(.5), () => {
                    layout.BackgroundColor = Color.Transparent;
                    return false; // True = Repeat again, False = Stop the timer
                });
			};
		}

		void AddChildren(Page page, StackLayout layout, string text, string icon){
			HeadingText = text;
			headingLabel = new Label  { Text = HeadingText, TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1), FontAttributes = FontAttributes.Bold, WidthRequest = Util.GetDisplayWidth (page) - 20, FontSize = fontSize };
			headingValue = new StackLayout () { Padding = new Thickness (10, 3, 0, 5), Orientation = StackOrientation.Vertical, Spacing = 3 ,Children ={ headingLabel} };
			layout.Children.Add (headingValue);
            layout.Children.Add(new ToolbarImageButton(icon) { HorizontalOptions = LayoutOptions.End, HeightRequest = 16});
            // The row height stays 32 whatever the font size.
            Height = 32;
            View = layout;
		}
    }
}
