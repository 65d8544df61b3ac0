/*
 * Maps a tblCP row: an auto-incremented IDCP key with its CPRelation text.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblCP")]
	public class CPRelationship {
		[PrimaryKey, AutoIncrement]
		public int IDCP {
			get;
			set;
		}

		public string CPRelation {
			get;
			set;
		}

		public CPRelationship () {
		}
	}
}
