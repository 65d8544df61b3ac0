/*
 * Wraps a centred text button of the given colour in a table cell and invokes the tapped callback,
 * if one is given, on each click.
 */
using MR.Gestures;
using Xamarin.Forms;

namespace Families
{
    public class ButtonCell : MR.Gestures.ViewCell
	{
		public ButtonCell(string text, Color color, CallbackDelegate tapped)
		{
			ToolbarTextButton tb = new ToolbarTextButton(text)
			{
				Text = text,
				TextColor = color,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
			};
			tb.Clicked += delegate { tapped?.Invoke(); };
            this.View = tb;
		}

    }
}
