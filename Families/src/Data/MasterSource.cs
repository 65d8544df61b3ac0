/*
 * Row for table tblSR describing a source with its title, author, publication and filing details.
 * IDST refers to a source type, and IDAR is an integer reference column. Verified and Published
 * are stored as bytes.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
	[Table("tblSR")]
	public class MasterSource
	{
		[PrimaryKey]
		[AutoIncrement]
		public int IDSR { get; set; }
		public int IDST { get; set; }
		/// <summary>
		/// Not stored; the type name is looked up through AppContext.DB from IDST on each read.
		/// </summary>
		[Ignore]
		public string Type { get { return AppContext.DB.GetSourceType(IDST); } }
		public string SrcName { get; set; }
		public string SrcTitle { get; set; }
		public string SrcAuthor { get; set; }
		public string SrcPubl { get; set; }
		public string SrcText { get; set; }
		public string SrcNote { get; set; }
		public string SrcCallNum { get; set; }
		public int IDAR { get; set; }
		public int EnteredSD { get; set; }
		public string EnteredD { get; set; }
		public string FilingRef { get; set; }
		public byte Verified { get; set; }
		public byte Published { get; set; }
		public string SrcMPub { get; set; }
		public string SrcRollNum { get; set; }
	}
}
