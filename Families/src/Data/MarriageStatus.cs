/*
 * Row for table tblMS pairing an autoincrement IDMS key with a marriage status text.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
	[Table("tblMS")]
	public class MarriageStatus
	{
		[PrimaryKey, AutoIncrement]
		public int IDMS { get; set; }

		public string MarStatus { get;  set;}

		public MarriageStatus()
		{
		}
	}
}
