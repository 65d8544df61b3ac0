/*
 * Builds a table cell that shows a bold heading above a multi-line editor whose text is bound to
 * the given binding path and capped at a maximum length. Once the cell's View is assigned, the
 * cell sizes its own Height by measuring the editor's text.
 */
using System;

using Xamarin.Forms;

using Families.Data;

namespace Families
{
    public class LabelEditorCell : MR.Gestures.ViewCell
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(LabelValueCell), "");

		Page page;
        CustomEditor editor;

        public LabelEditorCell(Page page, string heading, string value, int maxLength, CapitalizationType capitalization, string binding)
        {
            this.page = page;

            Label headingLabel = new Label { Text = heading };
            headingLabel.HorizontalOptions = LayoutOptions.Start;
            headingLabel.VerticalOptions = LayoutOptions.StartAndExpand;
            headingLabel.TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1);
            headingLabel.FontAttributes = FontAttributes.Bold;
            headingLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            // The editor is 40 units narrower than the display so it fits beside the padding and
            // margin.
            int width = Util.GetDisplayWidth(page) - 40;
            editor = new CustomEditor
            {
                Text = value,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = width,
                TextColor = Color.Black,
                Capitalization = capitalization
            };

			editor.SetBinding(Editor.TextProperty, binding);

            // Text longer than a positive maxLength is undone by restoring the previous text, for
            // example typing a sixth character with maxLength 5. The reassignment raises
            // TextChanged again with the old text, which passes the check. A maxLength of 0 or
            // less means no limit.
            editor.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                if (e.NewTextValue != null &&  maxLength > 0 && e.NewTextValue.Length > maxLength)
                    editor.Text = e.OldTextValue;
            };

            StackLayout stackLayout = new StackLayout
            {
                Padding = new Thickness(10, 2, 0, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { headingLabel, editor }
            };

            StackLayout viewCellStackLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Children = { stackLayout }
            };

            // Assigning View raises the "View" property change that OnPropertyChanged uses to
            // compute Height, so editor must already exist here.
            View = viewCellStackLayout;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Only the "View" change triggers a height recalculation. Later text edits do not
            // resize the cell.
            if (propertyName != "View")
                return;

            string text = (editor.Text ?? "").Trim();
            // Short text gets "XXX" appended before measuring, so "Hi" is measured as "HiXXX". The
            // measured height plus 100 leaves room for the heading and padding.
            if (text.Length < 50)
                text = text + "XXX";
            Height = Util.MeasureTextSize(text, Util.GetDisplayWidth(page) - 60, 14, null).Height + 100;
        }
    }
}
