/*
 * Maps a tblMR row holding husband and wife details, marriage start and end dates as text plus an
 * integer SD field, and IDs for status, location and address. Status and Location are not stored;
 * each read resolves IDMS or IDLRMar through AppContext.DB. Nine tag bytes are backed by one bool
 * array, which is also exposed as Tags, so both views always agree. DisplayText and ToString(int)
 * build display strings, and the latter follows the surname settings in AppContext.AppSettings.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblMR")]
	public class Couple {
		/// <summary>
		/// Slots 0 to 8 back Tag1 to Tag9; an array assigned through Tags needs at least nine
		/// elements, or the TagN accessors throw.
		/// </summary>
		private bool[] tags = new bool[9];

		[PrimaryKey, AutoIncrement]
		public int ID {
			get;
			set;
		}

		public int IDMR {
			get;
			set;
		}

		public int IDIRHusb {
			get;
			set;
		}

		public int HusbOrder {
			get;
			set;
		}

		public byte HusbPrefMar {
			get;
			set;
		}

		public string HusbSurname {
			get;
			set;
		}

		public string HusbGivenName {
			get;
			set;
		}

		public string HusbMarrSurname {
			get;
			set;
		}

		public int HusbBirthSD {
			get;
			set;
		}

		public int IDIRWife {
			get;
			set;
		}

		public int WifeOrder {
			get;
			set;
		}

		public byte WifePrefMar {
			get;
			set;
		}

		public string WifeSurname {
			get;
			set;
		}

		public string WifeGivenName {
			get;
			set;
		}

		public string WifeMarrSurname {
			get;
			set;
		}

		public int WifeBirthSD {
			get;
			set;
		}

		public int MarriedNameRule {
			get;
			set;
		}

		public int IDMS {
			get;
			set;
		}

		[Ignore]
		public string Status {
			get { return AppContext.DB.GetMarriageStatus(this.IDMS); }
		}

		public string MarD {
			get;
			set;
		}

		public int MarSD {
			get;
			set;
		}

		public string MarEndD {
			get;
			set;
		}

		public int MarEndSD {
			get;
			set;
		}

		public int IDLRMar {
			get;
			set;
		}

		[Ignore]
		public string Location {
			get { return AppContext.DB.GetLocation(this.IDLRMar); }
		}

		public int IDTRSeal {
			get;
			set;
		}

		public int NoChildren {
			get;
			set;
		}

		public int NotMarried {
			get;
			set;
		}

		public string Notes {
			get;
			set;
		}

		public int Added {
			get;
			set;
		}

		public string AddedTime {
			get;
			set;
		}

		public int Updated {
			get;
			set;
		}

		public string UpdatedTime {
			get;
			set;
		}

		public int IDAR {
			get;
			set;
		}

		public string HPhrase {
			get;
			set;
		}

		public string WPhrase {
			get;
			set;
		}

		public string UserRef {
			get;
			set;
		}

		public byte Private {
			get;
			set;
		}

		/// <summary>
		/// Only a byte value of 1 sets the tag; any other value, e.g. 2, stores false and reads
		/// back as 0.
		/// </summary>
		public byte Tag1 { 
			get { return (byte)(tags [0] ? 1 : 0); }
			set { tags [0] = (value == 1); } 
		}

		public byte Tag2 { 
			get { return (byte)(tags [1] ? 1 : 0); }
			set { tags [1] = (value == 1); }
		}

		public byte Tag3 { 
			get { return (byte)(tags [2] ? 1 : 0); }
			set { tags [2] = (value == 1); }
		}

		public byte Tag4 { 
			get { return (byte)(tags [3] ? 1 : 0); }
			set { tags [3] = (value == 1); }
		}

		public byte Tag5 { 
			get { return (byte)(tags [4] ? 1 : 0); }
			set { tags [4] = (value == 1); }
		}

		public byte Tag6 { 
			get { return (byte)(tags [5] ? 1 : 0); }
			set { tags [5] = (value == 1); }
		}

		public byte Tag7 { 
			get { return (byte)(tags [6] ? 1 : 0); }
			set { tags [6] = (value == 1); }
		}

		public byte Tag8 { 
			get { return (byte)(tags [7] ? 1 : 0); }
			set { tags [7] = (value == 1); }
		}

		public byte Tag9 { 
			get { return (byte)(tags [8] ? 1 : 0); }
			set { tags [8] = (value == 1); }
		}

		/// <summary>
		/// Returns the backing array itself, so writing an element changes the matching TagN column
		/// value.
		/// </summary>
		[Ignore]
		public bool[] Tags {
			get { return tags; }
			set { tags = value; }
		}

		/// <summary>
		/// When the formatted date and the location are both empty the text is exactly " - " and
		/// becomes ""; when only one is empty the separator stays, e.g. " - Boston".
		/// </summary>
		[Ignore]
		public string DisplayText {
			get {
				string s = string.Format("{0} - {1}", Date.FormatDate(MarD, false), Location);
				if (s == " - ")
					return "";
				return s;
			}
		}

		public Couple() {}

		/// <summary>
		/// A null person leaves every field at its default. A Gender equal to Person.MALE fills the
		/// husband side, and any other value, including an unknown one, fills the wife side.
		/// </summary>
		public Couple (Person person) {
			if (person == null) {
				return;
			}
			if (person.Gender == Person.MALE) {
				IDIRHusb = person.IDIR;
				HusbSurname = person.Surname;
				HusbGivenName = person.GivenName;
				HusbBirthSD = person.BirthSD;
			} else {
				IDIRWife = person.IDIR;
				WifeSurname = person.Surname;
				WifeGivenName = person.GivenName;
				WifeBirthSD = person.BirthSD;
			}
		}

		/// <summary>
		/// Reading Status and Location here runs two database lookups.
		/// </summary>
		public override string ToString () {
			return string.Format("[Couple: IDMR={0}, IDIRHusb={1}, HusbSurname={2}, HusbGivenName={3}, HusbBirthSD={4}, HusbOrder={5}, IDIRWife={6}, WifeSurname={7}, WifeGivenName={8}, WifeBirthSD={9}, WifeOrder={10}, IDMS={11}, Status={12}, MarD={13}, MarSD={14}, MarEndD={15}, MarEndSD={16}, IDLRMar={17}, Location={18}, IDAR={19}, NoChildren={20}, NotMarried={21}, Added={22}, AddedTime={23}, Updated={24}, UpdatedTime={25}]", IDMR, IDIRHusb, HusbSurname, HusbGivenName, HusbBirthSD, HusbOrder, IDIRWife, WifeSurname, WifeGivenName, WifeBirthSD, WifeOrder, IDMS, Status, MarD, MarSD, MarEndD, MarEndSD, IDLRMar, Location, IDAR, NoChildren, NotMarried, Added, AddedTime, Updated, UpdatedTime);
		}

		/// <summary>
		/// The int argument is not read and only selects this overload. With slashes and uppercase
		/// on, "John" "Smith" and "Mary" "Jones" give "John /SMITH/ &amp; Mary /JONES/"; if either
		/// side is empty the " &amp; " is omitted.
		/// </summary>
		public string ToString (int dummy) {
			var surname = new StringBuilder();
			surname.Append(HusbGivenName);
			if (!string.IsNullOrEmpty(HusbSurname)) {
				// The space is added only when a given name came before the surname, so a surname
				// alone has no leading space.
				if (surname.Length > 0) {
					surname.Append(" ");
				}
				if (AppContext.AppSettings.SurnameInSlashes) {
					surname.Append("/");
				}
				if (AppContext.AppSettings.SurnameInUppercase) {
					surname.Append(HusbSurname.ToUpper());
				} else {
					surname.Append(HusbSurname);
				}
				if (AppContext.AppSettings.SurnameInSlashes) {
					surname.Append("/");
				}
			}

			var wifeSurname = new StringBuilder();
			wifeSurname.Append(WifeGivenName);
			if (!string.IsNullOrEmpty(WifeSurname)) {
				if (wifeSurname.Length > 0) {
					wifeSurname.Append(" ");
				}
				if (AppContext.AppSettings.SurnameInSlashes) {
					wifeSurname.Append("/");
				}
				if (AppContext.AppSettings.SurnameInUppercase) {
					wifeSurname.Append(WifeSurname.ToUpper());
				} else {
					wifeSurname.Append(WifeSurname);
				}
				if (AppContext.AppSettings.SurnameInSlashes) {
					wifeSurname.Append("/");
				}
			}
			if (surname.Length > 0 && wifeSurname.Length > 0) {
				surname.Append(" & ");
			}
			surname.Append(wifeSurname.ToString());

			return surname.ToString();
		}
	}
}
