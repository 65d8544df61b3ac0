/*
 * Maps a tblHB row pairing an IDIR with an IDMR; IDHB is a primary key without AutoIncrement, so
 * the caller must assign it.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblHB")]
	public class Bookmark {
		[PrimaryKey]
		public int IDHB {
			get;
			set;
		}

		public int IDIR {
			get;
			set;
		}

		public int IDMR {
			get;
			set;
		}

		public Bookmark () { }

		public Bookmark(int idIR, int idMR) {
			this.IDIR = idIR;
			this.IDMR = idMR;
		}

		public override string ToString () {
			return string.Format ("Bookmark: IDHB={0}, IDIR={1}, IDMR={2}", 
				this.IDHB, this.IDIR, this.IDMR);
		}
	}
}
