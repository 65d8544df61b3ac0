/*
 * Maps one person row of table tblIR. Beside the stored columns, it adds computed members marked
 * Ignore that read from AppContext.DB on access, namely the four location names. The nine Tag
 * columns are backed by a single bool array that is also exposed as Tags. ToString() dumps every
 * field for diagnostics. ToString(bool) builds the display name from the current
 * AppContext.AppSettings and can append an identifier chosen by those settings.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
	[Table("tblIR")]
	public class Person
	{
		/// <summary>
		/// Declaration order gives Male 0, Female 1 and Unknown 2, and the byte constants carry
		/// these values for the Gender column.
		/// </summary>
		public enum GenderType { Male, Female, Unknown };
		public const byte MALE = (byte)GenderType.Male, FEMALE = (byte)GenderType.Female, NO_GENDER = (byte)GenderType.Unknown;
		public enum Action { Select, Edit, AddHusband, AddWife, AddFatherToHusband, AddMotherToHusband, AddFatherToWife, AddMotherToWife, AddChild, AddUnlinked, AddSon, AddDaughter, AddName };
		public enum Privacy { NotPrivate, Private, Invisible };
		/// <summary>
		/// Backing store for Tag1 through Tag9 in that order. Any array assigned through Tags must
		/// hold at least nine entries, or those getters and setters go out of range.
		/// </summary>
		private bool[] tags = new bool[9];
		private string surname;

		/// <summary>
		/// ID is the autoincrement row key and is distinct from IDIR. ToString(bool) shows IDIR for
		/// the Rin display and passes ID for the FindAGrave lookup.
		/// </summary>
		[PrimaryKey]
		[AutoIncrement]
		public int ID { get; set; }
		public int IDIR { get; set; }
		public string FSID { get; set; }
		public string Surname { get { return surname; } set { surname = value; } }
		public string SoundsLike { get; set; }
		public string GivenName { get; set; }
		public string Prefix { get; set; }
		public string Title { get; set; }
		public byte Gender { get; set; }
		public int BirthSD { get; set; }
		public string BirthD { get; set; }
		public int IDLRBirth { get; set; }
		/// <summary>
		/// None of the four location names is stored. Each one looks up its IDLR column through
		/// AppContext.DB on every read.
		/// </summary>
		[Ignore]
		public string LocationBirth { get { return AppContext.DB.GetLocation(IDLRBirth); } }
		public int ChrisSD { get; set; }
		public string ChrisD { get; set; }
		public int IDLRChris { get;  set; }
		[Ignore]
		public string LocationChris { get { return AppContext.DB.GetLocation(IDLRChris); } }
		public int DeathSD { get;  set; }
		public string DeathD { get; set; }
		public int IDLRDeath { get; set; }
		[Ignore]
		public string LocationDeath { get { return AppContext.DB.GetLocation(IDLRDeath); } }
		public int BuriedSD { get; set; }
		public string BuriedD { get; set; }
		public int IDLRBuried { get; set; }
		[Ignore]
		public string LocationBuried { get { return AppContext.DB.GetLocation(IDLRBuried); } }
		public int Cremated { get; set; }
		public int IDARBirth { get; set; }
		public int IDARChris { get; set; }
		public int IDARDeath { get; set; }
		public int IDARBuried { get; set; }
		public string BirthNote { get; set; }
		public string ChrisNote { get; set; }
		public string DeathNote { get; set; }
		public string BuriedNote { get; set; }
		public string BaptismNote { get; set; }
		public string EndowNote { get; set; }
		public byte Living { get; set; }
		public int BaptismSD { get; set; }
		public string BaptismD { get; set; }
		public int EndowSD { get; set; }
		public string EndowD { get; set; }
		public int IDMRPref { get; set; }
		public int IDMRParents { get; set; }
		public int IDAR { get; set; }
		public string UserRef { get; set; }
		public string AncestralRef { get; set; }
		public string Notes { get; set; }
		public string ReferencesX { get; set; }
		public string Medical { get; set; }
		public string DeathCause { get; set; }
		public byte PPCheck { get; set; }
		public int Added { get; set; }
		public string AddedTime { get; set; }
		public int Updated { get; set; }
		public string UpdatedTime { get; set; }
		public string IntelliShare { get; set; }
		public byte NeverMarried { get; set; }
		public string PPExclude { get; set; }
		public byte Private { get; set; }
		/// <summary>
		/// Only the byte 1 sets the tag. Any other value, such as 2, stores false and reads back as
		/// 0.
		/// </summary>
		public byte Tag1 { get { return tags[0] ? (byte)1 : (byte)0; } set { tags[0] = (value == 1); } }
		public byte Tag2 { get { return tags[1] ? (byte)1 : (byte)0; } set { tags[1] = (value == 1); } }
		public byte Tag3 { get { return tags[2] ? (byte)1 : (byte)0; } set { tags[2] = (value == 1); } }
		public byte Tag4 { get { return tags[3] ? (byte)1 : (byte)0; } set { tags[3] = (value == 1); } }
		public byte Tag5 { get { return tags[4] ? (byte)1 : (byte)0; } set { tags[4] = (value == 1); } }
		public byte Tag6 { get { return tags[5] ? (byte)1 : (byte)0; } set { tags[5] = (value == 1); } }
		public byte Tag7 { get { return tags[6] ? (byte)1 : (byte)0; } set { tags[6] = (value == 1); } }
		public byte Tag8 { get { return tags[7] ? (byte)1 : (byte)0; } set { tags[7] = (value == 1); } }
		public byte Tag9 { get { return tags[8] ? (byte)1 : (byte)0; } set { tags[8] = (value == 1); } }
		/// <summary>
		/// Returns the live array rather than a copy, so changes made through it show up in Tag1 to
		/// Tag9 and the reverse.
		/// </summary>
		[Ignore]
		public bool[] Tags { get { return tags; } set { tags = value; } }
		[Ignore]
		public bool HalfKid { get; set; }
		[Ignore]
		public string OtherParent { get; set; }
		/// <summary>
		/// Computed by Util.GetNameDate each time it is read.
		/// </summary>
		[Ignore]
		public string DisplayName { get { return Util.GetNameDate(this); } }

		/// <summary>
		/// Diagnostic dump of the stored fields. The NameNote, Confirmation and Initiatory labels
		/// print fixed parenthesised text because the class has no such properties.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[Person: ID={0}, IDIR={1}, Surname={2}, SoundsLike={3}, GivenName={4}, Prefix={5}, Title={6}, NameNote={7}, Gender={8}, BirthSD={9}, BirthD={10}, IDLRBirth={11}, ChrisSD={12}, ChrisD={13}, IDLRChris={14}, DeathSD={15}, DeathD={16}, IDLRDeath={17}, BuriedSD={18}, BuriedD={19}, IDLRBuried={20}, Cremated={21}, IDARBirth={22}, IDARChris={23}, IDARDeath={24}, IDARBuried={25}, BirthNote={26}, ChrisNote={27}, DeathNote={28}, BuriedNote={29}, BaptismNote={30}, EndowNote={31}, Living={32}, BaptismSD={33}, BaptismD={34}, EndowSD={35}, EndowD={36}, ConfirmationSD={37}, ConfirmationD={38}, ConfirmationNote={39}, InitiatorySD={40}, InitiatoryD={41}, InitiatoryNote={42}, IDMRPref={43}, IDMRParents={44}, IDAR={45}, Notes={46}, ReferencesX={47}, Medical={48}, DeathCause={49}, PPCheck={50}, Added={51}, AddedTime={52}, Updated={53}, UpdatedTime={54}, IntelliShare={55}, NeverMarried={56}, PPExclude={57}]",
									 ID, IDIR, Surname, SoundsLike, GivenName, Prefix, Title, "(NameNote)", Gender, BirthSD, BirthD, IDLRBirth, ChrisSD, ChrisD, IDLRChris, DeathSD, DeathD, IDLRDeath, BuriedSD, BuriedD, IDLRBuried, Cremated, IDARBirth, IDARChris, IDARDeath, IDARBuried, BirthNote, ChrisNote, DeathNote, BuriedNote, BaptismNote, EndowNote, Living, BaptismSD, BaptismD, EndowSD, EndowD, "(ConfirmationSD)", "(ConfirmationD)", "(ConfirmationNote)", "(InitiatorySD)", "(InitiatoryD)", "(InitiatoryNote)", IDMRPref, IDMRParents, IDAR, Notes, ReferencesX, Medical, DeathCause, PPCheck, Added, AddedTime, Updated, UpdatedTime, IntelliShare, NeverMarried, PPExclude);
		}

		/// <summary>
		/// Returns empty when IDIR is 0. Prefix, GivenName, Surname and Title must be non-null.
		/// With slashes and uppercase both on, "Dr", "Ann", "Lee", "Jr" gives "Dr Ann /LEE/ Jr",
		/// and with IdType.Rin and IDIR 42 the result gains " [42]".
		/// </summary>
		public string ToString(bool includeId)
		{
			if (IDIR == 0)
			{
				return String.Empty;
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// When both given name and surname are empty, the prefix and title are dropped as
			// well, and the name is just "Unknown".
			if (GivenName.Length == 0 && Surname.Length == 0)
			{
				sb.Append("Unknown");
			}
			else
			{
				if (Prefix.Length > 0)
				{
					sb.Append(Prefix);
				}

				if (GivenName.Length > 0)
				{
					if (sb.Length > 0)
					{
						sb.Append(" ");
					}
					sb.Append(GivenName);
				}

				if (Surname.Length > 0)
				{
					if (sb.Length > 0)
					{
						sb.Append(" ");
					}
					// The slashes wrap the surname whether or not it was uppercased.
					if (AppContext.AppSettings.SurnameInSlashes)
					{
						sb.Append("/");
					}
					if (AppContext.AppSettings.SurnameInUppercase)
					{
						sb.Append(Surname.ToUpper());
					}
					else
					{
						sb.Append(Surname);
					}
					if (AppContext.AppSettings.SurnameInSlashes)
					{
						sb.Append("/");
					}
				}

				if (Title.Length > 0)
				{
					if (sb.Length > 0)
					{
						sb.Append(" ");
					}
					sb.Append(Title);
				}
			}
			// The id is appended only when the caller asks for it and the setting allows it. An
			// IdType not handled below leaves value empty.
			if (includeId && AppContext.AppSettings.ShowIdAfterName)
			{
				string value = "";
				switch (AppContext.AppSettings.DisplayIdType)
				{
					case Settings.IdType.Rin: value = IDIR.ToString(); break;
					case Settings.IdType.UserId: value = UserRef; break;
					case Settings.IdType.AFN: value = AncestralRef; break;
					case Settings.IdType.FamilySearchId: value = AppContext.DB.GetFsid(this); break;
					case Settings.IdType.FindAGrave:
						// The FindAGrave value is read only when the database reports
						// LegacyVersion 9 or higher; otherwise nothing is appended.
						if (AppContext.DB.LegacyVersion >= 9)
						{
							value = AppContext.DB.GetIndividualValue(1, ID);
						}
						break;
				}
				// A null or empty id, such as a missing UserRef, adds no brackets at all.
				if (!string.IsNullOrEmpty(value))
				{
					sb.Append(string.Format(" [{0}]", value));
				}
			}
			return sb.ToString();
		}
    }
}
