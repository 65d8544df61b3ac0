/*
 * Shows a popup with a title bar, a single text entry and an OK button, and hands the entered
 * value to a caller-supplied update delegate. The constructor picks the keyboard from the edit
 * type. It checks each edit against minimum and maximum, enabling or disabling OK as it goes.
 * Pressing OK closes the popup and calls update. Date entries are first validated and normalised
 * through Date, with a confirmation prompt when the text is not recognised.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Families
{
	public class EntryPopup : Rg.Plugins.Popup.Pages.PopupPage
	{
		CustomEntry entry;
        ToolbarTextButton buttonOK;

		/// <summary>
		/// Chooses keyboard and validation: Numeric bounds the value, Date is checked on OK, and
		/// Telephone, Email and Url only change the keyboard; Default and Date keep the plain
		/// keyboard.
		/// </summary>
		public enum EditType
		{
			Default,
			Numeric,
			Date,
            Telephone,
            Email,
            Url
		}

		/// <summary>
		/// Convenience overload with no automatic capitalization.
		/// </summary>
		public EntryPopup(string title, string text, EditType editType, int minimum, int maximum, UpdateDelegate update)
            : this(title, text, editType, minimum, maximum, CapitalizationType.None, update)
		{
		}

        /// <summary>
        /// For Numeric, minimum and maximum bound the integer value; for the other types they bound
        /// the text length, and only when maximum is greater than zero. A maximum of zero or less
        /// means no upper limit.
        /// </summary>
        public EntryPopup(string title, string text, EditType editType, int minimum, int maximum, CapitalizationType capitalization, UpdateDelegate update)
        {
            this.Title = title;

            Label lt = new Label
            {
                Text = title,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                BackgroundColor = Color.Gray,
                HeightRequest = 32
            };

            BoxView b = new BoxView { Color = Color.Gray, HeightRequest = 1 };
            entry = new CustomEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Capitalization = capitalization,
                HeightRequest = 40,
                Keyboard = Xamarin.Forms.Keyboard.Create(0)
            };
            // Keyboard.Create(0) above is a keyboard with no flags set; only the four types below
            // replace it.
            if (editType == EditType.Numeric)
                entry.Keyboard = Xamarin.Forms.Keyboard.Numeric;
            else if (editType == EditType.Telephone)
                entry.Keyboard = Xamarin.Forms.Keyboard.Telephone;
            else if (editType == EditType.Email)
                entry.Keyboard = Xamarin.Forms.Keyboard.Email;
            else if (editType == EditType.Url)
                entry.Keyboard = Xamarin.Forms.Keyboard.Url;

            buttonOK = new ToolbarTextButton(SR.Get("OK"))
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            // Fires when the OK button is released.
            buttonOK.Up += (async (object sender, MR.Gestures.DownUpEventArgs e) =>
            {
                if (editType == EditType.Date)
                {
                    string s = Date.Validate(entry.Text);
                    int sd;
                    // Date.Validate returns null when the text is not a recognised date; the user
                    // can then cancel to keep editing, or confirm to accept the raw text.
                    if (s == null)
                    {
                        bool confirm = await DisplayAlert(SR.Get("UnrecognisedDate"), SR.Get("QueryDate"), SR.Get("OK"), SR.Get("Cancel"));
                        if (!confirm)
                            return;
                        // The unvalidated, trimmed text is passed with true, the validated text
                        // with false; both paths yield the string and integer that update
                        // receives.
                        Date.GetDate(entry.Text.Trim(), true, out s, out sd);
                    }
                    else
                    {
                        Date.GetDate(s, false, out s, out sd);
                    }

                    // Closes the popup before calling update, but only when the popup stack is
                    // non-empty and its first entry is an EntryPopup.
                    if (PopupNavigation.Instance.PopupStack.Count > 0 && PopupNavigation.Instance.PopupStack[0] is EntryPopup)
                        await PopupNavigation.Instance.PopAsync();

                    update(s, sd);
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0 && PopupNavigation.Instance.PopupStack[0] is EntryPopup)
                        await PopupNavigation.Instance.PopAsync();

                    // Non-date values pass through unchanged, with 0 as the second argument.
                    update(entry.Text, 0);
                }
            });

            MR.Gestures.StackLayout buttonLayout = Util.BottomToolbar(this);
            buttonLayout.Children.Add(buttonOK);

            StackLayout stackLayout = new StackLayout
            {
				VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children = { lt, b, entry, buttonLayout }
            };

            double landscapeCorrection = 0;
            // Width is the display width less 20, capped at 500: a 360-wide display gives 340, a
            // 768-wide one gives 500. The height allows for the bottom toolbar's padding.
            Frame frame = new Frame
            {
                BorderColor = Color.Accent,
                BackgroundColor = Color.White,
                HasShadow = true,
                Padding = 3,
                Margin = new Thickness(0, 0, 0, landscapeCorrection),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 100 + buttonLayout.Padding.Bottom,
				WidthRequest = Math.Min(Util.GetDisplayWidth(this) - 20, 500),
                Content = stackLayout
            };


            this.Content = frame;

			// Focuses the entry once the popup is shown so typing can start at once.
			this.Appearing += (object sender, EventArgs e) => {
				entry.Focus();
			};

			// Every edit first re-enables OK, then the checks below may disable it or revert the
			// text. Reverting assigns entry.Text, which raises this handler again with the
			// restored value.
			entry.TextChanged += (sender, e) => {
                buttonOK.IsEnabled = true;

                if (editType == EditType.Numeric)
                {
                    // An empty numeric value cannot be submitted.
                    if (String.IsNullOrEmpty(e.NewTextValue))
                    {
                        buttonOK.IsEnabled = false;
                        return;
                    }

                    int i;
                    if (Int32.TryParse(e.NewTextValue, out i))
                    {
                        // Values below minimum only disable OK instead of reverting, so a number
                        // can be typed digit by digit into range: with minimum 10, typing 1
                        // disables OK and 12 enables it.
                        if (i < minimum)
                        {
                            buttonOK.IsEnabled = false;
                            return;
                        }

                        // Values above a positive maximum are refused outright: with maximum 120,
                        // turning 12 into 121 restores 12.
                        if (maximum > 0 && i > maximum)
                        {
                            entry.Text = e.OldTextValue;
                            return;
                        }
                    }
                    else
                    {
                        // Non-integer text, such as a letter or a lone minus sign, restores the
                        // previous text.
                        entry.Text = e.OldTextValue;
                        return;
                    }
                }
                else if (maximum > 0)
                {
                    // Length rules for non-numeric types apply only with a positive maximum: text
                    // that is too short disables OK, and text that is too long is reverted.
                    if (e.NewTextValue.Length < minimum)
                    {
                        buttonOK.IsEnabled = false;
                        return;
                    }

                    if (e.NewTextValue.Length > maximum)
                        entry.Text = e.OldTextValue;
                }
            };

			// Set after the handler is attached so the initial value goes through the same
			// validation and sets the OK button's state; null becomes an empty string.
			entry.Text = (text == null ? "" : "" + text);
        }
	}
}
