using System;
using Families.Data;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace Families
{
	/// <summary>
	/// Shows where an address or location lies. When editable, the position can be taken from the
	/// device's current location, and the caller gets the new position.
	/// </summary>
	public class GeoLocationView : FamiliesContentPage
	{
		GeoData geoData;
		bool unspecifiedLatLon;
		UpdateGeoDataDelegate update;

		const string helpTitle = "GeoLocationView";

		public GeoLocationView(GeoData geo, bool unspecifiedLatLon, bool editable, UpdateGeoDataDelegate update)
		{
			geoData = new GeoData { Address = geo.Address, Latitude = geo.Latitude, Longitude = geo.Longitude };
			this.unspecifiedLatLon = unspecifiedLatLon;
			this.update = update;
			Title = SR.Get("GeoLocation");
			if (editable)
			{
				ToolbarItems.Add(new ToolbarItem(SR.Get("UseCurrentLocation"), null, UseCurrentLocation));
			}
			AddHelp(helpTitle);
			Layout();
		}

		public override void Layout()
		{
			var layout = new StackLayout { Padding = 10, BackgroundColor = Color.White };
			layout.Children.Add(new Label { Text = geoData.Address });
			layout.Children.Add(new Label { Text = unspecifiedLatLon ? "" : geoData.ToString() });
			Content = layout;
		}

		/// <summary>
		/// A device that cannot tell its position leaves the place as it was.
		/// </summary>
		async void UseCurrentLocation()
		{
			try
			{
				var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
				geoData.Latitude = Util.ConvertLatLong(position.Latitude, false);
				geoData.Longitude = Util.ConvertLatLong(position.Longitude, false);
				unspecifiedLatLon = false;
				update(geoData);
				Layout();
			}
			catch (GeolocationException)
			{
				await DisplayAlert("", SR.Get("LocationServicesDisabled"), SR.Get("OK"));
			}
		}
	}
}
