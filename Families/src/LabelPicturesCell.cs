/*
 * A list row showing a bold caption, a horizontal strip of cached thumbnails (one per ImageInfo),
 * and a column with an image-count badge and a forward arrow. The constructor stores the caption,
 * builds the view through Layout and adds a brief grey flash on tap. Update rebuilds the whole
 * view from a new image list, reusing the caption stored at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using FFImageLoading.Forms;
using Families.Data;


namespace Families
{
	public class LabelPicturesCell : MR.Gestures.ViewCell
    {
		/// <summary>
		/// Caption kept so that Update can rebuild the layout without being given the text again.
		/// </summary>
		string text;

		public LabelPicturesCell(string text, List<Families.Data.ImageInfo> imageInfoList)
		{
			this.text = text;
			
			Height = 50;
			View = Layout(imageInfoList);

			// Tapping turns the row grey, then a one-shot timer clears it after half a second;
			// returning false from the timer callback stops it from repeating.
			Tapping += (a, c) =>
			{
				View.BackgroundColor = Color.FromHex("#DCDCDC");
				Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
				{
					View.BackgroundColor = Color.Transparent;
					return false;
				});
			};
		}

		/// <summary>
		/// Builds a one-row grid of height 50 with a fixed 100-unit caption column, a star column
		/// that takes the remaining width for thumbnails, and a fixed 52-unit column for the badge
		/// and arrow.
		/// </summary>
		Grid Layout(List<Families.Data.ImageInfo> imageInfoList)
		{
			Label textLabel = new Label()
			{
				Text = text,
				LineBreakMode = LineBreakMode.NoWrap,
				Margin = new Thickness(10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0.2,0.4,0.6,1),
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
			};
			var combinedThumbnail = new StackLayout()
			{
				Spacing = 2,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill
			};
			// Each ImageInfo becomes a CachedImage, so for example three entries produce three
			// thumbnails sharing the middle column with 2 units of spacing.
			foreach (Families.Data.ImageInfo info in imageInfoList)
			{
                var thumbnail = new CachedImage()
				{
					Aspect = Aspect.Fill,
					BitmapOptimizations = true
				};
                var picture = new Picture()
                {
					Info = info,
					Source = Util.GetImageSource(info)
				};
				thumbnail.Source = picture.Source;
				// The cache key factory is built from the Picture that carries both the ImageInfo
				// and its source.
				thumbnail.CacheKeyFactory = new CacheKeyFactory(picture);

				combinedThumbnail.Children.Add(thumbnail);
			}

			var thumbnails = new StackLayout()
			{
				Spacing = 0,
				WidthRequest = 52,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.White
			};
			// With one or more images a grey badge shows the count, its width computed from the
			// count and the 24-unit height; with none, an empty 32-wide label takes the badge's
			// place so the arrow lands in the same spot.
			if (imageInfoList.Count > 0)
			{
				Label imageCountLabel = new Label()
				{
					Text = imageInfoList.Count.ToString(),
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 24,
					WidthRequest = Util.GetBadgeWidth(imageInfoList.Count, 24),
					Margin = new Thickness(8, 0, 0, 0),
					TextColor = Color.White,
					BackgroundColor = Color.Gray,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				};
				thumbnails.Children.Add(imageCountLabel);
			}
			else
			{
				thumbnails.Children.Add(new Label()
				{
					WidthRequest = 32
				});
			}
			var rightArrow = new Image()
			{
				Source = ImageSource.FromFile("forward.png"),
				HeightRequest = 16,
				IsOpaque = true,
				HorizontalOptions = LayoutOptions.Start
			};
			thumbnails.Children.Add(rightArrow);

			return new Grid
			{
				RowDefinitions =
				{
					new RowDefinition
					{
						Height = new GridLength(50),
					},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition
					{
						Width = new GridLength(100, GridUnitType.Absolute)
					},
					new ColumnDefinition
					{
						Width = new GridLength(1, GridUnitType.Star)
					},
					new ColumnDefinition
					{
						Width = new GridLength(52, GridUnitType.Absolute)
					}
				},
				Children =
				{
					{ textLabel, 0, 0 },
					{ combinedThumbnail, 1, 0 },
					{ thumbnails, 2, 0 }
				}
			};
		}

		/// <summary>
		/// Replaces the entire view rather than patching children, so the thumbnails and badge
		/// always match the list passed in.
		/// </summary>
		public void Update(List<Families.Data.ImageInfo> imageInfoList)
		{
			View = Layout(imageInfoList);
		}
	}
}
