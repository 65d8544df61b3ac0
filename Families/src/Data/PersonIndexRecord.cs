/*
 * Row shape for the SearchList table, holding the name parts, gender and birth and death dates
 * keyed by IDIR and ordered by OrderX. It declares no primary key. PersonId and MarriageId are
 * one-column shapes for results that carry only an IDIR or IDMR.
 */
using SQLite;
using System;
using System.Text;

namespace Families.Data
{
	[Serializable]
	[Table("SearchList")]
	public class PersonIndexRecord
	{
		public int IDIR { get; set; }
		public string Surname { get; set; }
		public string GivenName { get; set; }
		public string Prefix { get; set; }
		public string Title { get; set; }
		public byte Gender { get; set; }
		public string BirthD { get; set; }
		public string DeathD { get; set; }
        public int OrderX { get; set; }

		/// <summary>
		/// Joins the non-empty Prefix, GivenName, Surname and Title with single spaces. Unlike
		/// NameRecord it has no zero-id guard, and every part must be non-null because its Length
		/// is read.
		/// </summary>
		public override string ToString()
		{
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
	}

	public class PersonId
	{
		public int IDIR { get; set; }
	}

	public class MarriageId
	{
		public int IDMR { get; set; }
	}
}
