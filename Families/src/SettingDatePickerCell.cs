/*
 * A table cell with a heading and a date picker shown in the app's configured date format. The
 * picker is bounded from the year 1000 to the moment the cell is built. The Selected callback runs
 * when the picker loses focus rather than on each date change.
 */
using System;
using Xamarin.Forms;

namespace Families
{
	public class SettingDatePickerCell : Xamarin.Forms.ViewCell
	{
		public static readonly BindableProperty SelectedIndexProperty = 
			BindableProperty.Create (
			"SelectedIndex", 
			typeof (int),
			typeof (SettingDatePickerCell), 
			-1);

		Label headingLabel;
		DatePicker datePicker;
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

		public DateTime Date
		{
			get
			{
				return datePicker.Date;
			}
			set
			{
				datePicker.Date = value;
			}
		}

		public CallbackDelegate Selected { get; set; }

		public SettingDatePickerCell()
		{
			headingLabel = new Label ();
			headingLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
			headingLabel.VerticalOptions = LayoutOptions.Center;
			headingLabel.TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1.0);
			headingLabel.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));

			datePicker = new DatePicker ();
			datePicker.VerticalOptions = LayoutOptions.CenterAndExpand;

            datePicker.Format = AppContext.AppSettings.DateFormatString;

			datePicker.MinimumDate = new DateTime(1000, 1, 1);
			// Taken once at construction, so dates later than when the cell was built cannot be
			// chosen.
			datePicker.MaximumDate = DateTime.Now;

			datePicker.DateSelected += ((sender, e) =>
			{
			});

			// Runs whenever focus leaves the picker, whether or not the date changed; callers read
			// the Date property for the value.
			datePicker.Unfocused += ((object a, FocusEventArgs e) => 
			{
				if (this.Selected != null)
					this.Selected ();
			});

			layout = new StackLayout () {
				Padding = new Thickness(15,0,15,0),
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Children = { headingLabel, datePicker }
			};

			View = layout;
		}
	}
}
