/*
 * Row for table tblLR describing a place. Location, Latitude and Longitude are not stored in
 * fields here but pass through to the GeoData object in GeoAddress. The two coordinates are
 * converted between double and string by Util, so the database holds text while GeoAddress holds
 * numbers.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
	[Table("tblLR")]
	public class LocationInfo
	{
		[PrimaryKey]
		[AutoIncrement]
		public int IDLR { get; set; }
		public string Location { get { return GeoAddress.Address; } set { GeoAddress.Address = value; } }
		public string SortedLocation { get; set; }
		public string Latitude { get { return Util.DoubleToString(GeoAddress.Latitude); } set { GeoAddress.Latitude = Util.DoubleFromString(value); } }
		public string Longitude { get { return Util.DoubleToString(GeoAddress.Longitude); } set { GeoAddress.Longitude = Util.DoubleFromString(value); } }
		public string ShortName { get; set; }
        public string Preposition { get; set; }
        public string Notes { get; set; }

		// not part of database record, but used to facilitate use
		[Ignore]
		public GeoData GeoAddress { get; set; }
		[Ignore]
        public bool Used { get { return AppContext.DB.IsLocationUsed(IDLR); } set { } }

		public LocationInfo()
		{
			// New instances start with IDLR 1, not 0.
			IDLR = 1;
			SortedLocation = "";
			ShortName = "";
			Notes = "";
			Preposition = "";
			GeoAddress = new GeoData();
		}
	}
}
