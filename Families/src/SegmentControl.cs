/*
 * Builds a horizontal strip of buttons with no spacing between them. At most one button is
 * selected: the one at index selectedSegment, drawn filled with the tint colour and white text,
 * while the rest are white with tint-coloured text. Clicking a button that is not selected sets
 * SelectedSegment, which repaints through ShowSelection, and then raises SelectedSegmentChanged.
 * Setting SelectedSegment or TintColor from code repaints the strip but raises no event.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Families
{
    /// <summary>
    /// A row of segments, one chosen at a time. The chosen segment is filled with the tint colour.
    /// Choosing another segment raises SelectedSegmentChanged with its index.
    /// </summary>
    public class SegmentControl : Xamarin.Forms.StackLayout
    {
        /// <summary>
        /// -1 matches no child index, so until a segment is chosen every segment is white with
        /// tint-coloured text.
        /// </summary>
        private int selectedSegment = -1;
        private double fontSize = 14;
        private Color tintColor = Color.Accent;

        public event EventHandler<int> SelectedSegmentChanged;

        public SegmentControl(Page page)
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 0;
        }

        public double FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                // Every child is taken to be a Button; AddSegment is the only method here that
                // adds children, and it adds only buttons.
                foreach (Button segment in Children)
                    segment.FontSize = value;
            }
        }

        public Color TintColor
        {
            get { return tintColor; }
            set
            {
                tintColor = value;
                ShowSelection();
            }
        }

        public int SelectedSegment
        {
            get { return selectedSegment; }
            set
            {
                selectedSegment = value;
                ShowSelection();
            }
        }

        public void AddSegment(string text)
        {
            var segment = new Button { Text = text, FontSize = fontSize, HorizontalOptions = LayoutOptions.FillAndExpand };
            segment.Clicked += (sender, e) =>
            {
                // The index is looked up when the click happens, not when the handler is made, so
                // it gives the button's place among Children at that moment.
                int index = Children.IndexOf(segment);
                // Clicking the segment that is already selected changes nothing and raises no
                // event.
                if (index == selectedSegment)
                    return;
                SelectedSegment = index;
                SelectedSegmentChanged?.Invoke(this, index);
            };
            Children.Add(segment);
            ShowSelection();
        }

        private void ShowSelection()
        {
            foreach (var segment in Children.Cast<Button>())
            {
                // Each index is compared with selectedSegment, so a value of -1 or one past the
                // last child leaves every segment unselected.
                bool selected = Children.IndexOf(segment) == selectedSegment;
                segment.BackgroundColor = selected ? tintColor : Color.White;
                segment.TextColor = selected ? Color.White : tintColor;
            }
        }
    }
}
