/*
 * Converts genealogy dates between typed text, a stored code and localized display text. Validate
 * splits typed text into an optional qualifier prefix and one or two dates, and parses each
 * through ParseDate into ddmmyyyy form, with zeros for unknown parts. The results are kept in
 * static fields, which GetDate then encodes as a type character, a flag character and two
 * eight-digit dates, plus an integer sort key. FormatDate reverses that code for display, using
 * the date format from the app settings and localized words from SR.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Families
{
	public static class Date
	{
		/// <summary>
		/// Maps a lower-cased first word to its canonical display prefix, so "abt", "about" and "a"
		/// all become "Abt". The keys are lower case because Validate lowers the word before
		/// looking it up. Every value except "B.C." is also a key of datePrefixCodes.
		/// </summary>
		private static Dictionary<string, string> datePrefixes = new Dictionary<string, string>
		{
			{ "about", "Abt" },
			{ "abt", "Abt" },
			{ "a", "Abt" },
			{ "after", "After" },
			{ "aft", "After" },
			{ "before", "Bef" },
			{ "bef", "Bef" },
			{ "b", "Bef" },
			{ "between", "Between" },
			{ "bet", "Between" },
			{ "calculated", "Cal" },
			{ "cal", "Cal" },
			{ "circa", "Cir" },
			{ "cir", "Cir" },
			{ "c", "Cir" },
			{ "bc", "B.C." },
			{ "estimated", "Est" },
			{ "est", "Est" },
			{ "from", "From" },
			{ "to", "To" },
		};

		/// <summary>
		/// Maps a display prefix to the one-character type code that GetDate writes first in the
		/// stored text. FormatDate's first switch turns each code back into a localized word, so a
		/// new prefix needs an entry in both places.
		/// </summary>
		private static Dictionary<string, string> datePrefixCodes = new Dictionary<string, string>
		{
			{ "Abt", "1" },
			{ "Cir", "2" },
			{ "Bef", "3" },
			{ "After", "4" },
			{ "Between", "5" },
			{ "Est", "g" },
			{ "Cal", "h" },
			{ "From", "F" },
			{ "To", "T" },
			{ "<", "<" },
		};

		/// <summary>
		/// Canonical prefix found by the last Validate, or empty; GetDate reads it to choose the
		/// type code.
		/// </summary>
		private static string displayPrefix;
		/// <summary>
		/// ddmmyyyy form of the first date from the last Validate; null after a keyword or when the
		/// date did not parse.
		/// </summary>
		private static string date1Parsed;
		/// <summary>
		/// ddmmyyyy form of the second date of a range, or null when there is none.
		/// </summary>
		private static string date2Parsed;

		/// <summary>
		/// Returns the entered text with a recognized first word replaced by its canonical prefix,
		/// or null when a date in it cannot be parsed. For example, "abt 1900" gives "Abt 1900",
		/// with date1Parsed "00001900" and date2Parsed null.
		/// </summary>
		public static string Validate(string date)
		{
			// Validate and GetDate share the static fields displayPrefix, date1Parsed and
			// date2Parsed, so GetDate must follow a successful Validate of the same text. These
			// three keywords return early after clearing date1Parsed; the other fields stay as an
			// earlier call set them.
			date1Parsed = null;
			if (date.ToLower().Equals("unknown")) { return "Unknown"; }
         if (date.ToLower().Equals("see notes")) { return "See Notes"; }
         if (date.ToLower().Equals("pre-1970")) { return "Pre-1970"; }

         // Empty text is accepted as is, and displayPrefix keeps whatever an earlier call left in
         // it.
         if (date.Length == 0) 
			{
				return date;
			}

			// Splits at the first space only, so just the first word is tried as a prefix and
			// everything after it stays together.
			string[] split = date.Split(new char[] { ' ' }, 2);
			string prefix = "";
			displayPrefix = "";
			// rest is the text after a recognized prefix, kept as typed; it is what gets returned,
			// while date1 and date2 are only parsed.
			string rest = date;
			string date1 = date;

			string date2 = "";
			if (split.Length > 1)
			{
				prefix = split[0].ToLower();
				if (datePrefixes.ContainsKey(prefix) == true)
				{
					displayPrefix = datePrefixes[prefix];
					rest = split[1];
					date1 = split[1];
				}
			}

         bool qDate = false;
         // "and" splits a range only after a Between prefix, " to " splits with or without a
         // prefix (as in "From 1900 to 1910"), and " or " splits only when there is no prefix. For
         // example, "Bet 1900 and 1910" gives date1 "1900" and date2 "1910"; the +5 skips the five
         // characters of " and ".
         if  (displayPrefix.Equals(datePrefixes["between"]) && date1.ToLower().Contains(" and "))
         {
            int p = date1.ToLower().IndexOf(" and "); 
            date2 = date1.Substring(p + 5);
            date1 = date1.Substring(0, p);
         }

         else if (date1.ToLower().Contains(" to "))
			{
				int p =date1.ToLower().IndexOf(" to ");
				date2 = date1.Substring(p+4);
				date1 = date1.Substring(0,p);
			}

			else if (displayPrefix.Length == 0 && date1.ToLower().Contains(" or "))
			{
				int p = date1.ToLower().IndexOf(" or ");
				date2 = date1.Substring(p+4);
				date1 = date1.Substring(0,p);
			}

			// Each marker is removed only when it wraps date1 exactly. "<1900>" is stripped, but
			// "<1900 to 1910>" leaves date1 as "<1900", which then fails to parse.
			if (date1.EndsWith(" ?")) {
				date1 = date1.Substring(0, date1.Length - 2);
			}

			if (date1.StartsWith("<") && date1.EndsWith(">")) {
               date1 = date1.Substring(1, date1.Length - 2);
			}

			if (date1.StartsWith("[[") && date1.EndsWith("]]")) {
               date1 = date1.Substring(2, date1.Length - 4);
			}

			// Removes " q" but keeps the space after it, so "Mar q 1900" becomes "Mar 1900", and
			// qDate marks the date for the month check below.
			if (date1.ToLower().Contains(" q ")) {
				qDate = true;
				int p = date1.ToLower().IndexOf(" q ");
				date1 = date1.Substring(0, p) + date1.Substring(p + 2);
			}

			date1Parsed = ParseDate(date1);
			if (date1Parsed == null)
			{
				// When the text does not parse as one date, the first hyphen is tried as a range
				// separator: "1900-1910" gives date1 "1900" and date2 "1910".
				if (date1.Contains("-")) {
					int k = date1.IndexOf("-");
					date2 = date1.Substring(k + 1);
					date1 = date1.Substring(0, k);
					date1Parsed = ParseDate(date1);
				}
				if (date1Parsed == null) {
					return null;
				}
			}

			if (qDate)
			{
				// Characters 2-3 of ddmmyyyy hold the month, and a quarter date must name month 3,
				// 6, 9 or 12, so "Apr q 1900" returns null.
				switch (int.Parse(date1Parsed.Substring(2, 2)))
				{
					case 3:
					case 6:
					case 9:
					case 12:
                  break;
					default:
						return null;
				}
			}

         // Reset only after date1 has parsed, so each accepted text sets date2Parsed afresh.
         date2Parsed = null;
			if (date2.Length > 0)
			{
				date2Parsed = ParseDate(date2);
				if (date2Parsed == null)
				{
					return null;
				}

            // A first date with missing parts borrows them from the second. With the format "dd
            // MMM yyyy", "3-10 Mar 1900" gives date1 "03000000" and date2 "10031900". date1 then
            // becomes "03001900" once it takes the year, and "03031900" once it takes the month.
            if (date1Parsed.Substring(4, 4).Equals("0000"))
				{
					date1Parsed = date1Parsed.Substring(0, 4) + date2Parsed.Substring(4, 4);
				}
				if (date1Parsed.Substring(2, 2).Equals("00"))
				{
					date1Parsed = date1Parsed.Substring(0, 2) + date2Parsed.Substring(2, 2) + date1Parsed.Substring(4, 4);
				}
			}

         // The prefix comes out in canonical form, but the dates keep the spelling they were typed
         // in.
         StringBuilder sb = new StringBuilder();
			if (displayPrefix.Length > 0)
			{
				sb.Append(displayPrefix + " ");
			}
			sb.Append(rest);
			return sb.ToString();
		}


		// returns ddmmyyyy
		public static string ParseDate(string date)
		{
			// Unknown parts stay 0, and year starts at -1 to mean "not parsed yet". A bare
			// four-digit year from 0 to 2100 gives "00001900" for "1900". A bare number from 1 to
			// 31 is a day with no month or year, so "7" gives "07000000". Anything else, "3000"
			// included, goes on to the format attempts, and null is returned if none of them
			// match.
			int day = 0, month = 0, year = -1;

			if (date.Length == 4)
			{
				int y;
				if (int.TryParse(date, out y) && y >= 0 && y <= 2100)
					year = y;
			}
			else if (date.Length <= 2)
			{
				day = 0;
				int.TryParse(date, out day);
				if (day > 0 && day <= 31)
					year = 0;

			}
			if (year < 0)
			{
				DateTime d;
				// Every attempt uses the app's date format with a null provider, so month names
				// are read in the current culture.
				string dateFormat = AppContext.AppSettings.DateFormatString;
				// take away optional first d and dd's, if present:
				if (dateFormat.StartsWith("dd") == true)
				{
					// Dropping one d from a leading "dd" lets a one-digit day match: "d MMM yyyy"
					// accepts both "5 Mar 1900" and "05 Mar 1900".
					dateFormat = dateFormat.Substring(1);
				}
				if (DateTime.TryParseExact(date, dateFormat, null, DateTimeStyles.AdjustToUniversal
					| DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault,
					out d))
				{
					day = d.Day;
					month = d.Month;
					year = d.Year;
				}
				if ((year < 0) && dateFormat.Contains("MMM"))
				{
					// try again in case user has typed in a full month rather than an abbreviation:
					string newDateFormat = dateFormat.Replace("MMM", "MMMM");
					if (DateTime.TryParseExact(date, newDateFormat, null, DateTimeStyles.AdjustToUniversal
						| DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault,
						out d))
					{
						day = d.Day;
						month = d.Month;
						year = d.Year;
					}
				}

				string dateFormatWithoutDay = "";
				if ((year < 0))
				{
					//try adding dummy day:
					dateFormatWithoutDay = dateFormat.Replace("dd ", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("d ", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd, ", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd/", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("/dd", "");

					// Each later attempt runs only while year is still -1, and the attempt that
					// succeeds decides which parts stay 0. Here the day is left out, so "Mar 1900"
					// gives "00031900".
					if (DateTime.TryParseExact(date, dateFormatWithoutDay, null, DateTimeStyles.AdjustToUniversal
						| DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault,
						out d))
					{
						day = 0;
						month = d.Month;
						year = d.Year;
					}
				}
				if ((year < 0))
				{
					//try adding dummy year:
					dateFormatWithoutDay = dateFormat.Replace(", yyyy", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace(" yyyy", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("/yyyy", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("yyyy/", "");
					// Here the year is left out but the day kept, so "5 Mar" gives "05030000".
					if (DateTime.TryParseExact(date, dateFormatWithoutDay, null, DateTimeStyles.AdjustToUniversal
						| DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault,
						out d))
					{
						day = d.Day;
						month = d.Month;
						year = 0;
					}
				}
				if (year < 0)
				{
					// try  to get month/year
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd ", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd, ", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd/", "");
					dateFormatWithoutDay = dateFormatWithoutDay.Replace("/dd", "");
					// This starts from the year-less format of the step before and also removes
					// the day, so a match keeps only the month.
					if (DateTime.TryParseExact(date, dateFormatWithoutDay, null, DateTimeStyles.AdjustToUniversal
						| DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault,
						out d))
					{
						day = 0;
						month = d.Month;
						year = 0;
					}
				}
				if (year < 0)
				{
					return null;
				}
			}
			// Zero-padded to eight digits, so an unknown year prints as "0000"; the callers slice
			// the result at offsets 0, 2 and 4.
			return String.Format("{0:d2}{1:d2}{2:d4}", day, month, year);
		}

		/// <summary>
		/// Encodes the text last passed to Validate as a type character, a flag character, date1
		/// and date2, 18 characters in all. dateSD receives a yyyymmdd sort key, where -99999999
		/// means no sortable date. For example, "Abt 1900" gives "10" + "00001900" + "00000000" and
		/// dateSD 19000000.
		/// </summary>
		public static void GetDate(string newValue, bool freeFormat, out string dateText, out int dateSD)
		{
			if (newValue != null && newValue.Length == 0)
			{
				dateText = "";
				dateSD = -99999999;
				return;
			}

			if (freeFormat == true)
			{
				// store the "as entered" value in the free format database
				if (date1Parsed == null)
				{
					// Free text that did not parse is stored after a ':' marker and gets the
					// no-date key.
					dateText = ":" + newValue;
					dateSD = -99999999;
				}
				else
				{
               // Parsed free text keeps the parsed date ahead of a backslash, so it still sorts.
               // FormatDate shows only what follows the backslash.
               dateText = String.Format(":00{0}00000000\\{1}", date1Parsed, newValue);
					dateSD = GetDateSD(date1Parsed);
				}
				return;
			}

			// Keywords become one-character codes, which FormatDate tells apart from full codes by
			// their length.
			if (newValue.ToLower().Equals("unknown"))
			{
				dateText = "?";
				dateSD = -99999999;
				return;
			}
         if (newValue.ToLower().Equals("see notes"))
         {
            dateText = "o";
            dateSD = -99999999;
            return;
         }
         if (newValue.ToLower().Equals("pre-1970"))
         {
            dateText = "p";
            dateSD = -99999999;
            return;
         }

         StringBuilder sb = new StringBuilder();
			// A prefix code is chosen first; after that, the markers Validate stripped or split on
			// are checked in this order. "0" covers a plain date or a hyphen range. "B.C." has no
			// code and so falls through to these checks.
			if (datePrefixCodes.ContainsKey(displayPrefix))
			{
				sb.Append(datePrefixCodes[displayPrefix]);
			}
         else if (newValue.StartsWith("<"))
         {
            sb.Append("<");
         }
         else if (newValue.EndsWith(" ?"))
			{
				sb.Append("?");
			}
         else if (newValue.ToLower().Contains(" or "))
         {
            sb.Append("|");
         }
         else if (newValue.ToLower().Contains(" to "))
         {
            sb.Append("M");
         }
         else if (newValue.ToLower().Contains(" q "))
			{
				sb.Append("b");
			}
			else
			{
				sb.Append("0");
			}
         // Flag "3" marks a date written inside [[ ]], and FormatDate puts the brackets back.
         if (newValue.StartsWith("[[") == true)
         {
            sb.Append("3"); // archived
         }
         else
         {
            sb.Append("0");
         }
         // A missing second date is padded with eight zeros, keeping the code at 18 characters.
         sb.Append(date1Parsed);
			if (date2Parsed == null)
			{
				sb.Append("00000000");
			}
			else
			{
				sb.Append(date2Parsed);
			}

			dateText = sb.ToString();
         dateSD = GetDateSD(date1Parsed);
      }

		/// <summary>
		/// Rearranges ddmmyyyy as yyyymmdd so dates sort as numbers: "15031900" gives 19000315.
		/// Unknown parts count as 0, so "00001900" (19000000) sorts before any known day in 1900.
		/// </summary>
		private static int GetDateSD(string ddmmyyyy)
		{ 
			int day = int.Parse(ddmmyyyy.Substring(0, 2));
			int month = int.Parse(ddmmyyyy.Substring(2, 2));
			int year = int.Parse(ddmmyyyy.Substring(4, 4));
			return year * 10000 + month * 100 + day;
		}

		/// <summary>
		/// Reads the stored code at fixed offsets: type at 0, flag at 1, date1 at 2-9 and date2 at
		/// 10-17. Any exception from a short or malformed code is caught, and an empty string is
		/// returned.
		/// </summary>
		public static string FormatDate(string date, bool yearOnly)
		{
			if (String.IsNullOrEmpty(date) == true)
				return String.Empty;

			try
			{
				char dateType = date[0];
				char priv = date.Length > 1 ? date[1] : ' ';
				// A one-character code is a keyword from GetDate; any other single character shows
				// as a space.
				if (date.Length == 1)
				{
					switch (dateType)
					{
						case '?':
							return SR.Get("Unknown");
						case 'o':
                     return SR.Get("SeeNotes");
                  case 'p':
                     return SR.Get("Pre1970");
               }
					return " ";
				}
				StringBuilder sb = new StringBuilder();
				switch (dateType)
				{
					// Free-format entries show only the text after the backslash, or everything
					// after ':' when there is no backslash.
					case ':':
						int k = date.IndexOf("\\");
						if (k >= 0)
						{
							return date.Substring(k + 1);
						}
						return date.Substring(1);
					case '1':
						sb.Append(SR.Get("Abt") + " ");
						break;
					case '2':
						sb.Append(SR.Get("Cir") + " ");
						break;
					case '3':
						sb.Append(SR.Get("Bef") + " ");
						break;
					case '4':
						sb.Append(SR.Get("After") + " ");
						break;
					case '5':
						sb.Append(SR.Get("Between") + " ");
						break;
					case 'g':
						sb.Append(SR.Get("Est") + " ");
						break;
					case 'h':
						sb.Append(SR.Get("Cal") + " ");
						break;
					case 'F':
						sb.Append(SR.Get("From") + " ");
						break;
					case 'T':
						sb.Append(SR.Get("To") + " ");
						break;
               case '<':
						sb.Append("<");
						break;
               default:
						break;
				}

				// yearOnly shows just date1's year, characters 6-9, and shows nothing when that
				// year is unknown.
				if (yearOnly == true)
				{
					if (date.Substring(6, 4) != "0000")
					{
						sb.Append(date.Substring(6, 4));
					}
				}
				else if (dateType == 'b')
				{
					// Q dates
					sb.Append(FormatDateQ(date.Substring(2, 8)));
				}
				else
				{
					sb.Append(FormatDate(date.Substring(2, 8)));
				}


				// These closing parts are added whatever yearOnly is, so a range's second date is
				// written in full. For a "0" code, a non-zero date2 means a hyphen range from
				// Validate.
				switch (dateType)
				{
               case '<':
						sb.Append(">");
						break;
               case '?':
						sb.Append(" ?");
						break;
					case '5':
						sb.Append(" " + SR.Get("And").ToLower() + " ");
						sb.Append(FormatDate(date.Substring(10, 8)));
						break;
					case '|':
						sb.Append(" or ");
						sb.Append(FormatDate(date.Substring(10, 8)));
						break;
					case 'F':
					case 'M':
						if (!date.Substring(10, 8).Equals("00000000"))
						{
							sb.Append(" to ");
							sb.Append(FormatDate(date.Substring(10, 8)));
						}
						break;
					case '0':
						if (!date.Substring(10, 8).Equals("00000000"))
						{
							sb.Append("-");
							sb.Append(FormatDate(date.Substring(10, 8)));
						}
						break;
				}
				// Flag '3' wraps the whole result, prefix included, back in [[ ]].
				if (priv == '3')
				{
					sb.Insert(0, "[[");
					sb.Append("]]");
				}
				return sb.ToString();
			}
			catch (Exception)
			{
				return "";
			}
		}

		// The dates are stored in the DB in dd mm yyyy format
		private static string FormatDate(string ddmmyyyy)
		{
			// Each unknown part is removed from the configured format and filled with a
			// placeholder, 1 or 1970, that the trimmed format never prints, so a DateTime can
			// still be built. With "dd MMM yyyy", "00031900" prints like "Mar 1900". A day that
			// does not exist in that month and year, such as 29 February of 1970, throws.
			int day = int.Parse(ddmmyyyy.Substring(0, 2));
			int month = int.Parse(ddmmyyyy.Substring(2, 2));
			int year = int.Parse(ddmmyyyy.Substring(4, 4));
			if (day != 0 && month == 0 && year == 0)
			{
				// just write day number
				return day.ToString();
			}

         string dateFormatWithoutDay = AppContext.AppSettings.DateFormatString;
			if (day == 0)
			{
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd ", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd, ", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("dd/", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("/dd", "");
				day = 1;
			}

			if (month == 0)
			{
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("MMM ", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("MM/", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("/MM", "");
				month = 1;
			}

			if (year == 0)
			{
				dateFormatWithoutDay = dateFormatWithoutDay.Replace(", yyyy", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace(" yyyy", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("/yyyy", "");
				dateFormatWithoutDay = dateFormatWithoutDay.Replace("yyyy/", "");
				year = 1970;
			}

			DateTime d = new DateTime(year, month, day);
			return RemoveDots(d.ToString(dateFormatWithoutDay));
		}


		public static string FormatDate(int yyyymmdd)
		{
			// Splits a key from GetDateSD, so 19000315 becomes 1900, 3 and 15. A key with a zero
			// month or day, or the -99999999 no-date key, makes the DateTime constructor throw,
			// and nothing here catches it.
			int year = yyyymmdd / 10000;
			int month = (yyyymmdd % 10000) / 100;
			int day = yyyymmdd % 100;
			DateTime d = new DateTime(year, month, day);

			return RemoveDots(d.ToString(AppContext.AppSettings.DateFormatString));
		}


		private static string FormatDateQ(string ddmmyyyy)
		{
			// Only the month and year are used, and the quoted ' Q ' is literal text. Month 3 of
			// 1900 prints as "Mar Q 1900" in an English culture, which Validate reads back as a
			// quarter date.
			int month = int.Parse(ddmmyyyy.Substring(2, 2));
			int year = int.Parse(ddmmyyyy.Substring(4, 4));

			string dateFormatWithoutDay = "MMM' Q 'yyyy";
			DateTime d = new DateTime(year, month, 1);

			return d.ToString(dateFormatWithoutDay);
		}


		private static string RemoveDots(string date)
		{
			// When the configured format has no dot, any dot in the output comes from the
			// culture's month name and is removed. A doubled dot, such as a format dot after a
			// name that already ends in one, is collapsed to one.
			if (AppContext.AppSettings.DateFormatString.Contains(".") == false && date.Contains("."))
			{
				date = date.Replace(".", "");
			}
			date = date.Replace("..", ".");

			return date;
		}
	}
}
