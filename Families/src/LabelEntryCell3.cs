/*
 * Builds a table cell with a bold, fixed-width heading beside a text entry whose input is checked
 * on every change, according to one of three edit modes. Plain text is limited to maxLength,
 * numeric text must parse as an int, and date text turns red when Date.ParseDate rejects it. After
 * each change, unless numeric text was rejected or the date text is red, the optional Selected
 * callback fires.
 */
using Xamarin.Forms;
using System;
using MR.Gestures;
using static Families.Util;
using ViewCell = MR.Gestures.ViewCell;
using Label = Xamarin.Forms.Label;
using StackLayout = Xamarin.Forms.StackLayout;
namespace Families
{
    public class LabelEntryCell3 : ViewCell
    {
        public enum EditType { Default, Numeric, Date };
        EditType editType;
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(LabelEntryCell3));
        /// <summary>
        /// Reads and writes the entry's text directly, so setting this value runs the TextChanged
        /// checks below.
        /// </summary>
        public string CellValue { get { return entry.Text; } set { entry.Text = value; } }

        public CallbackDelegate Selected { get; set; }
		CustomEntry entry;

		public LabelEntryCell3(Page page, string heading, string value, int maxLength, CapitalizationType capitalization, EditType editType, int inset)
		{
            this.editType = editType;
            Label label = new Label { Text = heading };
			label.Margin = new Thickness(inset + 10, 0, 0, 0);
			label.TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1);
			label.VerticalTextAlignment = TextAlignment.Center;
			label.WidthRequest = 100;
            label.FontAttributes = FontAttributes.Bold;
            label.FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label));
            label.LineBreakMode = LineBreakMode.NoWrap;

            // The entry takes the display width minus 120, which leaves room for the 100-unit
            // label. Only the Numeric mode gets a numeric keyboard.
            entry = new CustomEntry
			{
				Text = value,
				WidthRequest = GetDisplayWidth(page) - 120,
				Capitalization = capitalization,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 16, 0),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label)),
                Keyboard = (editType == EditType.Numeric ? Keyboard.Numeric : Keyboard.Create(KeyboardFlags.None))
            };

            entry.TextChanged += (sender, e) =>
            {
                switch (editType)
                {
                    case EditType.Default:
                        // Length is enforced only when maxLength is positive. With maxLength 5,
                        // typing a sixth character restores the previous five. Restoring Text
                        // re-enters this handler with the old value.
                        if (e.NewTextValue != null && maxLength > 0)
                        {
                            if (e.NewTextValue.Length > maxLength)
                                entry.Text = e.OldTextValue;
                            CellValue = entry.Text;
                        }
                        break;

                    case EditType.Numeric:
                        int i = 0;
                        // Empty text is allowed, so the field can be cleared. Any other text that
                        // does not parse as an int, such as "12a", restores the old text and
                        // returns without calling Selected.
                        if (entry.Text.Length > 0 && !int.TryParse(e.NewTextValue, out i))
                        {
                            entry.Text = e.OldTextValue;
                            return;
                        }
                        break;

                    case EditType.Date:
                        // The trimmed text is checked on every keystroke. A null result turns the
                        // text red, which also suppresses Selected below.
                        string date = Date.ParseDate(entry.Text.Trim());
                        entry.TextColor = date == null ? Color.Red : Color.Black;
                        break;
                }

                if (Selected != null && entry.TextColor != Color.Red)
                    Selected();
            };
            StackLayout layout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Children =
                {
                    label,
                    entry
                }
            };
            View = layout;

		}
	}
}
