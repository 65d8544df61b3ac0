/*
 * Key/value settings row for table tblHR, keyed by Item.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
	[Table("tblHR")]
	public class HRSettingItem
	{
		[PrimaryKey]
		public string Item { get; set; }
		public string Setting { get; set; }
	}
}
