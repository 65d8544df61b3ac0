/*
 * Maps a tblCS row: an auto-incremented IDCS key and its ChildStatus text.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblCS")]
	public class ChildStatusRecord {
		[PrimaryKey, AutoIncrement]
		public int IDCS {
			get;
			set;
		}

		public string ChildStatus {
			get;
			set;
		}

		public ChildStatusRecord () {
		}
	}
}
