/*
 * Shows one picture full-page on black, and lets the user pinch to zoom it inside a
 * PinchToZoomContainer. Helpers given this page set its downsampling and requested size, and a
 * placeholder file is shown if loading fails. BlankPage pops the top modal page as soon as it
 * appears.
 */
using CarouselView.FormsPlugin.Abstractions;
using Families.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

using static Families.App;
using static Families.Util;

namespace Families
{
	public class ImageView : ContentPage
	{
		public ImageView(
			string title, Picture picture)
		{
			Title = title;

			var image = new CachedImage
			{
				Source = picture.Source,
				Aspect = Aspect.AspectFit,
				BackgroundColor = Color.Black,

				BitmapOptimizations = true,
				DownsampleWidth = GetMaxSize(this),
				DownsampleHeight = GetMaxSize(this),
				WidthRequest = GetDisplayWidth(this),
				HeightRequest = GetDisplayHeight(this),

				ErrorPlaceholder = "image_unavailable.png",
				CacheKeyFactory = new CacheKeyFactory(picture),
			};

			var pinchView = new PinchToZoomContainer
			{
				Content = image,
				BackgroundColor = Color.Black
			};

			Content = pinchView;
		}
	}

	public class BlankPage : ContentPage
	{
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The pop runs without animation and is not awaited, so OnAppearing returns before it
			// completes.
			Navigation.PopModalAsync(false);
		}
	}
}
