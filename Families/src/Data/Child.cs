/*
 * Maps a tblCR row that ties an IDIR to an IDMR, with an order, a preference byte and IDs into
 * tblCS and tblCP for each parent. Status, DadRelationship and MomRelationship are not stored;
 * each read queries AppContext.DB with the matching ID, so repeated reads repeat the lookup.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblCR")]
	public class Child {
		[PrimaryKey, AutoIncrement]
		public int IDCR {
			get;
			set;
		}

		public int IDMR {
			get;
			set;
		}

		public int IDIR {
			get;
			set;
		}

		public int OrderX {
			get;
			set;
		}

		public byte PrefChild {
			get;
			set;
		}

		public int IDCS {
			get;
			set;
		}

		[Ignore]
		public ChildStatusRecord Status {
			get { return AppContext.DB.GetChildStatus(this.IDCS); }
		}

		public int IDCPDad {
			get;
			set;
		}

		[Ignore]
		public CPRelationship DadRelationship {
			get { return AppContext.DB.GetCPRelationship(this.IDCPDad); }
		}

		public int IDCPMom {
			get;
			set;
		}

		[Ignore]
		public CPRelationship MomRelationship {
			get { return AppContext.DB.GetCPRelationship(this.IDCPMom); }
		}

		public byte CPDadPrivate {
			get;
			set;
		}

		public byte CPMomPrivate {
			get;
			set;
		}

		/// <summary>
		/// Lists the key and link fields only; CPDadPrivate and CPMomPrivate are left out.
		/// </summary>
		public override string ToString () {
			return string.Format("[Child: IDCR={0}, IDMR={1}, IDIR={2}, OrderX={3}, PrefChild={4}, IDCS={5}, IDCPDad={6}, IDCPMom={7}]", IDCR, IDMR, IDIR, OrderX, PrefChild, IDCS, IDCPDad, IDCPMom);
		}

		public Child () {
		}
	}
}
