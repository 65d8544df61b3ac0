/*
 * Holds an address with coordinates and formats them as text such as "040.700N / 074.000W". Each
 * value is printed unsigned to three decimals, and a hemisphere letter is chosen from its sign.
 */
using System;
using System.Globalization;

namespace Families.Data
{
	[Serializable]
    public class GeoData
	{
		public string Address { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		public GeoData()
		{
			Address = "";
		}

		public override string ToString()
		{
			string lat = ZeroFill(string.Format("{0:F3}", Math.Abs(Latitude)), 6);
			string lon = ZeroFill(string.Format("{0:F3}", Math.Abs(Longitude)), 7);
			return string.Format("{0}{1} / {2}{3}", lat, Latitude >= 0? "N" : "S", lon, Longitude >= 0? "E" : "W");
		}

		/// <summary>
		/// Pads the integer part with leading zeros until the decimal separator sits at index
		/// count. For example, latitude 5.5 becomes "5.500" with the separator at 1, so count 6
		/// inserts five zeros to give "000005.500".
		/// </summary>
		private string ZeroFill(string text, int count)
		{
			// Reads the same current-culture separator that string.Format used, so a comma decimal
			// is still found.
			string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			int i = text.IndexOf(sep, StringComparison.CurrentCulture);
			if (i < count)
			{
				text = text.Insert(0, new string('0', count - i));
			}
			return text;
		}
	}
}
