/*
 * DetailSource maps a tblSX row linking a source IDSR to an IDIME, with a type byte, detail text
 * and note, surety, entry date as text plus integer, filing reference, order and verified flag.
 * SourceIdInfo pairs an ID with its Database.IdType. DocumentInfo has an auto-incremented key but
 * no Table attribute, so SQLite-net would name its table after the class.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblSX")]
	public class DetailSource {
		[PrimaryKey, AutoIncrement]
		public int IDSX {
			get;
			set;
		}

		public int IDSR {
			get;
			set;
		}

		public int IDIME {
			get;
			set;
		}

		public byte Type {
			get;
			set;
		}

		public string SrcDetail {
			get;
			set;
		}

		public string SrcDetText {
			get;
			set;
		}

		public string SrcDetNote {
			get;
			set;
		}

		public byte SrcSurety {
			get;
			set;
		}

		public string EnteredD {
			get;
			set;
		}

		public int EnteredSD {
			get;
			set;
		}

		public string FilingRef {
			get;
			set;
		}

		public int OrderX {
			get;
			set;
		}

		public byte Verified {
			get;
			set;
		}


		public DetailSource () {
		}
	}

	public class SourceIdInfo {
		public int ID;
		public Database.IdType IDType;

		public SourceIdInfo (int id, Database.IdType idType) {
			this.ID = id;
			this.IDType = idType;
		}
	}

	[Serializable]
	public class DocumentInfo {
		[PrimaryKey, AutoIncrement]
		public int Id {
			get;
			set;
		}

		public string Url {
			get;
			set;
		}

		public string ContentType {
			get;
			set;
		}

		public string Title {
			get;
			set;
		}

		public string Date {
			get;
			set;
		}

		public DocumentInfo() { }
	}
}
