/*
 * Holds alternate name rows for table tblNX, linked to a person by IDIR and ordered by OrderX.
 * Name is a plain holder for the four name parts with no table mapping.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SQLite;

namespace Families.Data
{
	[Serializable]
	public class Name
	{
		public string Surname { get; set; }
		public string GivenName { get; set; }
		public string Prefix { get; set; }
		public string Title { get; set; }
	}

	[Serializable]
	[Table("tblNX")]
	public class NameRecord
	{
		[PrimaryKey]
		[AutoIncrement]
		public int IDNX { get; set; }
		public int IDNR { get; set; }
		public int IDIR { get; set; }
		public string Surname { get; set; }
		public string SoundsLike { get; set; }
		public string GivenName { get; set; }
		public string Prefix { get; set; }
		public string Title { get; set; }
		public int OrderX { get; set; }

		/// <summary>
		/// Returns empty for an unsaved row with IDNX 0. Otherwise it joins the non-empty Prefix,
		/// GivenName, Surname and Title with single spaces, and each part must be non-null because
		/// its Length is read.
		/// </summary>
		public override string ToString()
		{
			if (IDNX == 0)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			if (Prefix.Length > 0)
			{
				sb.Append(Prefix);
			}
			if (GivenName.Length > 0)
			{
				if (sb.Length > 0)
				{
					sb.Append(" ");
				}
				sb.Append(GivenName);
			}
			if (Surname.Length > 0)
			{
				if (sb.Length > 0)
				{
					sb.Append(" ");
				}
                sb.Append(Surname);
			}
			if (Title.Length > 0)
			{
				if (sb.Length > 0)
				{
					sb.Append(" ");
				}
				sb.Append(Title);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Skips the entry at index 0 and comma-joins the rest. For [A, B, C] the result is "B, C";
		/// a list with fewer than two entries gives an empty string.
		/// </summary>
		public static string GetNames(List<NameRecord> names)
		{
			StringBuilder sb = new StringBuilder();
			if (names.Count > 1)
			{
				for (int i = 1; i < names.Count; i++)
				{
					if (sb.Length > 0)
					{
						sb.Append(", ");
					}
					sb.Append(names[i].ToString());
				}
			}
			return sb.ToString();
		}
	}
}
