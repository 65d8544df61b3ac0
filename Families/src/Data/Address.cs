/*
 * Maps a row of table tblAR to an address object and keeps a GeoData's Address text in step with
 * the postal fields. Each setter of Address1, Address2, City, State, ZipCode and Country stores
 * its value and then rebuilds GeoAddress.Address from all six fields. Latitude and Longitude are
 * string columns, but they read and write GeoAddress's numeric values through Util conversions.
 * GeoAddress must therefore exist before any of these setters or coordinate accessors run.
 * ToString gives a one-line summary, and ToString(bool) appends contact lines to it.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblAR")]
	public class Address {
		public enum AddressKind {
			Mailing = 0,
			Event = 1,
			Repository = 2,
		};

		private string address1;
		private string address2;
		private string city;
		private string state;
		private string zipCode;
		private string country;

		[PrimaryKey, AutoIncrement]
		public int IDAR {
			get;
			set;
		}

		public byte Kind {
			get;
			set;
		}

		public byte Style {
			get;
			set;
		}

		public string AddrName {
			get;
			set;
		}

		public string AddrSort {
			get;
			set;
		}

		/// <summary>
		/// Each postal setter calls SetGeoAddress, so setting these fields one by one rebuilds the
		/// joined text once per field; it throws if GeoAddress is null.
		/// </summary>
		public string Address1 {
			get {
				return address1;
			}
			set {
				address1 = value;
				SetGeoAddress ();
			}
		}

		public string Address2 {
			get {
				return address2;
			}
			set {
				address2 = value;
				SetGeoAddress ();
			}
		}

		public string City {
			get {
				return city;
			}
			set {
				city = value;
				SetGeoAddress ();
			}
		}

		public string State {
			get {
				return state;
			}
			set {
				state = value;
				SetGeoAddress ();
			}
		}

		public string ZipCode {
			get {
				return zipCode;
			}
			set {
				zipCode = value;
				SetGeoAddress ();
			}
		}

		public string Country {
			get {
				return country;
			}
			set {
				country = value;
				SetGeoAddress ();
			}
		}


		/// <summary>
		/// Nothing is stored here: the getter formats GeoAddress.Latitude, and the setter parses
		/// the text back into it, so the column value always comes from GeoAddress.
		/// </summary>
		public string Latitude {
			get {
				return Families.Util.DoubleToString (GeoAddress.Latitude);
			}
			set {
				GeoAddress.Latitude = Families.Util.DoubleFromString (value);
			}
		}

		public string Longitude {
			get {
				return Families.Util.DoubleToString (GeoAddress.Longitude);
			}
			set {
				GeoAddress.Longitude = Families.Util.DoubleFromString (value);
			}
		}

		[Ignore]
		public GeoData GeoAddress {
			get;
			set;
		}

		public string Phone1 {
			get;
			set;
		}

		public string Phone2 {
			get;
			set;
		}

		public string Email {
			get;
			set;
		}

		public string HomePage {
			get;
			set;
		}

		public string AddrNotes {
			get;
			set;
		}

		public byte Private {
			get;
			set;
		}

		/// <summary>
		/// Each read runs a database query by IDAR; the setter discards whatever is assigned.
		/// </summary>
		[Ignore]
		public bool Used {
			get {
				return AppContext.DB.IsAddressUsed (this.IDAR);
			}
			set {
			}
		}

		/// <summary>
		/// GeoAddress is created first because every postal assignment below calls SetGeoAddress,
		/// which writes to it.
		/// </summary>
		public Address () {
			GeoAddress = new GeoData ();
			AddrName = "";
			AddrSort = "";
			Address1 = "";
			Address2 = "";
			City = "";
			State = "";
			ZipCode = "";
			Country = "";
			Phone1 = "";
			Phone2 = "";
			Email = "";
			HomePage = "";
			AddrNotes = "";
		}

		/// <summary>
		/// Joins the non-empty parts with ", " and trims a trailing separator, e.g. Address1 "1
		/// Main St", City "Springfield" and the rest empty give "1 Main St, Springfield, " and then
		/// "1 Main St, Springfield". Country gets no separator, so when it is set nothing is
		/// trimmed.
		/// </summary>
		private void SetGeoAddress () {
			StringBuilder addr = new StringBuilder();
			if (!string.IsNullOrEmpty(Address1)) {
				addr.Append(Address1 + ", ");
			}
			if (!string.IsNullOrEmpty(Address2)) {
				addr.Append(Address2 + ", ");
			}
			if (!string.IsNullOrEmpty(City)) {
				addr.Append(City + ", ");
			}
			if (!string.IsNullOrEmpty(State)) {
				addr.Append(State + ", ");
			}
			if (!string.IsNullOrEmpty(ZipCode)) {
				addr.Append(ZipCode + ", ");
			}
			if (!string.IsNullOrEmpty(Country)) {
				addr.Append(Country);
			}
			if (addr.ToString().EndsWith(", ")) {
				addr.Remove (addr.Length - 2, 2);
			}
			GeoAddress.Address = addr.ToString ();
		}

		/// <summary>
		/// The summary ends with a newline only when Country is set, so without Country the first
		/// contact line continues on the summary's line.
		/// </summary>
		public string ToString(bool full) {
			StringBuilder s = new StringBuilder();
			s.Append(ToString());
			if (full) {
				if (!string.IsNullOrEmpty(Phone1)) {
					s.AppendLine(SR.Get("Tel") + ": " + Phone1);
				}
				if (!string.IsNullOrEmpty(Phone2)) {
					s.AppendLine("Tel: " + Phone2);
				}
				if (!string.IsNullOrEmpty(Email)) {
					s.AppendLine(SR.Get("Email") + ": " + Email);
				}
				if (!string.IsNullOrEmpty(HomePage)) {
					s.AppendLine(SR.Get("Web") + ": " + HomePage);
				}
			}
			return s.ToString();
		}

		/// <summary>
		/// Each non-empty part is followed by ", ", and Country ends the line, e.g. "Home, 1 Main
		/// St, Boston, USA\n"; without Country the result ends in ", ".
		/// </summary>
		public override string ToString() {
			StringBuilder s = new StringBuilder();
			if (!string.IsNullOrEmpty(AddrName)) {
				s.Append(AddrName + ", ");
			}
			if (!string.IsNullOrEmpty(Address1)) {
				s.Append(Address1 + ", ");
			}
			if (!string.IsNullOrEmpty(Address2)) {
				s.Append(Address2 + ", ");
			}
			if (!string.IsNullOrEmpty(City)) {
				s.Append(City + ", ");
			}
			if (!string.IsNullOrEmpty(State)) {
				s.Append(State + ", ");
			}
			if (!string.IsNullOrEmpty(ZipCode)) {
				s.Append(ZipCode + ", ");
			}
			if (!string.IsNullOrEmpty(Country)) {
				s.AppendLine(Country);
			}
			return s.ToString();
		}
	}
}
