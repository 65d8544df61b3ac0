/*
 * Lets the user edit a latitude and longitude held as packed degree-minute-second numbers: 12
 * degrees 34 minutes 56.789 seconds north is stored as 123456.789, and south or west is stored as
 * a negative value. The constructor copies the incoming GeoData, and Layout splits each value into
 * digit pickers whose selected index equals the digit shown. The Save toolbar item reads the
 * indexes back, rebuilds the packed number, applies the sign and passes the copy to the supplied
 * delegate before leaving the page. The bottom toolbar can fill the copy from the device position
 * or zero it, and either action rebuilds the whole page through Layout.
 */
using System;
using System.Globalization;
using Families.Data;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace Families
{
    public class LatLongEditView : FamiliesContentPage
    {
        /// <summary>
        /// Working copy of the location that every edit and rebuild reads or writes; only Save
        /// hands it to updateGeoData.
        /// </summary>
        GeoData updatedGeoData;
        /// <summary>
        /// Callback that receives the edited copy on Save; when it is null, Save only closes the
        /// page.
        /// </summary>
        UpdateGeoDataDelegate updateGeoData;

        /// <summary>
        /// Latitude pickers hold two-digit degrees, minutes and seconds, three single fractional
        /// digits, then N or S; each picker's index equals its digit value, which Save relies on.
        /// </summary>
        Picker pickerDegreesLat;
        Picker pickerMinutesLat;
        Picker pickerSecondsLat;
        Picker pickerX1Lat;
        Picker pickerX2Lat;
        Picker pickerX3Lat;
        Picker pickerDirectionLat;

        /// <summary>
        /// Longitude pickers are laid out like the latitude ones but use three-digit degrees and E
        /// or W.
        /// </summary>
        Picker pickerDegreesLong;
        Picker pickerMinutesLong;
        Picker pickerSecondsLong;
        Picker pickerX1Long;
        Picker pickerX2Long;
        Picker pickerX3Long;
        Picker pickerDirectionLong;
        const string helpTitle = "LatLongEditView";

        public LatLongEditView(GeoData geoData, UpdateGeoDataDelegate updateGeoData)
        {
            // Copies the fields into a new object, so edits made on this page never touch the
            // caller's GeoData object.
            updatedGeoData = new GeoData { Address = geoData.Address, Latitude = geoData.Latitude, Longitude = geoData.Longitude };
            this.updateGeoData = updateGeoData;
            Title = SR.Get("LatitudeLongitude");
            AddTopToolbarAndMenu();
            Layout();
        }

        void AddTopToolbarAndMenu()
        {
            ToolbarItem save = new ToolbarItem(SR.Get("Save"), null, () =>
            {
                if (updateGeoData != null)
                {
                    double d = 0;
                    // Formats the six indexes as DDMMSS.xyz and parses the result back with the
                    // invariant culture, so the literal '.' is read correctly whatever the
                    // device's separator; e.g. indexes 12, 34, 56, 7, 8, 9 give "123456.789" and d
                    // = 123456.789.
                    double.TryParse(string.Format("{0:d2}{1:d2}{2:d2}.{3}{4}{5}", pickerDegreesLat.SelectedIndex, pickerMinutesLat.SelectedIndex,
                        pickerSecondsLat.SelectedIndex, pickerX1Lat.SelectedIndex, pickerX2Lat.SelectedIndex, pickerX3Lat.SelectedIndex).ToString(),
                        NumberStyles.Float, CultureInfo.InvariantCulture, out d);

                    // Index 1 is S, so southern latitudes are stored as negative values.
                    if (pickerDirectionLat.SelectedIndex == 1)
                    {
                        d = d * -1;
                    }

                    updatedGeoData.Latitude = d;

                    // Longitude uses d3 for degrees to match its three-digit picker, e.g. indexes
                    // 7, 5, 0, 1, 2, 3 give "0070500.123", which parses to 70500.123.
                    double.TryParse(string.Format("{0:d3}{1:d2}{2:d2}.{3}{4}{5}", pickerDegreesLong.SelectedIndex, pickerMinutesLong.SelectedIndex,
                        pickerSecondsLong.SelectedIndex, pickerX1Long.SelectedIndex, pickerX2Long.SelectedIndex, pickerX3Long.SelectedIndex).ToString(),
                        NumberStyles.Float, CultureInfo.InvariantCulture, out d);

                    // Index 1 is W, so western longitudes become negative.
                    if (pickerDirectionLong.SelectedIndex == 1)
                    {
                        d = d * -1;
                    }

                    updatedGeoData.Longitude = d;

                    updateGeoData(updatedGeoData);
                }
                // Closes the page whether or not a callback was given; the returned task is not
                // awaited.
                Navigation.PopAsync();
            });
            ToolbarItems.Add(save);
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Rebuilds every picker and the page content from updatedGeoData. It runs at construction
        /// and again after the location and clear buttons, so picker choices not yet saved are
        /// replaced by the values in the copy.
        /// </summary>
        public override void Layout()
        {
            Label period;
            int degreeWidth = 60;
            int minSecWidth = 45;
            int digitWidth = 35;
            int directionWidth = 40;

            pickerDegreesLat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = minSecWidth };
            // Items 00 through 89 sit at indexes 0 to 89, so the selected index is the degree
            // value.
            for (int i = 0; i < 90; i++) pickerDegreesLat.Items.Add(i.ToString("d2"));

            pickerMinutesLat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = minSecWidth };
            for (int i = 0; i < 60; i++) pickerMinutesLat.Items.Add(i.ToString("d2"));

            pickerSecondsLat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = minSecWidth };
            for (int i = 0; i < 60; i++) pickerSecondsLat.Items.Add(i.ToString("d2"));

            period = new Label { Text = ".", VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };

            pickerX1Lat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = digitWidth };
            for (int i = 0; i < 10; i++) pickerX1Lat.Items.Add(i.ToString());

            pickerX2Lat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = digitWidth };
            for (int i = 0; i < 10; i++) pickerX2Lat.Items.Add(i.ToString());

            pickerX3Lat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = digitWidth };
            for (int i = 0; i < 10; i++) pickerX3Lat.Items.Add(i.ToString());

            pickerDirectionLat = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = directionWidth };
            pickerDirectionLat.Items.Add("N");
            pickerDirectionLat.Items.Add("S");

            // Formats the absolute latitude with three decimals and pads the whole part to six
            // digits, e.g. 5030.5 becomes "5030.500" and then "005030.500". The fixed offsets then
            // pick degrees 00, minutes 50, seconds 30 and digits 5, 0, 0, skipping the separator
            // at index 6.
            var sd = ZeroFill(Math.Abs(updatedGeoData.Latitude).ToString("F3"), 6);

            pickerDegreesLat.SelectedIndex = pickerDegreesLat.Items.IndexOf(sd.Substring(0, 2));
            pickerMinutesLat.SelectedIndex = pickerMinutesLat.Items.IndexOf(sd.Substring(2, 2));
            pickerSecondsLat.SelectedIndex = pickerSecondsLat.Items.IndexOf(sd.Substring(4, 2));
            pickerX1Lat.SelectedIndex = pickerX1Lat.Items.IndexOf(sd.Substring(7, 1));
            pickerX2Lat.SelectedIndex = pickerX2Lat.Items.IndexOf(sd.Substring(8, 1));
            pickerX3Lat.SelectedIndex = pickerX3Lat.Items.IndexOf(sd.Substring(9, 1));
            // The sign picks the direction, and zero counts as N.
            pickerDirectionLat.SelectedIndex = pickerDirectionLat.Items.IndexOf(updatedGeoData.Latitude >= 0 ? "N" : "S");

            // Bottom padding of 30 separates the latitude row from the longitude label below it.
            StackLayout latStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 30),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { pickerDegreesLat, pickerMinutesLat, pickerSecondsLat, pickerX1Lat, pickerX2Lat, pickerX3Lat, pickerDirectionLat }
            };

            pickerDegreesLong = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = degreeWidth };
            // Items 000 through 179 use three digits to match the Substring(0, 3) lookup and the
            // d3 format used on Save.
            for (int i = 0; i < 180; i++) pickerDegreesLong.Items.Add(i.ToString("d3"));

            pickerMinutesLong = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = minSecWidth };
            for (int i = 0; i < 60; i++) pickerMinutesLong.Items.Add(i.ToString("d2"));

            pickerSecondsLong = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = minSecWidth };
            for (int i = 0; i < 60; i++) pickerSecondsLong.Items.Add(i.ToString("d2"));

            period = new Label { Text = ".", VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };

            pickerX1Long = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = digitWidth };
            for (int i = 0; i < 10; i++) pickerX1Long.Items.Add(i.ToString());

            pickerX2Long = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = digitWidth };
            for (int i = 0; i < 10; i++) pickerX2Long.Items.Add(i.ToString());

            pickerX3Long = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = digitWidth };
            for (int i = 0; i < 10; i++) pickerX3Long.Items.Add(i.ToString());

            pickerDirectionLong = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = directionWidth };
            pickerDirectionLong.Items.Add("E");
            pickerDirectionLong.Items.Add("W");

            // Longitude pads to seven whole digits, so every offset below is one more than for
            // latitude, e.g. 70500.123 gives "0070500.123", with degrees 007 and fractional digits
            // at indexes 8 to 10.
            sd = ZeroFill(Math.Abs(updatedGeoData.Longitude).ToString("F3"), 7);

            pickerDegreesLong.SelectedIndex = pickerDegreesLong.Items.IndexOf(sd.Substring(0, 3));
            pickerMinutesLong.SelectedIndex = pickerMinutesLong.Items.IndexOf(sd.Substring(3, 2));
            pickerSecondsLong.SelectedIndex = pickerSecondsLong.Items.IndexOf(sd.Substring(5, 2));
            pickerX1Long.SelectedIndex = pickerX1Long.Items.IndexOf(sd.Substring(8, 1));
            pickerX2Long.SelectedIndex = pickerX2Long.Items.IndexOf(sd.Substring(9, 1));
            pickerX3Long.SelectedIndex = pickerX3Long.Items.IndexOf(sd.Substring(10, 1));
            pickerDirectionLong.SelectedIndex = pickerDirectionLong.Items.IndexOf(updatedGeoData.Longitude >= 0 ? "E" : "W");

            StackLayout longStack = new StackLayout
            {
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { pickerDegreesLong, pickerMinutesLong, pickerSecondsLong, period,
                            pickerX1Long, pickerX2Long, pickerX3Long, pickerDirectionLong }
            };

            Label latLable = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, Text = SR.Get("Latitude"), FontAttributes = FontAttributes.Bold };
            Label longLable = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, Text = SR.Get("Longitude"), FontAttributes = FontAttributes.Bold };
            Label emptySpace = new Label { VerticalOptions = LayoutOptions.CenterAndExpand };

            // The expanding empty label takes the spare height, so the bottom toolbar sits last,
            // below the two coordinate rows.
            StackLayout stack = new StackLayout
            {
                Padding = new Thickness(0, 30, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { latLable, latStack, longLable, longStack, emptySpace, AddBottomToolbar(this) }
            };

            Content = stack;
        }

        /// <summary>
        /// Left-pads text with zeros until the part before the current culture's decimal separator
        /// has count characters, e.g. "5.000" with count 6 gets five zeros to give "000005.000".
        /// Text whose whole part already has count or more characters is returned unchanged.
        /// </summary>
        string ZeroFill(string text, int count)
        {
            // Uses the current culture because the caller formatted with ToString("F3"), which
            // writes that same separator.
            string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            var idx = text.IndexOf(separator, StringComparison.Ordinal);

            if (idx < count)
            {
                text = text.Insert(0, new string('0', count - idx));
            }

            return text;
        }

        /// <summary>
        /// Builds the bottom toolbar with a locate button and a clear button, storing it in toolbar
        /// as well as returning it.
        /// </summary>
        StackLayout AddBottomToolbar(ContentPage page)
        {
            toolbar = Util.BottomToolbar(this);

            ToolbarImageButton geoLocationToolbarButton = new ToolbarImageButton("location")
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            geoLocationToolbarButton.Up += async (sender, e) =>
            {
                try
                {
                    // Asks for a position with a desired accuracy of 50 and a ten-second timeout;
                    // on success the converted values replace the copy and Layout redraws the
                    // pickers.
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 50;
                    var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                    if (position != null)
                    {
                        updatedGeoData.Latitude = Util.ConvertLatLong(position.Latitude, false);
                        updatedGeoData.Longitude = Util.ConvertLatLong(position.Longitude, false);
                        Layout();
                    }
                }
                catch (GeolocationException)
                {
                    string s = SR.Get("LocationServicesDisabled");
                    await page.DisplayAlert("", s, SR.Get("OK"));
                }
                catch (Exception)
                {
                    // Unable to get location
                }
            };
            toolbar.Children.Add(geoLocationToolbarButton);

            ToolbarImageButton clearLocationToolbarButton = new ToolbarImageButton("trash") { HorizontalOptions = LayoutOptions.CenterAndExpand };
            // Zeroes both coordinates and redraws, so the pickers show 00 and 000 with N and E,
            // since zero counts as non-negative.
            clearLocationToolbarButton.Up += (sender, e) =>
            {
                updatedGeoData.Latitude = 0;
                updatedGeoData.Longitude = 0;
                Layout();
            };
            toolbar.Children.Add(clearLocationToolbarButton);

            return toolbar;
        }
    }
}
