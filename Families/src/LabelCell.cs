/*
 * Builds a tappable list cell with one bold white heading label, centred on the given background
 * colour inside a stack 44 units high. A tap tints the stack light grey, and a one-shot timer sets
 * it back to transparent half a second later.
 */
using System;
using Xamarin.Forms;

namespace Families
{
    public class LabelCell : MR.Gestures.ViewCell
    {
        private Label headingLabel;

        /// <summary>
        /// Set only by the constructor; changing it later does not change the label's text.
        /// </summary>
        public string HeadingText { get; set; }

        public LabelCell(string text, Color color) : base()
        {
            HeadingText = text;
            headingLabel = new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = color,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var layout = new StackLayout { Spacing = 0, HeightRequest = 44 };
            layout.Children.Add(headingLabel);
            View = layout;

            // The gesture base class supplies the Tapping event that starts the flash.
            Tapping += delegate
            {
           		layout.BackgroundColor = Color.FromHex("#DCDCDC");
   				Device.StartTimer ( TimeSpan.FromSeconds(0.5), () =>
				{
					layout.BackgroundColor = Color.Transparent;
					return false; // True = Repeat again, False = Stop the timer
				});
            	};
        }
    }
}
