/*
 * A settings row with a bold caption and a switch that reports changes through a delegate and can
 * lock itself once turned on. When disabledIfOn is set, the switch is enabled only while it is
 * off, both at construction and after each toggle; Enable lets the owner override this afterwards.
 */
using System;

using Xamarin.Forms;


namespace Families
{
	public class LabelSwitchCell : MR.Gestures.ViewCell
	{
		Switch valueSwitch;

		public LabelSwitchCell(string text, bool on, bool disabledIfOn, UpdateSwitchDelegate toggled)
		{
			Height = 50;

			Label textLabel = new Label()
			{
				Text = text,
				TextColor = Color.FromRgba(0.2,0.4,0.6,1),
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Margin = new Thickness(10, 0, 0, 0),
				VerticalOptions = LayoutOptions.Center
			};

			valueSwitch = new Switch()
			{
				IsToggled = on,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			if (disabledIfOn) { valueSwitch.IsEnabled = !on; }

			// The delegate runs before the enabled state is recomputed, so turning the switch on
			// with disabledIfOn set reports true and then disables the switch.
			valueSwitch.Toggled += (sender, e) =>
			{
				toggled(sender, e.Value);
				if (disabledIfOn) { valueSwitch.IsEnabled = !e.Value; }
			};

			StackLayout layout = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.Transparent,
				Children = { textLabel, valueSwitch }
			};
			View = layout;

			// Same half-second grey tap flash, applied to the stack layout; the false return makes
			// the timer fire only once.
			Tapping += (a, c) =>
			{
				layout.BackgroundColor = Color.FromHex("#DCDCDC");
				Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
				{
					layout.BackgroundColor = Color.Transparent;
					return false;
				});
			};
		}
	
		public void Enable(bool enable)
		{
			valueSwitch.IsEnabled = enable;
		}

	}
}
