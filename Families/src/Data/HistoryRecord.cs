/*
 * Row for table tblHL that links a person IDIR to a marriage IDMR.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
	[Table("tblHL")]
	public class HistoryRecord
	{
		[PrimaryKey]
		public int IDHL { get; set; }
		public int IDIR { get; set; }
		public int IDMR { get; set; }

		public HistoryRecord()
		{
		}

		/// <summary>
		/// Uses the husband's IDIR, and takes the wife's only when IDIRHusb is 0.
		/// </summary>
		public HistoryRecord(Couple couple)
		{
			IDMR = couple.IDMR;
            if (couple.IDIRHusb != 0)
            {
                IDIR = couple.IDIRHusb;
            }
            else
            {
                IDIR = couple.IDIRWife;
            }
        }
		public HistoryRecord(Couple couple, int idIR)
		{
			// A null couple is allowed and gives IDMR 0.
			IDMR = couple == null ? 0 : couple.IDMR;
			IDIR = idIR;
		}
	}
}
