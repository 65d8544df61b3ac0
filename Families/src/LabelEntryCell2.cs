/*
 * A table cell pairing a heading label with an editable entry whose text is checked on every
 * change according to its edit type. Overlong default text and non-integer numeric text are
 * reverted, and unparseable dates are shown in red. After each change the Selected callback runs
 * unless the text is red.
 */
using System;
using Xamarin.Forms;

namespace Families
{
	public class LabelEntryCell2 : MR.Gestures.ViewCell
	{
		public static readonly BindableProperty ValueProperty = 
			BindableProperty.Create (
			"Value", 
			typeof (string), 
			typeof (LabelEntryCell), 
			"");

		CustomEntry entry;
		EditType editType;

		/// <summary>
		/// Reads and writes the entry text directly; the cell stores no separate copy.
		/// </summary>
		public string CellValue
		{ 
			get
			{
				return entry.Text;
			}
			set
			{
				entry.Text = value;
			}
		}

		public CallbackDelegate Selected { get; set; }

		/// <summary>
		/// maxLength applies only to Default edits, and only when positive.
		/// </summary>
		public LabelEntryCell2(Page page, string heading, string value, int maxLength, CapitalizationType capitalization, EditType editType)
		{
			this.editType = editType;
			Label labelHeading = new Label {
				Text = heading,
				TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1.0),
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(16,0,16,0),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.NoWrap
			};

			// Entry width is the display width less 150, but at least 200: a 320-wide display
			// gives 200, a 414-wide one gives 264.
			entry = new CustomEntry {
				Text = value,
				WidthRequest = Math.Max (Util.GetDisplayWidth (page) - 150, 200),
				Capitalization = capitalization,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 16, 0),
				Keyboard = editType == LabelEntryCell2.EditType.Numeric ? Xamarin.Forms.Keyboard.Numeric : Xamarin.Forms.Keyboard.Create(0)
			};

			entry.TextChanged += ((object sender, TextChangedEventArgs e) => 
			{
				switch (editType)
				{
					case EditType.Default:
						if (e.NewTextValue != null && maxLength > 0)
						{
							if (e.NewTextValue.Length > maxLength)
								entry.Text = e.OldTextValue;
							CellValue = entry.Text;
						}
						break;
					
					case EditType.Numeric:
						// Empty text is accepted so the field can be cleared. Any other
						// non-integer edit is reverted, and the return skips Selected for the
						// rejected text.
						if (entry.Text.Length > 0)
						{
							int i;
							if (!Int32.TryParse (e.NewTextValue, out i))
							{
								entry.Text = e.OldTextValue;
								return;
							}
						}
						break;

					case EditType.Date:
                        // Date.ParseDate returns null for an unrecognised date; the red colour is
                        // also what suppresses Selected below.
                        string sd = Date.ParseDate(entry.Text.Trim());
						if (sd == null)
							entry.TextColor = Color.Red;
						else
							entry.TextColor = Color.Black;
						break;
				}

				// Callers hear of each accepted change; a red Date entry is not reported until it
				// parses again.
				if (this.Selected != null && entry.TextColor != Color.Red)
					this.Selected ();
			});

			StackLayout built = new StackLayout () {
				Spacing = 0,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
		        BackgroundColor = Color.Transparent,
				Children = {
					labelHeading,
					entry
				}
			};

			View = built;
		}

		public enum EditType
		{
			Default,
			Numeric,
			Date
		}
	}
}
