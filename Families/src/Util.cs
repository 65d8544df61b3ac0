/*
 * Android helpers for the family-tree app. They load startup settings, convert coordinates,
 * numbers, colors and enum names, build image sources from database blobs, and measure text and
 * lay out toolbars. They also advertise the device's web server over multicast DNS and move
 * settings between Android shared preferences and the Settings object under matching key names.
 * Most helpers read shared state from AppContext (settings, database, screen density) and
 * MainActivity.Instance, so CommonStartup must run before any color or toolbar helper reads
 * AppContext.AppSettings. InitBonjour and StopBonjour share two static fields and are meant to be
 * called as a pair. Small types at the end carry list positions, screen size, XML-serializable
 * dictionaries and image cache keys.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net.Wifi;
using Android.OS;
using Android.Preferences;
using Families.Data;
using Families.Droid;
using Java.Net;
using Javax.Jmdns;
using Xamarin.Forms;
using Exception = System.Exception;

namespace Families
{
	/// <summary>
	/// Plain data holder describing one family file as the UI lists it; it carries no behavior.
	/// </summary>
	public class FamilyFileInfo
	{
		public string Filename { get; set; }
		public string DisplayName { get; set; }
		public bool Gedcom { get; set; }
		public ImageSource LogoSource { get; set; }
		public bool ReadOnly { get; set; }
		public bool AllowEditing { get; set; }
		public FontAttributes FontAttributes { get; set; }
		public string EnableText { get; set; }
	}

	public static class Util
	{
		/// <summary>
		/// Sets the documents root and app name first and loads settings last, so code that reads
		/// AppContext.AppSettings (colors, toolbar) only works after this has run.
		/// </summary>
		public static void CommonStartup()
		{
			AppContext.DocumentsRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			AppContext.AppName = "Families";
			AppContext.AppSettings = Settings.Read();
		}

		/// <summary>
		/// Returns "VersionName (VersionCode)", for example "2.1 (35)". If the package lookup
		/// throws, the exception is dropped and the localized "Unknown" text is returned instead.
		/// </summary>
		public static string GetVersion()
		{
			try
			{
				PackageInfo info = MainActivity.Instance.PackageManager.GetPackageInfo(MainActivity.Instance.PackageName, PackageInfoFlags.Activities);
				return string.Format("{0} ({1})", info.VersionName, info.VersionCode);
			}
			catch(System.Exception ex)
			{
				string s = ex.Message;
			}
			return SR.Get("Unknown");
		}

		/// <summary>
		/// int.Parse uses the current culture and throws on null, empty, non-numeric or
		/// out-of-range text. Every one of those cases returns defaultValue, so "12a" with default
		/// 5 gives 5.
		/// </summary>
		public static int StringToInt(string text, int defaultValue)
		{
			try
			{
				return int.Parse(text);
			}
			catch
			{
				return defaultValue;
			}
		}

		public const int MaxImageSize = 1024;					// longest image dimension

		/// <summary>
		/// A person with IDIR 0 yields an empty string. Otherwise the name is followed by "
		/// (birth-death)", but only when at least one of the two dates is non-empty. A missing side
		/// shows whatever FormatDate returns for it.
		/// </summary>
		public static string GetNameDate(Person person)
		{
			if (person.IDIR == 0)
				return string.Empty;

			StringBuilder result = new StringBuilder();
			result.Append(person.ToString(true));

			if (!string.IsNullOrEmpty(person.BirthD) || !string.IsNullOrEmpty(person.DeathD))
				result.Append(string.Format(" ({0}-{1})", Families.Date.FormatDate(person.BirthD, true),
					Families.Date.FormatDate(person.DeathD, true)));

			return result.ToString();
		}

		/// <summary>
		/// Round trip example: toDecimal on 1233045 gives deg 123, remainder 3045, min 30 and sec
		/// 45, so 123 + 30/60 + 45/3600 = 123.5125. Converting 123.5125 back gives 1230000 + 30*100
		/// + 45 = 1233045. The sign is stripped first and reapplied at the end, so negatives are
		/// handled on their absolute value.
		/// </summary>
		public static double ConvertLatLong(double coordinate, bool toDecimal)
		{
			// takes a decimal lat/long and returns deg-min-sec in form dddmmssdd,
			// or takes dddmmssdd and returns decimal lat/long if toDecimal is true
			if (toDecimal == true)
			{
				// calculate from deg-min-sec to decimal
				double answer = 0.0;

				// Working on the absolute value keeps Floor from rounding negative values away
				// from zero.
				double coord = System.Math.Abs(coordinate);
				double deg = System.Math.Floor(coord / 10000.0);
				double remainder = coord - (deg * 10000.0);
				double min = System.Math.Floor(remainder / 100);
				double sec = remainder - (min * 100.0);
				answer = deg;
				answer += (min / 60.0);
				answer += (sec / 3600.0);
				if (coordinate < 0.0)
				{
					answer *= -1;
				}

				return answer;
			}
			else
			{
				// calculate from decimal to deg-min-sec format
				double answer = 0.0;
				double coord = System.Math.Abs(coordinate);
				// Whole degrees are shifted four decimal places left so that minutes and seconds
				// fit below them.
				double deg = System.Math.Floor(coord) * 10000;
				double remainder = (coord - System.Math.Floor(coord)) * 60;
				answer = deg + (System.Math.Floor(remainder) * 100.0);
				// The fractional minutes become seconds and keep their own fraction, so the result
				// can carry decimals below the seconds digits.
				double seconds = (remainder - System.Math.Floor(remainder)) * 60;
				answer += seconds;
				if (coordinate < 0.0)
				{
					answer *= -1;
				}

				return answer;
			}
		}

		/// <summary>
		/// Commas become dots before parsing with the invariant culture, so "1,5" and "1.5" both
		/// give 1.5. Null, empty or unparsable input gives 0, because TryParse leaves the out value
		/// at 0 on failure.
		/// </summary>
		public static double DoubleFromString(string stringValue)
		{
			if (string.IsNullOrEmpty(stringValue))
				return 0;
			string st2 = stringValue.Replace(',', '.');
			double result = 0;
			double.TryParse(st2, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out result);
			return result;
		}

		/// <summary>
		/// Uses the current culture, so the decimal separator may be a comma. DoubleFromString
		/// reads it back by turning commas into dots.
		/// </summary>
		public static string DoubleToString(double d)
		{
			return d.ToString();
		}

		/// <summary>
		/// Remove HTML tags used by Gedcom for italic, bold etc, because we don't use those tags 
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string StripHtml(string text)
		{
			StringBuilder sb = new StringBuilder(text);
			sb.Replace("<b>", "");
			sb.Replace("</b>", "");
			sb.Replace("<i>", "");
			sb.Replace("</i>", "");
			sb.Replace("<u>", "");
			sb.Replace("</u>", "");
			sb.Replace("<sup>", "");
			sb.Replace("</sup>", "");
			// "\\i0" must be removed before "\\i"; in the reverse order "\i0" would lose only "\i"
			// and leave a stray "0" in the text.
			sb.Replace("\\i0", "");
			sb.Replace("\\i", "");
			return sb.ToString();
		}

		/// <summary>
		/// Returns the localized text of each enum name, in the order Enum.GetNames gives them, so
		/// the index matches that order and not the alphabetical one.
		/// </summary>
		public static string[] GetEnumValues(Type enumType)
		{
			string[] names = Enum.GetNames(enumType);
			for (int i = 0; i < names.Length; i++)
				names[i] = SR.Get(names[i]);

			return names;
		}

		/// <summary>
		/// Keys are localized names sorted alphabetically, and values are the enum's numbers. Two
		/// names that localize to the same text make Add throw. The cast to int requires the enum's
		/// underlying type to be int.
		/// </summary>
		public static SortedDictionary<string, int> GetEnumDictionary(Type enumType)
		{
			SortedDictionary<string, int> dict = new SortedDictionary<string, int>();
			string[] names = Enum.GetNames(enumType);
			for (int i = 0; i < names.Length; i++)
				dict.Add(SR.Get(names[i]), (int)Enum.Parse(enumType, names[i]));

			return dict;
		}

		/// <summary>
		/// Finds the position of a value in the sorted key order, which lines up with a list built
		/// from the same keys. For keys {"Female":1, "Male":0, "Unknown":2} and value 2 the result
		/// is 2. A value that is not present also returns 0, the same as the first entry.
		/// </summary>
		public static int GetDictionaryNameIndex(SortedDictionary<string, int> dictionary, int value)
		{
			string[] mynames = dictionary.Keys.ToArray();
			for (int i = 0; i < mynames.Length; i++)
			{
				if (dictionary[mynames[i]] == value)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Lists the one-based positions of the set flags, comma separated: {false, true, true}
		/// gives "2,3". An array with no flags set gives an empty string.
		/// </summary>
		public static string FormatTags(bool[] tags)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < tags.Length; i++)
			{
				if (tags[i])
				{
					if (sb.Length > 0)
						sb.Append(",");

					sb.Append(i + 1);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Settings store colors as 0xRRGGBB integers. Any gender other than male or female uses
		/// the unknown color.
		/// </summary>
		public static Xamarin.Forms.Color GetPersonColor(byte gender)
		{
			int color;
			if (gender == Person.MALE)
				color = AppContext.AppSettings.MaleColor;
			else if (gender == Person.FEMALE)
				color = AppContext.AppSettings.FemaleColor;
			else
				color = AppContext.AppSettings.UnknownColor;

			return Util.ColorFromInt(color);
		}

		public static Xamarin.Forms.Color GetPersonColor(Person person)
		{
			// A missing person is drawn in a fixed grey rather than through the gender colors.
			if (person == null)
				return Xamarin.Forms.Color.FromHex("#AAAAAA");
			return GetPersonColor(person.Gender);
		}

		/// <summary>
		/// Proves the folder is writable by creating it if needed, then creating and deleting a
		/// file named "test". Any exception along the way returns false. An existing file named
		/// "test" there is truncated and removed.
		/// </summary>
		public static bool TestFolder(string folderPath)
		{
			try
			{
				if (!Directory.Exists(folderPath))
					Directory.CreateDirectory(folderPath);
				File.Create(System.IO.Path.Combine(folderPath, "test")).Close();
				File.Delete(System.IO.Path.Combine(folderPath, "test"));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static IPAddress GetCurrentIPAddress()
		{
			var wifiManager = (WifiManager)MainActivity.Instance.GetSystemService(Context.WifiService);
			int intIPAddress = wifiManager.ConnectionInfo.IpAddress;
			// WifiManager reports the IPv4 address with the first octet in the lowest byte. For
			// example 0x0101A8C0 becomes 192.168.1.1. Masking each shifted value with 0xff keeps
			// sign extension out of the top octet.
			return IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", intIPAddress & 0xff, intIPAddress >> 8 & 0xff, intIPAddress >> 0x10 & 0xff, intIPAddress >> 0x18 & 0xff));
		}


		/// <summary>
		/// Widens a badge by 15 for each digit beyond two: badge 1234 with minWidth 30 gives 30 +
		/// 2*15 = 60. One- and two-digit badges keep minWidth.
		/// </summary>
		public static int GetBadgeWidth(int badge, int minWidth)
		{
			int w = minWidth;
			int digits = badge.ToString().Length;
			if (digits > 2)
				w += (digits - 2) * 15;
			return w;
		}

		public static string[] GetAddButtons()
		{
			List<string> items = new List<string>();
			items.Add(SR.Get("AddNewPerson"));
			// Linking an existing person is offered only while a current person is selected, that
			// is, when its id is positive.
			if (AppContext.CurrentPersonId > 0)
				items.Add(SR.Get("LinkExistingPerson"));
			return items.ToArray();
		}

		/// <summary>
		/// Shared by InitBonjour and StopBonjour: the registered service description and the JmDNS
		/// instance, stored as object. A null netService means nothing is registered.
		/// </summary>
		private static ServiceInfo serviceInfo;
		private static object netService;
		/// <summary>
		/// Registers the web server's port over multicast DNS on the Wi-Fi address. The service
		/// type is chosen from AppContext.AppName, which CommonStartup sets. Any failure leaves
		/// netService null, so a later StopBonjour does nothing.
		/// </summary>
		public static void InitBonjour()
		{
			try
			{
				// Permits all operations on this thread, which lets the network calls below run on
				// it.
				if (Build.VERSION.SdkInt > BuildVersionCodes.Gingerbread)
					StrictMode.SetThreadPolicy(new Android.OS.StrictMode.ThreadPolicy.Builder().PermitAll().Build());

				var wifiManager = (WifiManager)MainActivity.Instance.GetSystemService(Context.WifiService);
				int intaddr = wifiManager.ConnectionInfo.IpAddress;
				// Same byte order as GetCurrentIPAddress: the lowest byte of the int is the first
				// octet of the address.
				var byteaddr = new byte[] { (byte)(intaddr & 0xff), (byte)(intaddr >> 8 & 0xff),
					(byte)(intaddr >> 0x10 & 0xff), (byte)(intaddr >> 0x18 & 0xff) };
				InetAddress addr = InetAddress.GetByAddress(byteaddr);
				JmDNS jmdns;
				if (AppContext.AppName.Equals("GedFamilies"))
				{
					jmdns = JmDNS.Create(addr, "GedFamilies");
					serviceInfo = ServiceInfo.Create("_httpGedFamilies._tcp.local.",
						"Android Device", WebServer.Port, "");
				}
				else
				{
					jmdns = JmDNS.Create(addr, "Families");
					serviceInfo = ServiceInfo.Create("_httpFamilies._tcp.local.",
						"Android Device", WebServer.Port, "");
				}
				jmdns.RegisterService(serviceInfo);
				netService = jmdns;
			}
			catch (Exception e)
			{
				string s = e.ToString();
				netService = null;
			}
		}

		/// <summary>
		/// Unregisters and disposes the JmDNS instance when one exists. Errors are swallowed, and
		/// netService is cleared in every case so InitBonjour can run again.
		/// </summary>
		public static void StopBonjour()
		{
			try
			{
				if (netService != null)
				{
					try
					{
						JmDNS jmdns = (JmDNS)netService;
						jmdns.UnregisterService(serviceInfo);
						jmdns.Dispose();
						serviceInfo = null;
					}
					catch (Exception e)
					{
						string s = e.Message;
					}
				}
			}
			catch (Exception)
			{
			}
			netService = null;
		}


		/// <summary>
		/// Loads the full media blob for the image id. Null info, id 0, a missing blob or an
		/// exception all give null. The lambda makes a fresh MemoryStream over the same buffer on
		/// each call, so the source can be read more than once.
		/// </summary>
		public static ImageSource GetImageSource(ImageInfo imageInfo)
		{
			try
			{
				if (imageInfo != null && imageInfo.ImageId != 0)
				{
					byte[] buffer = AppContext.DB.GetMediaBlob(imageInfo.ImageId);
					if (buffer == null)
						return null;
					return ImageSource.FromStream(() => new MemoryStream(buffer));
				}
			}
			catch (Exception e)
			{
				// error loading image
			}
			return null;
		}

		/// <summary>
		/// Same flow as GetImageSource, but reads the stored thumbnail blob instead of the full
		/// image.
		/// </summary>
		public static ImageSource GetThumbnailSource(ImageInfo imageInfo)
		{
			try
			{
				if (imageInfo != null && imageInfo.ImageId != 0)
				{
					byte[] buffer = AppContext.DB.GetThumbnailBlob(imageInfo.ImageId);
					if (buffer == null)
						return null;
					return ImageSource.FromStream(() => new MemoryStream(buffer));
				}
			}
			catch (Exception e)
			{
				// error loading image
			}
			return null;
		}

		/// <summary>
		/// Image source that uses Xamarin.Forms.StreamImageSource to load 
		///   the image from the stream.
		/// </summary>
		public static StreamImageSource GetImageSourceFF(ImageInfo imageInfo)
		{
			try
			{
				if (imageInfo != null && imageInfo.ImageId != 0)
				{
					byte[] buffer = AppContext.DB.GetMediaBlob(imageInfo.ImageId);
					if (buffer == null)
						return null;
					// The async lambda has no await, so each request finishes at once with a new
					// stream over the already loaded buffer.
					StreamImageSource ss = new StreamImageSource()
					{
						Stream = async arg =>
						{
							return new MemoryStream(buffer);
						}
					};
					return ss;
				}
			}
			catch (Exception e)
			{
				// error loading image
			}
			return null;
		}

		/// <summary>
		/// Wraps an in-memory image in an Image view. If building it throws, the exception is
		/// traced and null is returned.
		/// </summary>
		public static Image GetImage(byte[] buffer)
		{
			Image image = null;

			try
			{
				image = new Image
				{
					Source = ImageSource.FromStream(() => new MemoryStream(buffer))
				};
			}
			catch (Exception exception)
			{
				TraceIt.WriteException(exception);
			}

			return image;
		}

		/// <summary>
		/// Scales by the smaller of the two ratios so the result fits inside both limits and keeps
		/// its aspect ratio. For 2000x1000 with limits 1024x1024 the scales are 0.512 and 1.024, so
		/// the result is 1024x512. Smaller images are enlarged in the same way. The result is
		/// re-encoded as JPEG at quality 100, and imageSize receives the scaled dimensions.
		/// </summary>
		public static byte[] ResizeImageToBuffer(byte[] buffer, double maximumHeight, double maximumWidth, out Size imageSize)
		{
			Bitmap sizedBitmap = BitmapFactory.DecodeByteArray(buffer, 0, buffer.Length);

			float imageScaleWidth = (float)maximumWidth / (float)sizedBitmap.Width;
			float imageScaleHeight = (float)maximumHeight / (float)sizedBitmap.Height;

			float imageScale = System.Math.Min(imageScaleWidth, imageScaleHeight);

			imageSize = new Size((double)((float)sizedBitmap.Width * imageScale), (double)((float)sizedBitmap.Height * imageScale));

			Matrix resizeMatrix = new Matrix();
			resizeMatrix.PostScale(imageScale, imageScale);
			Bitmap resultBitmap = Bitmap.CreateBitmap(sizedBitmap, 0, 0, sizedBitmap.Width, sizedBitmap.Height, resizeMatrix, true);

			using (MemoryStream stream = new MemoryStream())
			{
				resultBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
				buffer = stream.ToArray();
			}

			return buffer;
		}

		/// <summary>
		/// Divides physical pixels by AppContext.ScreenDensity, giving the width in
		/// density-independent units.
		/// </summary>
		public static int GetDisplayWidth(Page page)
		{
			return (int)(MainActivity.Instance.Resources.DisplayMetrics.WidthPixels / AppContext.ScreenDensity);
		}

		public static int GetDisplayHeight(Page page)
		{
			return (int)(MainActivity.Instance.Resources.DisplayMetrics.HeightPixels / AppContext.ScreenDensity);
		}

		/// <summary>
		/// The longer screen side, whatever the current orientation.
		/// </summary>
		public static int GetMaxSize(Page page)
		{
			return System.Math.Max(GetDisplayHeight(page), GetDisplayWidth(page));
		}

		/// <summary>
		/// Height (in dp) assigned for all bottom toolbars.
		/// </summary>
		public static int GetToolbarHeight(Page page)
		{
			return 44;
		}

		/// <summary>
		/// Only a phone in landscape gets the shorter 32 bar; portrait and non-phone devices get
		/// 44.
		/// </summary>
		public static int GetToolbarHeight(bool landscape)
		{
			if (!landscape || Device.Idiom != TargetIdiom.Phone)
				return 44;
			else
				return 32;
		}

		/// <summary>
		/// Builds an empty horizontal bar with 20 side padding and the toolbar color from settings.
		/// Callers add their own buttons to it.
		/// </summary>
		public static MR.Gestures.StackLayout BottomToolbar(Page page)
		{
			int bottom = 0;

			MR.Gestures.StackLayout layout = new MR.Gestures.StackLayout();

			layout.Padding = new Thickness(20, 2, 20, bottom);

			layout.HeightRequest = GetToolbarHeight(page);

			layout.BackgroundColor = Util.ColorFromInt(AppContext.AppSettings.ToolbarColor);
			layout.Orientation = StackOrientation.Horizontal;
			layout.HorizontalOptions = LayoutOptions.FillAndExpand;
			return layout;
		}

		/// <summary>
		/// A square page, or one not yet laid out (both sizes equal), counts as not landscape.
		/// </summary>
		public static bool IsLandscape(Page page)
		{
			return (page.Width > page.Height);
		}

		public static bool HasNotch()
		{
			return false;
		}

		/// <summary>
		/// This is for setting the layout position relative to the edges of the screen.
		/// On the iPhone X, it is used to adjust the layout area to avoid the notch.
		/// </summary>
		/// <returns></returns>
		public static Thickness GetOuterLayoutMargin()
		{
			return new Thickness(0, 0, 0, 0);
		}

		public static string GetHardwareVersion()
		{
			return Android.OS.Build.Model + " " + Android.OS.Build.VERSION.Release;
		}

		/// <summary>
		/// Deep copy made by binary serialization: every object in the graph must be serializable
		/// or Serialize throws. The stream is rewound so Deserialize reads from the start.
		/// </summary>
		public static object Clone(object o)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, o);
				stream.Position = 0;
				return formatter.Deserialize(stream);
			}
		}

		/// <summary>
		/// Returns true when the measured text plus 26 of vertical margin is taller than the cell's
		/// current height.
		/// </summary>
		public static bool CellHeightIncreased(Page page, LabelValueCell cell, string text)
		{
			// 2nd label on cell uses 14 font, 20dp side padding and accessory bar on right side
			Size textSize = MeasureTextSize(text, Util.GetDisplayWidth(page) - 38, 14);
			return (textSize.Height + 26 > cell.Height);
		}

		/// <summary>
		/// Measures with an off-screen TextView. AtMost caps the width so the text wraps, and
		/// Unspecified lets the height grow to fit every line. The font size is applied in pixels.
		/// </summary>
		public static Xamarin.Forms.Size MeasureTextSize(string text, double width, double fontSize, string fontName = null)
		{
			// use this compatible with older versions of Android
			Android.Widget.TextView textview = new Android.Widget.TextView(MainActivity.Instance);
			textview.Typeface = GetTypeface(fontName);
			textview.SetText(text, Android.Widget.TextView.BufferType.Normal);
			textview.SetTextSize(Android.Util.ComplexUnitType.Px, (float)(fontSize));
			var widthSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec((int)width, Android.Views.MeasureSpecMode.AtMost);
			var heightSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, Android.Views.MeasureSpecMode.Unspecified);
			textview.Measure(widthSpec, heightSpec);
			return new Size((double)textview.MeasuredWidth, (double)textview.MeasuredHeight);
		}

		private static Android.Graphics.Typeface textTypeface;
		/// <summary>
		/// Null gives the default typeface. The first non-null name creates a typeface that is
		/// cached in textTypeface, and later non-null calls return that cached one whatever name
		/// they pass.
		/// </summary>
		private static Android.Graphics.Typeface GetTypeface(string fontName)
		{
			if (fontName == null)
				return Android.Graphics.Typeface.Default;
			else if (textTypeface == null)
			{
				textTypeface = Android.Graphics.Typeface.Create(fontName, Android.Graphics.TypefaceStyle.Normal);
			}
			return textTypeface;
		}

		/// <summary>
		/// Walks up the parent chain to the nearest ContentPage. It returns null when none exists
		/// above the element.
		/// </summary>
		public static ContentPage GetContentPage(Element element)
		{
			while (element != null && !(element is ContentPage))
				element = element.Parent;
			return (ContentPage)element;
		}

		/// <summary>
		/// Packs a color into 0xRRGGBB and drops alpha: R=1, G=0.5, B=0 gives 255, 127 and 0, so
		/// 0xFF7F00. ColorFromInt reverses this.
		/// </summary>
		public static int ColorToHex(Xamarin.Forms.Color color)
		{
			var red = (int)(color.R * 255);
			var green = (int)(color.G * 255);
			var blue = (int)(color.B * 255);
			return (red << 16) + (green << 8) + blue;
		}

		/// <summary>
		/// Reads only the low 24 bits, so any alpha byte in the top of the int is ignored and the
		/// color is opaque.
		/// </summary>
		public static Xamarin.Forms.Color ColorFromInt(int color)
		{
			float red = (float)((color >> 16) & 0xFF) / 255.0f;
			float green = (float)((color >> 8) & 0xFF) / 255.0f;
			float blue = (float)((color >> 0) & 0xFF) / 255.0f;
			return Xamarin.Forms.Color.FromRgb(red, green, blue);
		}

		public static string FindExternalSdCard()
		{
			string[] paths = { @"/mnt/ext_SdCard","/mnt/ext_sdcard",
				"/mnt/extSdCard",
				"/mnt/sdcard/external_sd",
				"/storage/extSdCard",
				"/mnt/sdcard2",
				"/sdcard/external_sd",
				"/storage/sdcard1",
				"/Removable/SD/OMN",
				"/Removable/MicroSD",
				"/mnt/sdcard-ext",
				"/mnt/external1",
				"/mnt/ext_card",
				"/sdcard1",
				"/ext_card",
				"/mnt/ext_card",
				"/mnt/sdcard/external_sdcard",
				"/mnt/external_sd" };

			// Returns the first candidate that exists and can be listed. GetFiles throws when
			// access is denied, which skips that path. It returns null when no candidate
			// qualifies.
			foreach (string path in paths)
			{
				try
				{
					if (Directory.Exists(path))
					{
						string[] files = Directory.GetFiles(path);
						return path;
					}
				}
				catch (Exception)
				{
					// folder is not available, keep searching
				}
			}
			return null;
		}

		/// <summary>
		/// Reads the shared preferences into a new Settings object. If any step throws, for example
		/// int.Parse on a stored non-number, reading stops there. The object is still returned with
		/// the fields read so far and its own defaults for the rest.
		/// </summary>
		public static Settings ConvertPreferencesToSettings(Android.App.Activity activity)
		{
			Settings settings = new Settings();
#pragma warning disable CS0618 // Type or member is obsolete
			try
			{
				ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(activity);

				var keys = prefs.All.Keys.ToArray();

				string dateFormat = prefs.GetString("DateFormat", "dd MMM yyyy");
				// An unrecognized stored format string falls through to DDMMMYYYY, the same as the
				// default "dd MMM yyyy".
				if (dateFormat == "dd. MMM. yyyy")
					settings.DateFormat = Settings.DateFormatType.DDMMMYYYYDotted;
				else if (dateFormat == "MMM dd,yyyy")
					settings.DateFormat = Settings.DateFormatType.MMMDDYYYY;
				else if (dateFormat == "dd/MM/yyyy")
					settings.DateFormat = Settings.DateFormatType.DDMMYYYY;
				else if (dateFormat == "MM/dd/yyyy")
					settings.DateFormat = Settings.DateFormatType.MMDDYYYY;
				else if (dateFormat == "yyyy/MM/dd")
					settings.DateFormat = Settings.DateFormatType.YYYYMMDD;
				else
					settings.DateFormat = Settings.DateFormatType.DDMMMYYYY;

				settings.SurnameInUppercase = prefs.GetBoolean("SurnamesInUppercase", true);
				settings.SurnameInSlashes = prefs.GetBoolean("SurnamesWithinSlashes", false);
				settings.ShowIdAfterName = prefs.GetBoolean("IncludeIDWithName", true);
				settings.DisplayIdType = (Settings.IdType)prefs.GetInt("DisplayIdType", 0);
				settings.OrderEventsByDate = prefs.GetBoolean("OrderEventsByDate", true);
				settings.MaxCousinDistance = int.Parse(prefs.GetString("MaxCousinDistance", "99"));

				settings.MaxFontSize = int.Parse(prefs.GetString("MaxFontSize", "14"));
				settings.UseExternalStorage = prefs.GetBoolean("UseExternalStorage", false);
				settings.BaseFolder = prefs.GetString("BaseFolder", "");
				settings.MaxDescendantGenerations = int.Parse(prefs.GetString("MaxDescendantGenerations", "5"));
				settings.ShowHalfKids = prefs.GetBoolean("ShowHalfKids", false);
				settings.ShowShortLocations = prefs.GetBoolean("ShowShortLocations", false);
				settings.IncludeMarriedNames = prefs.GetBoolean("IncludeMarriedNames", false);
				settings.IncludeAlternateNames = prefs.GetBoolean("IncludeAlternateNames", false);
				settings.LocationSortOrder = prefs.GetString("LocationSortOrder", "");

				// Android stores colors as ARGB; masking with 0xffffff keeps the 0xRRGGBB part
				// that ColorFromInt expects.
				settings.MaleColor = prefs.GetInt("MaleColor", (int)Android.Graphics.Color.Blue) & 0xffffff;
				settings.FemaleColor = prefs.GetInt("FemaleColor", (int)Android.Graphics.Color.Red) & 0xffffff;
				settings.UnknownColor = prefs.GetInt("UnknownColor", (int)Android.Graphics.Color.Black) & 0xffffff;
				settings.ToolbarColor = prefs.GetInt("ToolbarColor", (int)Android.Graphics.Color.Aqua) & 0xffffff;

				string s = prefs.GetString("ToDoCategories", "");
				// Lists are stored as comma-joined strings. Splitting drops empty entries, so an
				// empty preference gives an empty list.
				settings.ToDoCategories = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				s = prefs.GetString("ToDoLocalities", "");
				settings.ToDoLocalities = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				s = prefs.GetString("ToDoStatus", "");
				settings.ToDoStatuses = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				s = prefs.GetString("ToDoTypes", "");
				settings.ToDoTypes = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				s = prefs.GetString("ToDoPriorities", "");
				settings.ToDoPriorities = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				s = prefs.GetString("ToDoTagged", "");
				settings.ToDoTagged = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				s = prefs.GetString("ToDoSortOrder", "");
				settings.ToDoSortOrder = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				// A sort order with fewer than three entries is replaced by the default three
				// keys.
				if (settings.ToDoSortOrder == null || settings.ToDoSortOrder.Count < 3)
				{
					settings.ToDoSortOrder = new List<string>();
					settings.ToDoSortOrder.Add("TaskName");
					settings.ToDoSortOrder.Add("OpenDate");
					settings.ToDoSortOrder.Add("TaskType");
				}
				s = prefs.GetString("ReadOnlyFiles", "");
				settings.ReadOnlyFiles = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			}
			catch (Exception)
			{
			}
			return settings;
#pragma warning restore CS0618 // Type or member is obsolete
		}

		/// <summary>
		/// Writes AppContext.AppSettings back under the same keys and formats that
		/// ConvertPreferencesToSettings reads. Numbers are stored as strings and lists as
		/// comma-joined text. Nothing is saved until Commit at the end.
		/// </summary>
		public static void ConvertSettingsToPreferences(Android.App.Activity activity)
		{
			ISharedPreferencesEditor prefs = PreferenceManager.GetDefaultSharedPreferences(activity).Edit();
			Settings settings = AppContext.AppSettings;

			if (settings.DateFormat == Settings.DateFormatType.DDMMMYYYYDotted)
				prefs.PutString("DateFormat", "dd. MMM. yyyy");
			else if (settings.DateFormat == Settings.DateFormatType.MMMDDYYYY)
				prefs.PutString("DateFormat", "MMM dd,yyyy");
			else if (settings.DateFormat == Settings.DateFormatType.DDMMYYYY)
				prefs.PutString("DateFormat", "dd/MM/yyyy");
			else if (settings.DateFormat == Settings.DateFormatType.MMDDYYYY)
				prefs.PutString("DateFormat", "MM/dd/yyyy");
			else if (settings.DateFormat == Settings.DateFormatType.YYYYMMDD)
				prefs.PutString("DateFormat", "yyyy/MM/dd");
			else
				prefs.PutString("DateFormat", "dd MMM yyyy");

			prefs.PutBoolean("SurnamesInUppercase", settings.SurnameInUppercase);
			prefs.PutBoolean("SurnamesWithinSlashes", settings.SurnameInSlashes);
			prefs.PutBoolean("IncludeIDWithName", settings.ShowIdAfterName);
			prefs.PutInt("DisplayIdType", settings.IdTypeInt);
			prefs.PutBoolean("OrderEventsByDate", settings.OrderEventsByDate);
			prefs.PutString("MaxCousinDistance", settings.MaxCousinDistance.ToString());

			prefs.PutString("MaxFontSize", settings.MaxFontSize.ToString());
			prefs.PutBoolean("UseExternalStorage", settings.UseExternalStorage);
			prefs.PutString("BaseFolder", settings.BaseFolder);
			prefs.PutString("MaxDescendantGenerations", settings.MaxDescendantGenerations.ToString());
			prefs.PutBoolean("ShowHalfKids", settings.ShowHalfKids);
			prefs.PutBoolean("ShowShortLocations", settings.ShowShortLocations);
			prefs.PutBoolean("IncludeMarriedNames", settings.IncludeMarriedNames);
			prefs.PutBoolean("IncludeAlternateNames", settings.IncludeAlternateNames);
			prefs.PutString("LocationSortOrder", settings.LocationSortOrder);

			prefs.PutInt("MaleColor", (int)Android.Graphics.Color.Rgb(settings.MaleColor >> 16, settings.MaleColor >> 8, settings.MaleColor));
			prefs.PutInt("FemaleColor", (int)Android.Graphics.Color.Rgb(settings.FemaleColor >> 16, settings.FemaleColor >> 8, settings.FemaleColor));
			prefs.PutInt("UnknownColor", (int)Android.Graphics.Color.Rgb(settings.UnknownColor >> 16, settings.UnknownColor >> 8, settings.UnknownColor));
			prefs.PutInt("ToolbarColor", (int)Android.Graphics.Color.Rgb(settings.ToolbarColor >> 16, settings.ToolbarColor >> 8, settings.ToolbarColor));

			prefs.PutString("ToDoCategories", string.Join(",", settings.ToDoCategories));
			prefs.PutString("ToDoLocalities", string.Join(",", settings.ToDoLocalities));
			prefs.PutString("ToDoStatus", string.Join(",", settings.ToDoStatuses));
			prefs.PutString("ToDoTypes", string.Join(",", settings.ToDoTypes));
			prefs.PutString("ToDoPriorities", string.Join(",", settings.ToDoPriorities));
			prefs.PutString("ToDoTagged", string.Join(",", settings.ToDoTagged));
			prefs.PutString("ToDoSortOrder", string.Join(",", settings.ToDoSortOrder));
			prefs.PutString("ReadOnlyFiles", string.Join(",", settings.ReadOnlyFiles));
			prefs.Commit();
		}

		/// <summary>
		/// Detects the device from build properties using case-insensitive checks on brand,
		/// product, manufacturer and model.
		/// </summary>
		public static bool IsNook()
		{
			return Android.OS.Build.Brand.ToLower().Contains("nook") ||
					Android.OS.Build.Product.ToLower().Contains("nook") ||
					Android.OS.Build.Manufacturer.ToLower() == "barnesandnoble" ||
					Android.OS.Build.Model.ToLower().Contains("nook") ||
					Android.OS.Build.Model.ToLower().StartsWith("bn");
		}
	}

	/// <summary>
	/// A section and row pair locating an item in a sectioned list.
	/// </summary>
	public class IndexPath
	{
		public int Section { get; set; }
		public int Row { get; set; }
		public IndexPath(int section, int row)
		{
			Section = section;
			Row = row;
		}
	}
	/// <summary>
	/// Event data carrying the IndexPath of the selected item.
	/// </summary>
	public class ItemSelectionEventArgs : System.EventArgs
	{
		public IndexPath Path { get; set; }
		public ItemSelectionEventArgs(IndexPath path)
		{
			Path = path;
		}
	}

	/// <summary>
	/// A single shared instance, created by the static constructor, stores the last size passed to
	/// SetSize. Until SetSize runs both values are zero, so IsOrientationPortrait returns false; a
	/// square size also returns false.
	/// </summary>
	public class DeviceInfo
	{
		protected static DeviceInfo _instance;
		private double width, height;

		protected DeviceInfo() { }

		static DeviceInfo()
		{
			_instance = new DeviceInfo();
		}

		public static bool IsOrientationPortrait()
		{
			return _instance.height > _instance.width;
		}

		public static void SetSize(double width, double height)
		{
			_instance.width = width;
			_instance.height = height;
		}
	}

	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", 
		Justification = "The original design relies on additional inheritance."), 
	Serializable, XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue>
		: Dictionary<TKey, TValue>, IXmlSerializable
	{
		public SerializableDictionary() { }
		/// <summary>
		/// Constructor needed so the dictionary can be rebuilt by binary serialization; it passes
		/// the data to the base Dictionary.
		/// </summary>
		protected SerializableDictionary(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{ }

		#region IXmlSerializable Members
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Expects the reader on the wrapper element and reads items shaped as
		/// &lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt; until the
		/// closing tag. An empty wrapper is consumed and returns at once. MoveToContent skips
		/// whitespace between items. A repeated key makes Add throw.
		/// </summary>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.ReadStartElement("item");

				reader.ReadStartElement("key");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("value");
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();

				this.Add(key, value);

				reader.ReadEndElement();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes only the item elements; the surrounding element is written by the caller,
		/// matching what ReadXml consumes.
		/// </summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			foreach (TKey key in this.Keys) {
				writer.WriteStartElement("item");

				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();

				writer.WriteStartElement("value");
				TValue value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}
		#endregion
	}

	/// <summary>
	/// Gives the image cache a key taken from the picture's Info.IDBR, whatever the image source,
	/// so every image for one picture shares a single cache entry.
	/// </summary>
	class CacheKeyFactory : FFImageLoading.Forms.ICacheKeyFactory
	{
		private Picture picture;

		public CacheKeyFactory(Picture picture)
		{
			this.picture = picture;
		}
		public string GetKey(ImageSource imageSource, object bindingContext)
		{
			return picture.Info.IDBR.ToString();
		}
	}

}
