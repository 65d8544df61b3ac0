/*
 * Small view and data helpers: a 44-unit cell that shows a word-wrapped value with an optional
 * forward arrow, a SQLite row type, and an empty Button subclass.
 */
using Xamarin.Forms;
using SQLite;

using static Families.App;
using Xamarin.Forms.Xaml;
using static Families.Util;

namespace Families
{
	/// <summary>
	/// displays a value in a cell
	/// </summary>
	public class ValueCell : MR.Gestures.ViewCell
	{
		public string ValueText { get; set; }

		public ValueCell(
			string value, Color color, bool showIcon)
		{
			var valueLabel = new Label
			{
				Text = value,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = color,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				Margin = new Thickness(5, 0, 0, 0)
			};

			var container = new StackLayout
			{
				Padding = new Thickness(0, 0, 4, 0),
				Spacing = 0,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.Transparent
			};

			container.Children.Add(valueLabel);

			// This expanding blank label pushes the optional arrow to the right edge.
			container.Children.Add(new Label {
					Text = " ",
					HorizontalOptions = LayoutOptions.FillAndExpand });

			Height = 44;

			if (showIcon)
				container.Children.Add(new ToolbarImageButton("forward")
				{
					HorizontalOptions = LayoutOptions.End,
					HeightRequest = 16
				});

			View = container;
		}
	}

	/// <summary>
	/// Mapped to the tblIV table. ID is the primary key, so SQLite matches rows by it on update and
	/// delete.
	/// </summary>
	[Table("tblIV")]
	public class IndividualValue
	{
		public byte Kind { get; set; }

		[PrimaryKey]
		public int ID { get; set; }

		public string Value { get; set; }
	}

	public class InfoButton : Button
	{
	}
}
