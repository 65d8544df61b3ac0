/*
 * Builds a list cell that shows one key and value pair side by side.
 */
using Xamarin.Forms;

namespace Families
{
    public class KeyValueCell : MR.Gestures.ViewCell
    {
        public KeyValueCell(string key, string value)
        {
            // The key label expands from the start and the value label from the end, so the pair
            // sits at opposite edges of one padded row.
            StackLayout stack = new StackLayout
            {
                Padding = new Thickness(15, 10),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = key, TextColor = Color.Purple, HorizontalOptions = LayoutOptions.StartAndExpand},
                    new Label { Text = value, TextColor = Color.Gray, HorizontalOptions= LayoutOptions.EndAndExpand }
                }
            };
            View = stack;
        }
    }
}
