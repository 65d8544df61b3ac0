/*
 * Opens a family file (SQLite, via sqlite-net) and serves as the data layer for every record kind
 * in it: people, couples, children, names, events, sources, media, to-dos and hashtags. A full
 * open adds any missing columns and tables, checks that the key tables exist, and reads the
 * version settings. Those settings set LegacyVersion and Legacy8Plus, which switch many methods
 * between reading events from tblER alone and following links in tblEX. Shared state is
 * personCache plus lazily built lookup dictionaries. The reference methods gather distinct IDIRs,
 * convert each with AddPersonIndexRecord, and sort the result with CompareIndexRecord.
 */
using System;
using SQLite;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using CustomExtensions;
using Families.Data;

namespace Families
{
    /// <summary>
    /// The class is the connection itself, so the Query, Insert, Update, Delete, Execute and Table
    /// calls below are sqlite-net base methods running against the open family file. Several
    /// methods read AppContext.DB, the app's current database, rather than this instance.
    /// </summary>
    public class Database : SQLiteConnection
    {
        /// <summary>
        /// Male and Female filters also admit Gender 2 (Male matches 0 or 2, Female matches 1 or
        /// 2), so a person with Gender 2 appears under both filters in GetPersonSurnameReferences
        /// and GetSurnames.
        /// </summary>
        public enum PersonFilter { All, Male, Female };
        /// <summary>
        /// These numbers are what tblBR.IDType stores. GetImages, GetMedia and GetPreferredImage
        /// cast the enum to int before querying, so the numeric values must stay as they are even
        /// if a name changes.
        /// </summary>
        public enum MediaIdType { Person = 0, Birth = 1, Baptism = 2, Death = 3, Burial = 4, Marriage = 20, 
                                    Event = 30, MasterSource = 40, DetailSource = 41, ToDo = 50, Story = 51,
                                    Address = 70, Location = 71, Temple = 72};
        /// <summary>
        /// These values are compared with tblER.IDType and tblEX.IDERType. In GetEventEx, IDERType
        /// 0 and 20 point at real tblER rows, 1 to 4 at a person's shared vital events, and 21 at a
        /// couple's shared marriage event.
        /// </summary>
        public enum EventIdType { Individual = 0, Birth = 1, Chris = 2, Death = 3, Buried = 4, Marriage = 20, MarriageVitalEvent = 21 }

        /// <summary>
        /// These values are what tblSX.Type stores. GetPersonSourceReferences relies on their
        /// ordering: every type up to DeathCause (9) is treated as owned directly by a person, so
        /// inserting a value below 10 would change how sources are classified.
        /// </summary>
        public enum IdType
        {
            Unspecified = 0, Name = 1, Birth = 2, Baptism = 3, Death = 4, Burial = 5,
            GeneralNotes = 6, ResearchNotes = 7, MedicalNotes = 8, DeathCause = 9,
            AltName = 10, Status = 11, RelationToFather = 12, RelationToMother = 13, 
            LDSBaptism = 15, LDSEndowment = 16, LDSSealedToParents = 17, LDSSealedToSpouse = 18,            
            NeverMarried = 19, Marriage = 20, MarriageNote = 21, DidNotMarry = 22, HadNoChildren = 23, LDSConfirmation = 26, LDSInitiatory = 27, Story = 28,
            IndividualEvent = 30, MarriageEvent = 31, ToDo = 40
        }
        public enum SourceCategory { Person, Marriage, Child };
        public enum SortBy { Surname, GivenName, RIN};
        public enum MediaType { Picture, Audio, Video, Document, Url };
        /// <summary>
        /// Keyed by IDIR and holding the very Person instances that GetPerson returns, so edits a
        /// caller makes to a returned Person are seen by later GetPerson calls even before
        /// UpdatePerson. It stays null when the file is opened with minimal true.
        /// </summary>
        public Dictionary<int, Person> personCache;
        /// <summary>
        /// Keyed by IDIR. Key 0 also holds the entry whose kind is Self (the starting person), both
        /// when loaded in the constructor and when rewritten by WriteRelationships.
        /// </summary>
        public Dictionary<int, Relationship> RelationshipDictionary;
        /// <summary>
        /// LegacyVer holds the raw tblHR setting, LegacyVersion its integer part before the first
        /// dot, and Legacy8Plus is LegacyVersion &gt;= 8. All three keep their defaults (null, 0,
        /// false) for Gedcom files.
        /// </summary>
        public string LegacyVer;
        public int LegacyVersion;
        public bool Legacy8Plus;
        public bool Gedcom;
        /// <summary>
        /// Built together by GetMarriageStatuses: this one maps status text to IDMS and
        /// marriageStatusLookup maps the reverse. Neither is rebuilt once loaded.
        /// </summary>
        private SortedDictionary<string, int> marriageStatusDictionary;
        private Dictionary<int, string> marriageStatusLookup;
        /// <summary>
        /// Holds the tblHR Item to Setting pairs, loaded on the first GetSetting call. SetSetting
        /// sets it back to null so that the next read reloads it from the table.
        /// </summary>
        private Dictionary<string, string> settingsDictionary;
        private SortedDictionary<string, int> sourceTypesDictionary;
        /// <summary>
        /// The category and locality pairs below follow the same pattern: a sorted name-to-id
        /// dictionary and an id-to-record lookup, both filled on the first call to
        /// GetToDoCategories or GetToDoLocalities.
        /// </summary>
        private SortedDictionary<string, int> toDoCategoriesDictionary;
        private Dictionary<int, ToDoCategory> toDoCategoriesLookup;
        private SortedDictionary<string, int> toDoLocalitiesDictionary;
        private Dictionary<int, ToDoLocality> toDoLocalitiesLookup;
        /// <summary>
        /// Set as a side effect of GetFileInfo. It is true when the file itself forbids editing or
        /// when the user has listed the file as read-only in app settings.
        /// </summary>
        public bool ReadOnly;

        /// <summary>
        /// Opens the file read-write with FullMutex, which serializes use of the connection across
        /// threads. With minimal true only the journal mode is set, so personCache,
        /// RelationshipDictionary and the version fields stay unset; GetFileStatus uses this light
        /// mode.
        /// </summary>
        public Database(string path, bool minimal) : base(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex, true)
        {
            // Puts SQLite in rollback-journal mode, where the journal is deleted at the end of
            // each transaction, so the family file stands alone on disk. This runs even for
            // minimal opens.
            ExecuteScalar<string>("pragma journal_mode=DELETE");

            if (minimal)
                return;

            // A locked database is retried for up to one second before an operation fails with a
            // busy error.
            BusyTimeout = new TimeSpan(0, 0, 1);
            personCache = new Dictionary<int, Person>();

            // Any failure of this probe is discarded, so opening carries on. A file that lacks the
            // core tables is rejected later by the key-table checks, which do throw.
            try
            {
                // Trigger error early if not a family file
                Query<ImageRecord>("SELECT * FROM Images LIMIT 1").FirstOrDefault();
            }
            catch
            {
            }

            // Add any new columns
            AddColumn("tblER", "IDIDOwner", "integer");
            // Every full open tries each column. AddColumn swallows the error raised when a column
            // already exists, so this list can only grow and its order does not matter.
            AddColumn("tblER", "IDIR", "integer");
            AddColumn("tblER", "OrderX", "integer");
            AddColumn("tblIR", "FSID", "text");
            AddColumn("tblBR", "ImageId", "integer");
            AddColumn("tblBR", "PicNameURL", "text");
            AddColumn("tblBR", "PicSoundNameURL", "text");
            AddColumn("tblMR", "MarriedNameRule", "integer");
            AddColumn("tblMR", "HPhrase", "text");
            AddColumn("tblMR", "WPhrase", "text");
            AddColumn("tblMR", "HusbMarrSurname", "text");
            AddColumn("tblMR", "WifeMarrSurname", "text");
            AddColumn("tblWS", "Private", "integer");
            AddColumn("tblCR", "CPDadPrivate", "integer");
            AddColumn("tblCR", "CPMomPrivate", "integer");

            // Create any new tables
            try
            {
                // CreateTable adds the table when it is missing. Each of these three calls has its
                // own try, so a failure on one table neither stops the others nor stops the open;
                // the message is only kept in a local.
                CreateTable<ImageRecord>();
            }
            catch (Exception ex)
            {
                var strx = ex.Message;
            }
            try
            {
                CreateTable<Relationship>();
            }
            catch (Exception ex)
            {
                var strx = ex.Message;
            }
            try
            {
                // The PersonIndexRecord table, which GetSearchList queries as SearchList, is
                // created as an FTS4 full-text table.
                CreateTable<PersonIndexRecord>(CreateFlags.FullTextSearch4);
            }
            catch (Exception ex)
            {
                var strx = ex.Message;
            }

            try
            {
                // The dictionary is created before the query, so if tblRelationship cannot be read
                // it stays empty rather than null.
                RelationshipDictionary = new Dictionary<int, Relationship>();
                foreach (Relationship relationship in Query<Relationship>("SELECT * FROM Relationship").ToList())
                {
                    // Each row overwrites any earlier entry with the same IDIR. If several rows
                    // have kind Self, the last one read becomes key 0.
                    RelationshipDictionary[relationship.IDIR] = relationship;

                    if (relationship.RelKind == Relationship.Kind.Self)
                    {
                        RelationshipDictionary[0] = relationship;
                    }
                }
            }
            catch (Exception ex)
            {
                var strx = ex.Message;
            }

            // GetFileInfo also sets ReadOnly. Gedcom comes from whether the Version setting starts
            // with "GED".
            FamilyFileInfo fileInfo = GetFileInfo(path);
            Gedcom = fileInfo.Gedcom;
            // The app named GedFamilies accepts only Gedcom files and rejects any other family
            // file at this point.
            if (AppContext.AppName.Equals("GedFamilies") && !Gedcom)
            {
                throw new Exception("This family file is incompatible with this app");
            }

            // Make sure some key tables exist
            try
            {
                // Each probe throws if its table is missing. Any such failure is reported as one
                // "incomplete" error, whichever table caused it.
                Query<Address>("SELECT * FROM tblAR LIMIT 1").FirstOrDefault();
                Query<HistoryRecord>("SELECT * FROM tblHL LIMIT 1").FirstOrDefault();
                Query<Person>("SELECT * FROM tblIR LIMIT 1").FirstOrDefault();
                Query<Couple>("SELECT * FROM tblMR LIMIT 1").FirstOrDefault();
                Query<DetailSource>("SELECT * FROM tblSX LIMIT 1").FirstOrDefault();
            }
            catch (Exception)
            {
                throw new Exception("This family file appears to be incomplete - please transfer from the PC again");
            }

            // Only the text before the first dot is parsed: a LegacyVer whose first part is 9
            // gives LegacyVersion 9 and Legacy8Plus true. A missing setting (null) or a
            // non-numeric first part throws inside the try and is reported as an invalid version.
            if (!Gedcom)
            {
                // Save legacy version
                LegacyVer = GetSetting("LegacyVer");
                try
                {
                    string[] aver = LegacyVer.Split('.');
                    LegacyVersion = int.Parse(aver[0]);
                }
                catch
                {
                    throw new Exception("This family file has an invalid version number - please transfer from the PC again");
                }
                Legacy8Plus = LegacyVersion >= 8;
                if (AppContext.AppName.Equals("Families"))
                {
                    TraceIt.WriteLine("Legacy Version: " + LegacyVer);
                }
            }
        }

        /// <summary>
        /// Builds the ALTER TABLE statement by string formatting. The trace line runs only after
        /// the statement succeeds; when the column already exists the exception's message is read
        /// and dropped.
        /// </summary>
        private void AddColumn(string table, string column, string datatype)
        {
            try
            {
                Execute(string.Format("alter table {0} add column {1} {2}", table, column, datatype));
                TraceIt.WriteLine(string.Format("{2} column {1} added to table {0}", table, column, datatype));
            }
            catch (Exception ex)
            {
                var x = ex.Message;         // Will happen if column already exists
            }
        }

        /// <summary>
        /// Any error, such as a missing table, is logged and gives 0, so callers cannot tell an
        /// empty table from an absent one.
        /// </summary>
        public int GetRowCount(string tableName)
        {
            try
            {
                return CreateCommand("SELECT count(1) FROM " + tableName).ExecuteScalar<int>();
            }
            catch(Exception ex)
            {
                TraceIt.WriteException(ex);
                return 0;
            }
        }

        /// <summary>
        /// True only when tblIR has more than 50000 rows; exactly 50000 gives false.
        /// </summary>
        public bool ShowProgress()
        {
            return GetRowCount("tblIR") > 50000;
        }

        /// <summary>
        /// DisplayName is the file name without its extension, so "Family.db" gives "Family", and
        /// that is the name matched against AppSettings.ReadOnlyFiles. Editing is allowed unless
        /// the FAMILIES_READONLY setting is exactly "1". A missing Version setting makes StartsWith
        /// throw, which GetFileStatus turns into null.
        /// </summary>
        private FamilyFileInfo GetFileInfo(string filename)
        {
            FamilyFileInfo fileInfo = new FamilyFileInfo();

            fileInfo.Filename = filename;
            string version = GetSetting("Version");
            fileInfo.Gedcom = version.StartsWith("GED");
            fileInfo.DisplayName = System.IO.Path.GetFileNameWithoutExtension(filename);
            fileInfo.AllowEditing = GetSetting("FAMILIES_READONLY") != "1";
            fileInfo.ReadOnly = !fileInfo.AllowEditing || AppContext.AppSettings.ReadOnlyFiles.Contains(fileInfo.DisplayName);
            ReadOnly = fileInfo.ReadOnly;

            return fileInfo;
        }

        /// <summary>
        /// Opens the file in minimal mode just to read its settings, then disposes it. Any
        /// exception along the way (not a SQLite file, no tblHR, no Version setting) returns null,
        /// which callers treat as "not a family file".
        /// </summary>
        public static FamilyFileInfo GetFileStatus(string filename)
        {
            try
            {
                Database tempDatabase = new Database(filename, minimal: true);
                FamilyFileInfo fileInfo = tempDatabase.GetFileInfo(filename);
                tempDatabase.Dispose();
                return fileInfo;
            }
            catch (Exception)
            {
                // No good - probably isn't a family file
                return null;
            }
        }

        /// <summary>
        /// Closes the connection before the base Dispose, then empties the person cache. ClearCache
        /// checks for null because a minimal open never creates personCache.
        /// </summary>
        public void Dispose()
        {
            Close();
            base.Dispose();
            ClearCache();
        }

        /// <summary>
        /// Only empties personCache. RelationshipDictionary and the lazy lookup dictionaries keep
        /// their contents.
        /// </summary>
        public void ClearCache()
        {
            if (personCache != null)
            {
                personCache.Clear();
            }
        }

        /// <summary>
        /// The join yields one row for each matching tblNX name record, alternate names included.
        /// DISTINCT removes only identical rows, so a person with two matching names that differ in
        /// given name or OrderX appears twice. The surname is bound to a LIKE pattern, so the
        /// caller can pass % wildcards.
        /// </summary>
        public List<PersonIndexRecord> GetPersonSurnameReferences(string surname, PersonFilter filter)
        {
            StringBuilder b = new StringBuilder();
            b.Append("select distinct tblIR.IDIR,tblNX.Surname,tblNX.GivenName,tblNX.Prefix,tblNX.Title,tblIR.Gender,tblIR.BirthD,tblIR.DeathD,tblNX.OrderX ");
            b.Append("from tblIR join tblNX where tblIR.IDIR = tblNX.IDIR and ");
            // Gender 2 is included in both the Male and Female branches, matching PersonFilter's
            // rule; All adds no gender clause.
            if (filter == PersonFilter.Male)
            {
                b.Append("(Gender = 0 or Gender = 2) and ");
            }
            else if (filter == PersonFilter.Female)
            {
                b.Append("(Gender = 1 or Gender = 2) and ");
            }
            b.Append("tblNX.Surname like ? order by " + SearchListOrder("tblNX") + " collate nocase");

            return Query<PersonIndexRecord>(b.ToString(), surname).ToList();
        }

        /// <summary>
        /// Removes the leading "§" that AddHusbandsSurnames puts on married-name entries, so those
        /// entries sort among ordinary surnames. Both names compare ordinally ignoring case, with
        /// the given name breaking ties.
        /// </summary>
        private int CompareIndexRecords(PersonIndexRecord x, PersonIndexRecord y)
        {
            string xsurname = x.Surname;
            if (xsurname.StartsWith("§"))
                xsurname = xsurname.Substring(1);
            string ysurname = y.Surname;
            if (ysurname.StartsWith("§"))
                ysurname = ysurname.Substring(1);
            int compare = string.Compare(xsurname, ysurname, StringComparison.OrdinalIgnoreCase);

            if (compare != 0)
                return compare;
            return string.Compare(x.GivenName, y.GivenName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// InsertAll with its second argument true runs all the inserts in one transaction, and any
        /// failure there is swallowed. AppContext.SearchListIndex is reset to -1 whether or not the
        /// insert succeeded, so no saved position points into the replaced list.
        /// </summary>
        public void WriteSearchList(List<PersonIndexRecord> personList, bool clearFirst)
        {
            if (clearFirst)
            {
                DeleteAll<PersonIndexRecord>();
            }
            try
            {
                InsertAll(personList, true);
            }
            catch (Exception)
            {
            }
            AppContext.SearchListIndex = -1;
        }

        /// <summary>
        /// The order comes from AppContext.SearchListSortBy through SearchListOrder, which keeps
        /// this list and the surname search list sorted the same way.
        /// </summary>
        public List<PersonIndexRecord> GetSearchList(SortBy sortBy)
        {
            string query = ("SELECT distinct IDIR,Surname,GivenName,Prefix,Title,Gender,BirthD,DeathD,OrderX FROM SearchList order by " + SearchListOrder("SearchList") + " collate nocase");
            return Query<PersonIndexRecord>(query).ToList();
        }

        /// <summary>
        /// Returns the ORDER BY column list, qualified with the given table name. For "tblNX" with
        /// Surname sorting it gives "tblNX.Surname,tblNX.GivenName"; any setting other than Surname
        /// or GivenName sorts by IDIR.
        /// </summary>
        private string SearchListOrder(string tableName)
        {
            if (AppContext.SearchListSortBy == SortBy.Surname)
                return string.Format("{0}.Surname,{0}.GivenName", tableName);
            else if (AppContext.SearchListSortBy == SortBy.GivenName)
                return string.Format("{0}.GivenName,{0}.Surname", tableName);
            else
                return string.Format("{0}.IDIR", tableName);
        }

        /// <summary>
        /// Picks name rows with OrderX -1 (GetNames treats negative orders as married names) whose
        /// surname matches, then loads each owner's index fields from tblIR. Only women are kept,
        /// and each kept entry's Surname is set to "§" plus the searched surname.
        /// </summary>
        private void AddHusbandsSurnames(List<PersonIndexRecord> indexRecords, string surname)
        {
            foreach (var nameEntry in Query<NameRecord>("SELECT * FROM tblNX WHERE OrderX = -1 AND Surname LIKE ? Order by Givenname COLLATE NOCASE", surname))
            {
                var indexEntry = Query<PersonIndexRecord>("SELECT IDIR,Surname,GivenName,Prefix,Title,Gender,BirthD,DeathD FROM tblIR WHERE IDIR = ? LIMIT 1", nameEntry.IDIR).FirstOrDefault();
                if (indexEntry != null && indexEntry.Gender == Person.FEMALE)
                {
                    indexEntry.Surname = "§" + surname;
                    indexRecords.Add(indexEntry);
                }
            }
        }

        /// <summary>
        /// Ids of 0 or below return null without a query, so the IDIR 0 control row can be read
        /// only through GetDefaultPerson. A cache hit returns the shared instance with HalfKid
        /// cleared. A person that is not found is not cached, so a later call queries again.
        /// </summary>
        public Person GetPerson(int id)
        {
            Person person = null;
            if (id > 0)
            {
                if (personCache.ContainsKey(id))
                {
                    person = personCache[id];
                    person.HalfKid = false;     // We always have to reset this in case the person is also a half sibling
                    TraceIt.WriteLine("Got person from cache " + id);
                }
                else
                {
                    person = Query<Person>("SELECT * FROM tblIR WHERE IDIR = ? LIMIT 1", id).FirstOrDefault();
                    if (person != null)
                    {
                        personCache[id] = person;
                        TraceIt.WriteLine("Got person " + id);
                    }
                }
            }
            return (person);
        }

        /// <summary>
        /// Looks up by the ID column, not IDIR. Event owners (IDIDOwner), shared vital-event links
        /// and hashtag IndiID values hold this ID. The cache is bypassed, so the returned Person is
        /// a fresh instance.
        /// </summary>
        public Person GetPersonById(int ID)
        {
            Person person = Query<Person>("SELECT * FROM tblIR WHERE ID = ? LIMIT 1", ID).FirstOrDefault();
            return (person);
        }

        public PersonIndexRecord GetPersonIndexRecord(int idir)
        {
            return Query<PersonIndexRecord>("SELECT IDIR, Surname, GivenName, Prefix, Title, Gender, BirthD, DeathD FROM tblIR WHERE IDIR = ? LIMIT 1", idir).FirstOrDefault();
        }
        /// <summary>
        /// Uses "=", which in SQLite compares case-sensitively by default, and checks only
        /// tblIR.Surname, not alternate names.
        /// </summary>
        public bool IsRecordForSurname(string surname)
        {
            var people = Query<Person>("SELECT * FROM tblIR WHERE Surname = ? LIMIT 1", surname);
            return (people.Count() > 0);
        }

        /// <summary>
        /// There is no ORDER BY, so this returns whichever row with IDIR above 0 SQLite yields
        /// first.
        /// </summary>
        public Person GetInitialPerson()
        {
            var person = Query<Person>("SELECT * FROM tblIR WHERE IDIR > 0 LIMIT 1").FirstOrDefault();
            return (person);
        }

        /// <summary>
        /// The IDIR 0 row is a control record: AddPerson stores the next free IDIR in its IDAR
        /// column.
        /// </summary>
        public Person GetDefaultPerson()
        {
            var person = Query<Person>("SELECT * FROM tblIR WHERE IDIR = 0 LIMIT 1").FirstOrDefault();
            return (person);
        }

        /// <summary>
        /// The caller must already have set person.IDIR. The IDIR 0 control row's IDAR is set to
        /// IDIR + 1, so adding person 57 stores 58 as the next free number.
        /// </summary>
        public Person AddPerson(Person person)
        {
            TraceIt.WriteLine("Adding person " + person.IDIR);
            string sql = string.Format("UPDATE tblIR SET IDAR = {0} WHERE IDIR = 0", person.IDIR + 1);
            Execute(sql);

            // See if there is already a record in tblNR for the Surname. If so, then use the one provided
            var rowList = Query<SurnameRecord>("SELECT * FROM tblNR WHERE upper(Surname) = ? LIMIT 1", person.Surname.ToUpper());
            // The comparison is case-insensitive, so a new "smith" takes on the stored spelling
            // "Smith" before anything is written.
            if (rowList.Count() > 0)
                person.Surname = rowList.First().Surname;

            DateTime now = DateTime.Now;
            // Dates are stored as yyyymmdd integers: year*10000 + month*100 + day, so month 3 day
            // 5 adds 305 to the year times 10000. Times are "HH:mm" on a 24-hour clock.
            person.Added = (now.Year * 10000 + now.Month * 100 + now.Day);
            person.Updated = person.Added;
            person.AddedTime = now.ToString("HH:mm");
            person.UpdatedTime = person.AddedTime;
            // A fresh GUID with its hyphens removed, which leaves 32 hex characters.
            person.IntelliShare = Guid.NewGuid().ToString().Replace("-", "");
            person.PPCheck = 1;
            person.PPExclude = "none";
            // The person is cached straight after Insert, so GetPerson returns this same instance
            // afterwards.
            Insert(person);
            personCache[person.IDIR] = person;

            // AddSurname reuses an existing tblNR row (IDNR) or creates one, and AddName then
            // writes the primary name row with OrderX 0 pointing at it.
            int IDNR = AddSurname(person.Surname);
            AddName(person, IDNR);

            return person;
        }

        /// <summary>
        /// Every write of a person that goes through here refreshes Updated and UpdatedTime,
        /// re-caches the instance, and keeps tblNR and the OrderX 0 name row in line with the
        /// person's current name.
        /// </summary>
        public Person UpdatePerson(Person person)
        {
            if (person == null)
            {
                TraceIt.WriteLine("UpdatePerson null");
                return null;
            }
            TraceIt.WriteLine("Updating person " + person.IDIR);
            DateTime now = DateTime.Now;
            person.Updated = now.Year * 10000 + now.Month * 100 + now.Day;
            person.UpdatedTime = now.ToString("HH:mm");
            Update(person);
            personCache[person.IDIR] = person;

            int IDNR = AddSurname(person.Surname);
            UpdateName(person, IDNR);

            return person;
        }

        /// <summary>
        /// The person is loaded before any row is deleted, because DeleteEventLinks needs the
        /// person's ID, which cannot be read once the tblIR row is gone.
        /// </summary>
        public void DeletePerson(int IDIR)
        {
            TraceIt.WriteLine("Deleting person " + IDIR + " and all references");

            // Delete any reference in other tables
            Person deletedPerson = GetPerson(IDIR);
            // Removes every row keyed by this IDIR from the person, media, child, event, bookmark,
            // history, name and to-do tables.
            this.Delete("tblIR", "IDIR", IDIR);
            this.Delete("tblBR", "IDIR", IDIR);
            this.Delete("tblCR", "IDIR", IDIR);            
            this.Delete("tblER", "IDIR", IDIR);
            this.Delete("tblHB", "IDIR", IDIR);
            this.Delete("tblHL", "IDIR", IDIR);
            this.Delete("tblNX", "IDIR", IDIR);
            this.Delete("tblTD", "IDIR", IDIR);

            // Reads the flag from AppContext.DB, the app's current database. deletedPerson is null
            // when no tblIR row existed, and then its event links are left alone.
            if (AppContext.DB.Legacy8Plus && deletedPerson != null)
            {
                // Delete the event links
                DeleteEventLinks(deletedPerson);
            }

            // Delete any marriages with no other spouse or with no children; otherwise just clear this person from them
            List<Couple> deletedCoupleList = new List<Couple>();
            // A couple whose other spouse slot is already 0 goes straight to deletion. Couples
            // that still have another spouse are sorted by which side this person occupies.
            List<Couple> hasHusbandList = new List<Couple>();
            List<Couple> hasWifeList = new List<Couple>();

            foreach (Couple couple in Query<Couple>("SELECT * FROM tblMR WHERE IDIRHusb = ?", IDIR))
            {
                if (couple.IDIRWife == 0)
                    deletedCoupleList.Add(couple);
                else
                    hasHusbandList.Add(couple);
            }

            foreach (Couple couple in Query<Couple>("SELECT * FROM tblMR WHERE IDIRWife = ?", IDIR))
            {
                if (couple.IDIRHusb == 0)
                    deletedCoupleList.Add(couple);
                else
                    hasWifeList.Add(couple);
            }

            // For couples that still have another spouse: with no children the couple is deleted,
            // otherwise only this person's side is blanked so the children keep their remaining
            // parent. For example, a couple with a wife and two children keeps its row with
            // IDIRHusb 0.
            foreach(Couple couple in hasHusbandList)
            {
                List<Child> children;
                if (GetChildren(couple.IDMR, out children).Count == 0)
                {
                    if (!deletedCoupleList.Contains(couple))
                        deletedCoupleList.Add(couple);
                }
                else
                {
                    couple.IDIRHusb = 0;
                    couple.HusbSurname = "";
                    couple.HusbGivenName = "";
                    Update(couple);
                }
            }

            // The same rule for couples where the deleted person is the wife: only the wife fields
            // are cleared when children exist.
            foreach (Couple couple in hasWifeList)
            {
                List<Child> children;
                if (GetChildren(couple.IDMR, out children).Count == 0)
                {
                    if (!deletedCoupleList.Contains(couple))
                        deletedCoupleList.Add(couple);
                }
                else
                {
                    couple.IDIRWife = 0;
                    couple.WifeSurname = "";
                    couple.WifeGivenName = "";
                    Update(couple);
                }
            }

            // Each deleted couple loses its child links, bookmarks and history rows, plus its
            // shared marriage event links on 8+ files, before the couple row itself is removed.
            foreach(Couple couple in deletedCoupleList)
            {
                this.Delete("tblCR", "IDMR", couple.IDMR);
                this.Delete("tblHB", "IDMR", couple.IDMR);
                this.Delete("tblHL", "IDMR", couple.IDMR);
                if (AppContext.DB.Legacy8Plus)
                {
                    DeleteEventLinks(couple);
                }
                base.Delete(couple);

                // Fix any Person records that reference this deleted Couple record and remove the reference
                foreach (var person in Query<Person>("SELECT * FROM tblIR WHERE IDMRParents = ?", couple.IDMR))
                {
                    // Persons whose parents pointed at the removed couple get IDMRParents 0
                    // through UpdatePerson, which also stamps them as updated and re-caches them.
                    person.IDMRParents = 0;
                    UpdatePerson(person);
                }
            }

            // Remove from cache
            if (personCache.ContainsKey(IDIR))
            {
                // Done last so the deleted person, which GetPerson may have cached at the start,
                // does not stay in the cache.
                personCache.Remove(IDIR);
            }

            TraceIt.WriteLine("Deleted person " + IDIR + " and all references");
        }

        public void UnlinkPersonFromParents(Person person)
        {
            // This will have been called after the child is removed
            int IDMR = person.IDMRParents;

            // Default the parents if another marriage exists - this isn't perfect, but there is no obvious "right" answer
            // and will at least result in something reasonable being shown
            var families = GetParents(person);
            // GetParents lists every tblCR family of the person. When there is more than one,
            // IDMRParents moves to the first family that is not the one being left; for example,
            // with families 12 and 15, leaving 12 sets 15. With one or none it becomes 0.
            if (families.Count > 1)
            {
                foreach (Couple family in families)
                {
                    if (family.IDMR != IDMR)
                    {
                        person.IDMRParents = family.IDMR;
                        break;
                    }
                }
            }
            else
            {
                person.IDMRParents = 0;
            }
            UpdatePerson(person);

            // Make someone else the preferred child if appropriate
            List<Child> children = Query<Child>("SELECT * FROM tblCR WHERE IDMR = ? ORDER BY OrderX", IDMR).ToList();
            // Only this person's row in the old family is deleted; the other children are not
            // renumbered.
            byte savepref = 0;
            foreach (Child child in children)
            {
                if (child.IDIR == person.IDIR)
                {
                    savepref = child.PrefChild;
                    Delete(child);
                    // The break straight after Remove stops the foreach, so changing the list
                    // while iterating over it does not throw.
                    children.Remove(child);
                    break;
                }
            }
            // If the removed child was the preferred one (PrefChild 1) and siblings remain, the
            // first remaining child by OrderX becomes preferred.
            if (savepref == 1 && children.Count > 0)
            {
                // Find first child in list to make preferred
                children[0].PrefChild = 1;
                Update(children[0]);
            }
        }

        public void UnlinkPersonFromSpouse(Person person, Couple couple)
        {
            // Both spouses are loaded before the couple is changed, so their IDMRPref values can
            // still be compared with this marriage afterwards.
            Person husband = GetPerson(couple.IDIRHusb);
            Person wife = GetPerson(couple.IDIRWife);
            int IDMR = couple.IDMR;
            List<Child> children;
            // A childless couple row is deleted outright. Otherwise only the side given by the
            // person's Gender is blanked: MALE clears the husband, and any other gender clears the
            // wife.
            if (GetChildren(couple.IDMR, out children).Count == 0)
            {
                // Delete the marriage if no children
                Delete(couple);
            }
            else
            {
                // Leave the spouse blank if children
                if (person.Gender == Person.MALE)
                {
                    couple.IDIRHusb = 0;
                    couple.HusbBirthSD = 0;
                    couple.HusbGivenName = "";
                    couple.HusbSurname = "";
                }
                else
                {
                    couple.IDIRWife = 0;
                    couple.WifeBirthSD = 0;
                    couple.WifeGivenName = "";
                    couple.WifeSurname = "";
                }
                Update(couple);
            }

            // Fix preferred marriage in spouse records
            if (husband != null && husband.IDMRPref == IDMR)
            {
                // Default the preferred marriage if another marriage exists
                // This isn't perfect, but there is no obvious "right" answer and will at least result in something reasonable being shown
                var families = GetMarriages(husband);
                // GetMarriages runs after the delete or update, so the unlinked person no longer
                // shows this marriage. The other spouse still sees it when children kept the row,
                // so families[0] can be the same marriage. With no marriages left, IDMRPref
                // becomes 0.
                if (families.Count > 0)
                {
                    husband.IDMRPref = families[0].IDMR;
                }
                else
                {
                    husband.IDMRPref = 0;
                }
                UpdatePerson(husband);
            }

            // The same reset for the wife, applied separately, so both spouses are handled when
            // both had this as their preferred marriage.
            if (wife != null && wife.IDMRPref == IDMR)
            {
                // Default the preferred marriage if another marriage exists
                // This isn't perfect, but there is no obvious "right" answer and will at least result in something reasonable being shown
                var families = GetMarriages(wife);
                if (families.Count > 0)
                {
                    wife.IDMRPref = families[0].IDMR;
                }
                else
                {
                    wife.IDMRPref = 0;
                }
                UpdatePerson(wife);
            }
        }

        public string GetFsid(Person person)
        {
            // No Version setting means no FSID can be read, so the method returns an empty string.
            string ver = GetSetting("Version");
            if (ver == null)
                return "";
            // Compares the version as text with string.CompareTo, which is culture-aware and not
            // numeric. Versions at or above "7o" keep the FSID in tblFS, older ones in the
            // person's FSID column. Any tblFS error also gives "".
            if (ver.CompareTo("7o") >= 0)
            {
                try
                {
                    FamilySearch fsid = Query<FamilySearch>("SELECT * FROM tblFS WHERE IDIR = ? LIMIT 1", person.IDIR).FirstOrDefault();
                    if (fsid != null)
                        return fsid.FSID;
                }
                catch
                {
                    //No need to do anything
                }
                return "";
            }
            else
            {
                return person.FSID ?? "";
            }
        }

        public void SetFsid(Person person, string fsid)
        {
            // Uses the same text comparison as GetFsid to pick tblFS. Files below "7o" are not
            // changed at all by this method.
            if (GetSetting("Version").CompareTo("7o") >= 0)
            {
                try
                {
                    FamilySearch record = Query<FamilySearch>("SELECT * FROM tblFS WHERE IDIR = ? LIMIT 1", person.IDIR).FirstOrDefault();
                    // There are three cases: no tblFS row and a non-empty value inserts a row; an
                    // empty or null value deletes the row; anything else updates the stored FSID.
                    if (record == null && !string.IsNullOrEmpty(fsid))
                    {
                        // The new row is created with default values, and the following UPDATE
                        // finds it by IDIR = 0 to fill in the person and FSID.
                        Execute("INSERT INTO tblFS DEFAULT VALUES");
                        Execute("UPDATE tblFS SET IDIR = ?, FSID = ? WHERE IDIR = 0", person.IDIR, fsid);
                    }
                    else if (string.IsNullOrEmpty(fsid))
                    {
                        Execute(string.Format("DELETE FROM tblFS WHERE IDIR = {0}", person.IDIR));
                    }
                    else
                    {
                        Execute("UPDATE tblFS SET FSID = ? WHERE IDIR = ?", fsid, person.IDIR);
                    }
                    // The person is written afterwards only to stamp Updated. Any exception in
                    // this block is swallowed.
                    UpdatePerson(person);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Gathers the children of every family the person is a child of, skipping the person.
        /// Someone who is a child of two of those families is added once for each. Ids of 0 or
        /// below return an empty list.
        /// </summary>
        public List<Person> GetSiblings(int id)
        {
            List<Person> siblings = new List<Person>();
            if (id > 0)
            {
                List<Couple> parents = GetParents(GetPerson(id));
                foreach (Couple couple in parents)
                {
                    List<Child> childList;
                    foreach(Person child in GetChildren(couple.IDMR, out childList))
                    {
                        if (child.IDIR != id)
                        {
                            siblings.Add(child);
                        }
                    }
                }
            }
            return (siblings);
        }

        /// <summary>
        /// Builds the key "SURNAME, Given" with only the surname upper-cased, then compares with
        /// the culture-aware CompareTo. Smith/Ann and SMITH/Bob both start "SMITH, ", so the given
        /// name decides. Every reference list below sorts with this.
        /// </summary>
        public static int CompareIndexRecord(PersonIndexRecord x, PersonIndexRecord y)
        {
            StringBuilder name2 = new StringBuilder();
            name2.Append(x.Surname.ToUpper());
            name2.Append(", ");
            name2.Append(x.GivenName);
            StringBuilder name1 = new StringBuilder();
            name1.Append(y.Surname.ToUpper());
            name1.Append(", ");
            name1.Append(y.GivenName);
            return name2.ToString().CompareTo(name1.ToString());
        }

        #region References

        /// <summary>
        /// The idir must belong to an existing person, because the record is filled straight from
        /// the Person that GetPerson returns, whether cached or read from tblIR.
        /// </summary>
        private void AddPersonIndexRecord(List<PersonIndexRecord> personList, int idir)
        {
            Person person = GetPerson(idir);
            PersonIndexRecord pir = new PersonIndexRecord()
            {
                IDIR = idir,
                Surname = person.Surname,
                GivenName = person.GivenName,
                Prefix = person.Prefix,
                Title = person.Title,
                Gender = person.Gender,
                BirthD = person.BirthD,
                DeathD = person.DeathD
            };
            personList.Add(pir);
        }

        /// <summary>
        /// What counts as a reference depends on the address Kind. Mailing addresses match
        /// tblIR.IDAR. Event addresses match the vital-event address columns, events in tblER and
        /// marriages in tblMR. Repository addresses match master sources and to-dos. GetAddress
        /// never returns null, so an unknown idar gets a blank Address and usually an empty list.
        /// </summary>
        public List<PersonIndexRecord> GetPersonAddressReferences(int idar)
        {
            List<int> idirs = new List<int>();

            var address = GetAddress(idar);

            List<Person> people = null;
            // Kinds other than Mailing and Event leave people null, so this first pass adds
            // nothing for them.
            if (address.Kind == (int)Address.AddressKind.Mailing)
            {
                people = Query<Person>("SELECT * FROM tblIR WHERE IDAR = ?", idar).ToList();
            }
            else if (address.Kind == (int)Address.AddressKind.Event)
            {
                people = Query<Person>("SELECT * FROM tblIR WHERE IDARBirth = ? OR IDARChris = ? OR IDARDeath = ? OR IDARBuried = ?", idar, idar, idar, idar).ToList();
            }
            if (people != null)
            {
                foreach (Person person in people)
                {
                    if (!idirs.Contains(person.IDIR))
                    {
                        idirs.Add(person.IDIR);
                    }
                }
            }

            // Only event-kind addresses are searched in tblER and tblMR.
            if (address.Kind == (int)Address.AddressKind.Event)
            {
                // This will find people whose attributes are at this location
                var allEvents = Query<Event>("SELECT * FROM tblER WHERE IDAR = ?", idar).ToList();
                foreach (Event evt in allEvents)
                {
                    // For IDType 20 the event's IDIR is a marriage IDMR, so both spouses are
                    // added. On 8+ files individual events name their owner by tblIR.ID in
                    // IDIDOwner, which is converted to IDIR. On older files IDIR is the person
                    // directly.
                    if (evt.IDType == (int)EventIdType.Marriage)
                    {
                        // This is a marriage
                        Couple couple = GetMarriage(evt.IDIR);
                        if (couple != null)
                        {
                            if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                            {
                                idirs.Add(couple.IDIRHusb);
                            }
                            if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                            {
                                idirs.Add(couple.IDIRWife);
                            }
                        }
                    }
                    else if (AppContext.DB.Legacy8Plus)
                    {
                        // This is an individual event link
                        if (evt.IDType == (int)EventIdType.Individual)
                        {
                            // A missing owner or an owner with IDIR 0 is skipped. On 8+ files,
                            // event types other than 0 and 20 add nobody.
                            Person person = GetPersonById(evt.IDIDOwner);
                            if (person != null && person.IDIR != 0 && !idirs.Contains(person.IDIR))
                            {
                                idirs.Add(person.IDIR);
                            }
                        }
                    }
                    else
                    {
                        // This is an individual event
                        if (evt != null && !idirs.Contains(evt.IDIR))
                        {
                            idirs.Add(evt.IDIR);
                        }
                    }
                }

                // This will find people whose marriages are at this location
                var allMarriageEvents = Query<Couple>("SELECT * FROM tblMR WHERE IDAR = ?", idar).ToList();
                // Marriages whose own address column points here add both spouses; a spouse slot
                // of 0 is skipped.
                foreach (Couple couple in allMarriageEvents)
                {
                    if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                    {
                        idirs.Add(couple.IDIRHusb);
                    }
                    if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                    {
                        idirs.Add(couple.IDIRWife);
                    }
                }
            }

            // Repositories are referenced by master sources and to-dos
            if (address.Kind == (int)Address.AddressKind.Repository)
            {
                // A repository reaches people only through its master sources: each one is passed
                // to GetPersonSourceReferences, which adds into the same idirs list, so duplicates
                // stay excluded.
                var allMasterSources = Query<MasterSource>("SELECT * FROM tblSR WHERE IDAR = ?", idar).ToList();
                foreach (MasterSource masterSource in allMasterSources)
                {
                    int idsr = masterSource.IDSR;
                    GetPersonSourceReferences(idsr, idirs);
                }

                // To-dos with IDIR 0 are not tied to a person and are skipped.
                var allToDoAddresses = Query<ToDo>("SELECT * FROM tblTD WHERE IDAR = ?", idar).ToList();
                foreach (ToDo toDo in allToDoAddresses)
                {
                    if (toDo.IDIR > 0 && !idirs.Contains(toDo.IDIR))
                    {
                        idirs.Add(toDo.IDIR);
                    }
                }
            }


            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (var idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            // Sorted by CompareIndexRecord, surname first and then given name, whatever order the
            // ids were found in.
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        // If we are using a Location referenced by an event, then we don't know if this event was added by a person (birth, etc.) or a marriage
        public List<PersonIndexRecord> GetPersonLocationReferences(int idlr)
        {
            List<int> idirs = new List<int>();
            // The first pass covers the four vital-event location columns on tblIR.
            List<PersonId> personIds = Query<PersonId>("select IDIR from tblIR where (IDLRBirth = ? or IDLRChris = ? or IDLRDeath = ? or IDLRBuried = ?)", idlr, idlr, idlr, idlr);
            foreach (var personId in personIds)
            {
                if (!idirs.Contains(personId.IDIR))
                {
                    idirs.Add(personId.IDIR);
                }
            }

            string query;
            // On 8+ files a marriage reaches an event through tblEX links of IDERType 20; older
            // files store IDType 20 directly on tblER. Either way the query returns marriage ids,
            // and each couple adds both spouses.
            if (AppContext.DB.Legacy8Plus)
            {
                query = "select distinct tblMR.IDMR from tblMR join tblEX on tblEX.IDIR = tblMR.IDMR and tblEX.IDERType = 20 join tblER on tblER.IDER = tblEX.IDER where tblER.IDLREvent = ?";
            }
            else
            {
                query = "select distinct tblMR.IDMR from tblMR join tblER on tblER.IDIR = tblMR.IDMR and tblER.IDType = 20  where tblER.IDLREvent = ?";
            }
            foreach (var marriageId in Query<MarriageId>(query, idlr))
            {
                Couple couple = GetMarriage(marriageId.IDMR);
                if (couple != null)
                {
                    if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                    {
                        idirs.Add(couple.IDIRHusb);
                    }
                    if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                    {
                        idirs.Add(couple.IDIRWife);
                    }
                }
            }
            // The same split for individual events: tblEX links of IDERType 0 on 8+ files, or
            // tblER rows of IDType 0 on older ones.
            if (AppContext.DB.Legacy8Plus)
            {
                query = "select distinct tblIR.IDIR from tblIR join tblEX on tblEX.IDIR = tblIR.IDIR and tblEX.IDERType = 0 join tblER on tblER.IDER = tblEX.IDER where tblER.IDLREvent = ?";
            }
            else
            {
                query = "select distinct tblIR.IDIR from tblIR join tblER on tblER.IDIR = tblIR.IDIR and tblER.IDType = 0  where tblER.IDLREvent = ?";
            }
            List<PersonId> eventPersonIds = Query<PersonId>(query, idlr);
            personIds.AddRange(eventPersonIds);

            foreach (var personId in eventPersonIds)
            {
                if (personId != null && !idirs.Contains(personId.IDIR))
                {
                    idirs.Add(personId.IDIR);
                }
            }

            // Marriages whose own marriage-location column is this location.
            var allMarriageEvents = Query<Couple>("SELECT * FROM tblMR WHERE IDLRMar = ?", idlr).ToList();
            foreach (var couple in allMarriageEvents)
            {
                if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                {
                    idirs.Add(couple.IDIRHusb);
                }
                if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                {
                    idirs.Add(couple.IDIRWife);
                }
            }

            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            // Each collected IDIR appears once, because every add checks Contains first.
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// Finds every master source of this source type and gathers the people behind their detail
        /// sources into one de-duplicated list.
        /// </summary>
        public List<PersonIndexRecord> GetPersonSourceTypeReferences(int idst)
        {
            List<int> idirs = new List<int>();
            var rows = Query<MasterSource>("SELECT * FROM tblSR WHERE IDST = ?", idst);
            foreach (var masterSource in rows.ToList())
            {
                int idsr = masterSource.IDSR;
                GetPersonSourceReferences(idsr, idirs);
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// The public form starts an empty id list, fills it through the private overload, and
        /// returns sorted index records.
        /// </summary>
        public List<PersonIndexRecord> GetPersonSourceReferences(int idsr)
        {
            List<int> idirs = new List<int>();
            GetPersonSourceReferences(idsr, idirs);
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        private void GetPersonSourceReferences(int idsr, List<int> idirs)
        {
            // Results are added into the caller's list without duplicates, so several master
            // sources can share one list.
            var sources = Query<DetailSource>("SELECT * FROM tblSX WHERE IDSR = ?", idsr);
            foreach (var source in sources.ToList())
            {
                // Each source row has its own try, so one row that fails to resolve is logged and
                // the rest are still processed.
                try
                {
                    // Types 0 to 9 (Unspecified through DeathCause) belong to the person directly,
                    // so, for example, a GeneralNotes source with IDIME 42 adds person 42.
                    if (source.Type <= (int)IdType.DeathCause || (AppContext.AppSettings.Lds && (source.Type == (int)IdType.LDSBaptism || source.Type == (int)IdType.LDSEndowment || source.Type == (int)IdType.LDSConfirmation || source.Type == (int)IdType.LDSInitiatory)))
                    {
                        // This is an individual source
                        if (!idirs.Contains(source.IDIME))
                        {
                            idirs.Add(source.IDIME);
                        }
                    }
                    else if (source.Type == (int)IdType.AltName)
                    {
                        // An alternate-name source points at a name row; its IDIR gives the
                        // person.
                        NameRecord nameRecord = GetName(source.IDIME);
                        if (nameRecord != null)
                        {
                            if (!idirs.Contains(nameRecord.IDIR))
                            {
                                idirs.Add(nameRecord.IDIR);
                            }
                        }
                    }
                    else if (source.Type == (int)IdType.Status || source.Type == (int)IdType.RelationToFather || source.Type == (int)IdType.RelationToMother || (AppContext.AppSettings.Lds && source.Type == (int)IdType.LDSSealedToParents))
                    {
                        // Child-status and parent-relation sources point at a tblCR row; its IDIR
                        // is the child.
                        Child child = GetChild(source.IDIME);
                        if (child != null)
                        {
                            if (!idirs.Contains(child.IDIR))
                            {
                                idirs.Add(child.IDIR);
                            }
                        }
                    }
                    else if (source.Type == (int)IdType.NeverMarried || source.Type == (int)IdType.Marriage || source.Type == (int)IdType.MarriageNote || source.Type == (int)IdType.DidNotMarry || source.Type == (int)IdType.HadNoChildren || (AppContext.AppSettings.Lds && source.Type == (int)IdType.LDSSealedToSpouse))
                    {
                        // A couple
                        Couple marriage = GetMarriage(source.IDIME);
                        // Marriage-type sources add both spouses of the couple; a spouse slot of 0
                        // is skipped.
                        if (marriage != null)
                        {
                            if (marriage.IDIRHusb > 0 && !idirs.Contains(marriage.IDIRHusb))
                            {
                                idirs.Add(marriage.IDIRHusb);
                            }
                            if (marriage.IDIRWife > 0 && !idirs.Contains(marriage.IDIRWife))
                            {
                                idirs.Add(marriage.IDIRWife);
                            }
                        }
                    }
                    else if (source.Type == (int)IdType.IndividualEvent)
                    {
                        // GetEvent returns a blank Event rather than null for a missing row. On 8+
                        // files only individual events are resolved, through their owner's ID.
                        Event itemEvent = GetEvent(source.IDIME);
                        // On older files the event's IDIR is added directly.
                        if (AppContext.DB.Legacy8Plus)
                        {
                            if (itemEvent != null)
                            {
                                if (itemEvent.IDType == (int)EventIdType.Individual)
                                {
                                    Person person = GetPersonById(itemEvent.IDIDOwner);
                                    if (person != null)
                                    {
                                        if (person.IDIR != 0)
                                        {
                                            if (!idirs.Contains(person.IDIR))
                                            {
                                                idirs.Add(person.IDIR);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (itemEvent != null && !idirs.Contains(itemEvent.IDIR))
                            {
                                idirs.Add(itemEvent.IDIR);
                            }
                        }
                    }
                    else if (source.Type == (int)IdType.MarriageEvent)
                    {
                        Event itemEvent = GetEvent(source.IDIME);
                        if (itemEvent != null)
                        {
                            // For a marriage event, the event's IDIR holds the couple's IDMR, so
                            // both spouses are added.
                            int idmr = itemEvent.IDIR;
                            Couple couple = GetMarriage(idmr);
                            if (couple != null)
                            {
                                if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                                {
                                    idirs.Add(couple.IDIRHusb);
                                }
                                if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                                {
                                    idirs.Add(couple.IDIRWife);
                                }
                            }
                        }
                    }
                    else if (source.Type == (int)IdType.ToDo)
                    {
                        // ToDo
                        ToDo todo = GetToDo(source.IDIME);
                        if (todo != null)
                        {
                            if (!idirs.Contains(todo.IDIR))
                            {
                                idirs.Add(todo.IDIR);
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    TraceIt.WriteException(ex);
                }
            }
        }

        /// <summary>
        /// Every event of this event type is classified the same way as in
        /// GetPersonAddressReferences: marriage events add both spouses, individual events add
        /// their owner (by ID on 8+ files, by IDIR otherwise).
        /// </summary>
        public List<PersonIndexRecord> GetPersonEventTypeReferences(int idet)
        {
            List<int> idirs = new List<int>();
            var rows = Query<Event>("SELECT * FROM tblER WHERE IDET = ?", idet).ToList();
            foreach (var itemEvent in rows)
            {
                if (itemEvent.IDType == (int)EventIdType.Marriage)
                {
                    int idmr = itemEvent.IDIR;
                    Couple couple = GetMarriage(idmr);
                    if (couple != null)
                    {
                        if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                        {
                            idirs.Add(couple.IDIRHusb);
                        }
                        if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                        {
                            idirs.Add(couple.IDIRWife);
                        }
                    }
                }
                else if (AppContext.DB.Legacy8Plus)
                {
                    if (itemEvent.IDType == (int)EventIdType.Individual)
                    {
                        Person person = GetPersonById(itemEvent.IDIDOwner);
                        if (person != null && person.IDIR != 0)
                        {
                            if (!idirs.Contains(person.IDIR))
                            {
                                idirs.Add(person.IDIR);
                            }
                        }
                    }
                }
                else
                {
                    if (itemEvent != null && !idirs.Contains(itemEvent.IDIR))
                    {
                        idirs.Add(itemEvent.IDIR);
                    }
                }
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// Every couple with this marriage status adds both spouses; spouse slots of 0 are skipped.
        /// </summary>
        public List<PersonIndexRecord> GetPersonMarriageStatusReferences(int idms)
        {
            List<int> idirs = new List<int>();
            var rows = Query<Couple>("SELECT * FROM tblMR WHERE IDMS = ?", idms).ToList();
            foreach (var couple in rows)
            {
                if (couple.IDIRHusb > 0 && !idirs.Contains(couple.IDIRHusb))
                {
                    idirs.Add(couple.IDIRHusb);
                }
                if (couple.IDIRWife > 0 && !idirs.Contains(couple.IDIRWife))
                {
                    idirs.Add(couple.IDIRWife);
                }
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// Every child link with this child status adds the child, once per person even when the
        /// person has several such links.
        /// </summary>
        public List<PersonIndexRecord> GetPersonChildStatusReferences(int idcs)
        {
            List<int> idirs = new List<int>();
            var rows = Query<Child>("SELECT * FROM tblCR WHERE IDCS = ?", idcs).ToList();
            foreach (var child in rows)
            {
                if (!idirs.Contains(child.IDIR))
                {
                    idirs.Add(child.IDIR);
                }
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// A child counts if either its father relation (IDCPDad) or its mother relation (IDCPMom)
        /// uses this relationship type.
        /// </summary>
        public List<PersonIndexRecord> GetPersonCPRelationshipReferences(int idcp)
        {
            List<int> idirs = new List<int>();
            var rows = Query<Child>("SELECT * FROM tblCR WHERE IDCPDad = ? OR IDCPMom = ?", idcp, idcp).ToList();
            foreach (var child in rows)
            {
                if (!idirs.Contains(child.IDIR))
                {
                    idirs.Add(child.IDIR);
                }
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// IDIR &gt; 0 skips to-dos that are not tied to a person.
        /// </summary>
        public List<PersonIndexRecord> GetPersonToDoCategoryReferences(int idtc)
        {
            List<int> idirs = new List<int>();
            var rows = Query<ToDo>("SELECT * FROM tblTD WHERE IDTC = ?", idtc).ToList();
            foreach (var todo in rows)
            {
                if (todo.IDIR > 0 && !idirs.Contains(todo.IDIR))
                {
                    idirs.Add(todo.IDIR);
                }
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        /// <summary>
        /// Same as the category version, keyed on the to-do locality (IDTL) instead.
        /// </summary>
        public List<PersonIndexRecord> GetPersonToDoLocalityReferences(int idtl)
        {
            List<int> idirs = new List<int>();
            var rows = Query<ToDo>("SELECT * FROM tblTD WHERE IDTL = ?", idtl).ToList();
            foreach (var todo in rows)
            {
                if (todo.IDIR > 0 && !idirs.Contains(todo.IDIR))
                {
                    idirs.Add(todo.IDIR);
                }
            }
            List<PersonIndexRecord> personRecords = new List<PersonIndexRecord>();
            foreach (int idir in idirs)
            {
                AddPersonIndexRecord(personRecords, idir);
            }
            personRecords.Sort(CompareIndexRecord);
            return personRecords;
        }

        public List<PersonIndexRecord> GetPersonsByHashtags(List<Hashtag> hashtags)
        {
            List<int> ids = new List<int>();

            // First get the list of GPIDs
            List<HashtagLinkage> list = new List<HashtagLinkage>();
            foreach (var tag in hashtags)
            {
                // Collects the tblGX link rows for every requested hashtag before resolving any
                // person, so a person tagged with several of them is handled once.
                list.AddRange(Query<HashtagLinkage>("SELECT * FROM tblGX WHERE IDGP = ?", tag.IDGP));
            }
            foreach (var tag in list)
            {
                // IndiID holds the person's tblIR.ID rather than IDIR, which is why it is
                // converted through GetPersonById below.
                if (tag.IndiID > 0 && !ids.Contains(tag.IndiID))
                {
                    ids.Add(tag.IndiID);
                }
            }

            // Now turn it into a list of person records
            List<PersonIndexRecord> personList = new List<PersonIndexRecord>();
            foreach (int id in ids)
            {
                // The row ID is turned into an IDIR, which AddPersonIndexRecord then loads again
                // through GetPerson.
                Person person = GetPersonById(id);
                AddPersonIndexRecord(personList, person.IDIR);
            }
            personList.Sort(CompareIndexRecord);
            return personList;
        }

        /// <summary>
        /// Counts link rows in tblGX, one per tagged record.
        /// </summary>
        public int GetHashtagReferenceCount(Hashtag hashtag)
        {
            List<HashtagLinkage> hashtags = Query<HashtagLinkage>("SELECT * FROM tblGX WHERE IDGP = ?", hashtag.IDGP);
            return hashtags.Count;
        }
        #endregion

        #region RIN and public key storage

        /// <summary>
        /// Reads the single Value stored for this (Kind, ID) pair in tblIV, or null when there is
        /// no row.
        /// </summary>
        public string GetIndividualValue(int kind, int id)
        {
            IndividualValue iv = Query<IndividualValue>("SELECT Value FROM tblIV WHERE Kind = ? AND ID = ? LIMIT 1", kind, id).FirstOrDefault();
            if (iv != null)
            {
                return iv.Value;
            }
            return null;
        }

        /// <summary>
        /// Insert or update decided by a lookup first. A row whose stored Value is null reads as
        /// absent in GetIndividualValue, so the Insert path is taken for it.
        /// </summary>
        public void SetIndividualValue(byte kind, int id, string value)
        {
            var iv = new IndividualValue() { Kind = kind, ID = id, Value = value };
            if (GetIndividualValue(kind, id) == null)
            {
                Insert(iv);
            }
            else
            {
                Update(iv);
            }
        }
        #endregion

        #region Surnames

        /// <summary>
        /// The filter is applied through the person's Gender, while surnames come from all name
        /// records, alternate names included. DISTINCT in SQL is case-sensitive, so "Smith" and
        /// "SMITH" are both returned; sorting then happens in memory, ordinally and ignoring case.
        /// </summary>
        public List<string> GetSurnames(PersonFilter filter)
        {
            StringBuilder query = new StringBuilder();
            query.Append("select distinct tblNX.Surname from tblNX join tblIR on tblNX.IDIR = tblIR.IDIR where tblNX.Surname != ''");
            if (filter == PersonFilter.Male)
            {
                query.Append(" and (tblIR.Gender = 0 OR tblIR.Gender = 2)");
            }
            else if (filter == PersonFilter.Female)
            {
                query.Append(" and (tblIR.Gender = 1 OR tblIR.Gender = 2)");
            }
            var nameRecords = Query<NameRecord>(query.ToString()).ToList();
            List<string> surnames = new List<string>();
            foreach (var name in nameRecords)
                surnames.Add(name.Surname);
            // Sorted in memory, so the order does not depend on SQLite's collation.
            surnames.Sort(new Comparison<string>((x, y) => (string.Compare(x, y, StringComparison.OrdinalIgnoreCase))));
            return (surnames);
        }

        public List<SurnameRecord> GetSurnameRecords()
        {
            List<SurnameRecord> surnames = Query<SurnameRecord>("SELECT * FROM tblNR").ToList();
            surnames.Sort(new Comparison<SurnameRecord>((x, y) => (string.Compare(x.Surname, y.Surname, StringComparison.OrdinalIgnoreCase))));
            return (surnames);
        }

        public int AddSurname(string surname)
        {
            // Check for duplicates, because by removing the UNIQUE attribute on the column, SQLite no longer guarantees that there aren't
            var rows = Query<SurnameRecord>("SELECT * FROM tblNR WHERE upper(Surname) = ? LIMIT 1", surname.ToUpper());
            // When an existing spelling matches case-insensitively, its IDNR is reused and no new
            // row is written.
            if (rows.Count() > 0)
            {
                return rows.ToArray()[0].IDNR;
            }

            var record = new SurnameRecord();
            record.Surname = surname;
            Insert(record);
            // IDNR is read from the record after Insert, which fills it in for the new row.
            return record.IDNR;
        }

        /// <summary>
        /// The rename matches the old surname case-insensitively across name rows, persons and the
        /// surname copies on couples. UpdatePerson also calls AddSurname with the new name, so
        /// tblNR gains the new spelling while the old tblNR row is left in place.
        /// </summary>
        public void UpdateSurname(string oldSurname, string newSurname)
        {
            // Update name records
            var rows = Query<NameRecord>("SELECT * FROM tblNX WHERE upper(Surname) = ?", oldSurname.ToUpper());
            foreach (NameRecord nameRecord in rows.ToList())
            {
                nameRecord.Surname = newSurname;
                Update(nameRecord);
            }
            // Update the Person records
            var people = Query<Person>("SELECT * FROM tblIR WHERE upper(Surname) = ?", oldSurname.ToUpper());
            foreach (Person person in people.ToList())
            {
                person.Surname = newSurname;
                UpdatePerson(person);
            }
            // Update any Marriages that have the current name
            var couples = Query<Couple>("SELECT * FROM tblMR WHERE upper(HusbSurname) = ? OR upper(WifeSurname) = ?", oldSurname.ToUpper(), oldSurname.ToUpper());
            foreach (Couple couple in couples.ToList())
            {
                // Each side of a couple is checked separately, so a couple where both spouses had
                // the old surname gets both sides renamed.
                if (couple.HusbSurname.ToUpper() == oldSurname.ToUpper())
                {
                    couple.HusbSurname = newSurname;
                }
                if (couple.WifeSurname.ToUpper() == oldSurname.ToUpper())
                {
                    couple.WifeSurname = newSurname;
                }
                Update(couple);
            }
        }
        #endregion

        #region Names
        /// <summary>
        /// Writes the primary name row (OrderX 0) for the person, copying the name fields and
        /// linking it to the surname row IDNR.
        /// </summary>
        public void AddName(Person person, int IDNR)
        {
            NameRecord newName = new NameRecord() { IDNR = IDNR, IDIR = person.IDIR, OrderX = 0 };
            newName.Surname = person.Surname;
            newName.SoundsLike = person.SoundsLike;
            newName.GivenName = person.GivenName;
            newName.Prefix = person.Prefix;
            newName.Title = person.Title;
            Insert(newName);
        }

        /// <summary>
        /// Only the first OrderX 0 row is refreshed. If the person has none, nothing is written and
        /// no row is created.
        /// </summary>
        public void UpdateName(Person person, int IDNR)
        {
            // Get existing name first in case there was more than one
            var rows = Query<NameRecord>("SELECT * FROM tblNX WHERE IDIR = ? AND OrderX = 0 LIMIT 1", person.IDIR);
            if (rows.Count() == 0)
            {
                return;
            }
            NameRecord updateName = rows.ToArray()[0];
            updateName.Surname = person.Surname;
            updateName.SoundsLike = person.SoundsLike;
            updateName.GivenName = person.GivenName;
            updateName.Prefix = person.Prefix;
            updateName.Title = person.Title;
            Update(updateName);
        }

        public NameRecord GetName(int IDNX)
        {
            var rows = Query<NameRecord>("SELECT * FROM tblNX WHERE IDNX = ? LIMIT 1", IDNX);
            if (rows.Count() == 0)
            {
                return null;
            }
            return rows.First();
        }

        public List<NameRecord> GetNames(int IDIR, bool includeMarriedNames)
        {
            List<NameRecord> names = Query<NameRecord>("SELECT * FROM tblNX WHERE IDIR = ? ORDER BY OrderX", IDIR).ToList();
            if (!includeMarriedNames)
            {
                // Rows come sorted by OrderX, so married names (negative OrderX) sit at the front
                // and are dropped from there. For orders -1, 0, 1 the result keeps 0 and 1.
                while (names.Count > 0 && names[0].OrderX < 0)
                {
                    names.RemoveAt(0);
                }
            }
            return names;
        }

        public List<NameRecord> GetNames(string surname, PersonFilter filter)
        {
            string where = "";
            // This filter reads Gender from tblNX and matches one value only (0 or 1), unlike the
            // "or 2" rule used elsewhere.
            if (filter == PersonFilter.Male)
            {
                where = " WHERE Gender = 0";
            }
            else if (filter == PersonFilter.Female)
            {
                where = " WHERE Gender = 1";
            }
            string stmt;
            // An empty or null surname lists every name row ordered by surname then given name;
            // otherwise only exact surname matches are returned, ordered by given name.
            if (string.IsNullOrEmpty(surname))
            {
                stmt = "SELECT * FROM tblNX" + where + " ORDER BY upper(Surname), upper(GivenName)";
            }
            else
            {
                // WHERE or AND is chosen according to whether a gender clause came first.
                stmt = "SELECT * FROM tblNX" + where + (where.Length == 0 ? " WHERE" : " AND") + " Surname = ? ORDER BY upper(GivenName)";
            }
            return Query<NameRecord>(stmt, surname).ToList();
        }

        public NameRecord NewNameRecord()
        {
            return this.InsertDefault<NameRecord>();
        }
        #endregion

        #region Marriages
        public Families.Data.Couple GetMarriage(Person person)
        {
            Couple couple = null;
            
            if (person == null)
            {
                couple = null;
            }
            else
            {
                TraceIt.WriteLine("Getting marriage for person " + person.IDIR);
                // A nonzero IDMRPref returns the stored couple, which is null if that row is
                // missing. Zero returns a new, unsaved Couple built from the person.
                if (person.IDMRPref != 0)
                {
                    couple = GetMarriage(person.IDMRPref);
                }
                else
                {
                    couple = new Couple(person);
                }
            }
            return (couple);
        }

        public Families.Data.Couple GetMarriage(int marriageId)
        {
            if (marriageId == 0)
            {
                return (null);
            }
            else
            {
                TraceIt.WriteLine("Getting marriage " + marriageId);
                // Uses sqlite-net's Table query, which turns the Where lambda into SQL, and gives
                // null when no couple has that IDMR.
                return Table<Couple>().Where(i => i.IDMR == marriageId).FirstOrDefault();
            }
        }


        /// <summary>
        /// Looks up by the row ID column. Shared marriage-event links and event owners refer to
        /// couples this way.
        /// </summary>
        public Families.Data.Couple GetMarriageById(int id)
        {
            var marriage = Query<Couple>("SELECT * FROM tblMR WHERE ID = ? LIMIT 1", id).FirstOrDefault();
            return (marriage);
        }

        public Families.Data.Couple GetDefaultMarriage()
        {
            var couple = Query<Couple>("SELECT * FROM tblMR WHERE IDMR = 0 LIMIT 1").FirstOrDefault();
            if (couple != null)
            {
                // The IDMR 0 control row is returned rewritten in memory only, as a template for a
                // new marriage: ID 0, IDMR set to the next free number read from IDTRSeal, and
                // IDTRSeal set to 1. Nothing is written back here.
                couple.ID = 0;
                couple.IDMR = couple.IDTRSeal;
                couple.IDTRSeal = 1;
            }
            return (couple);
        }

        public List<Families.Data.Couple> GetMarriages(Person person)
        {
            List<Couple> families = new List<Couple>();
            if (person != null)
            {
                TraceIt.WriteLine("Getting marriages for " + person.IDIR);
                // Below LegacyVersion 9, including Gedcom files where LegacyVersion stays 0, the
                // Gender picks the side, and NO_GENDER gives an empty list. From 9 on,
                // husband-side marriages come first and wife-side ones follow, each in its own
                // order.
                if (LegacyVersion < 9)
                {
                    if (person.Gender != Person.NO_GENDER)
                    {
                        if (person.Gender == Person.MALE)
                        {
                            families = Query<Couple>("SELECT * FROM tblMR WHERE IDIRHusb = ? ORDER BY HusbOrder", person.IDIR).ToList();
                        }
                        else
                        {
                            families = Query<Couple>("SELECT * FROM tblMR WHERE IDIRWife = ? ORDER BY WifeOrder", person.IDIR).ToList();
                        }
                    }
                }
                else
                {
                    // Have to search both sides to handle people with an unknown gender
                    families.AddRange(Query<Couple>("SELECT * FROM tblMR WHERE IDIRHusb = ? ORDER BY HusbOrder", person.IDIR).ToList());
                    families.AddRange(Query<Couple>("SELECT * FROM tblMR WHERE IDIRWife = ? ORDER BY WifeOrder", person.IDIR).ToList());
                }
            }
            return (families);
        }

        // Occasionally there will happen to be duplicate partner orders, so make sure of the order
        public void AdjustCoupleOrders(Couple couple)
        {
            // Renumbers one spouse's marriages to 0, 1, 2, … in their current order, so husband
            // orders 0, 2, 2 become 0, 1, 2. Only rows whose order changes are written. The passed
            // couple object is updated as well, since it may be a different instance from the one
            // read here.
            try
            {
                Person husband = GetPerson(couple.IDIRHusb);
                if (husband != null)
                {                    
                    var couples = Query<Couple>("SELECT * FROM tblMR WHERE IDIRHusb = ? ORDER BY HusbOrder", husband.IDIR).ToList();
                    int order = 0;
                    foreach (Couple thisCouple in couples)
                    {
                        // A null married surname on the other side is replaced with "" before the
                        // write. Each side runs in its own try, and failures are ignored.
                        if (thisCouple.HusbOrder != order)
                        {
                            thisCouple.HusbOrder = order;
                            // Replace a null married surname with an empty one
                            if (thisCouple.WifeMarrSurname == null)
                            {
                                thisCouple.WifeMarrSurname = "";
                            }
                            Update(thisCouple);
                            if (couple.IDMR == thisCouple.IDMR)
                            {
                                couple.HusbOrder = order;
                            }
                        }
                        order++;
                    }
                }
            }
            catch
            {
                // No need to do anything
            }

            // The same renumbering for the wife's marriages, using WifeOrder and clearing a null
            // HusbMarrSurname.
            try
            {
                Person wife = GetPerson(couple.IDIRWife);
                if (wife != null)
                {
                    var couples = Query<Couple>("SELECT * FROM tblMR WHERE IDIRWife = ? ORDER BY WifeOrder", wife.IDIR).ToList();
                    int order = 0;
                    foreach (Couple thisCouple in couples)
                    {
                        if (thisCouple.WifeOrder != order)
                        {
                            thisCouple.WifeOrder = order;
                            if (thisCouple.HusbMarrSurname == null)
                            {
                                thisCouple.HusbMarrSurname = "";
                            }
                            Update(thisCouple);
                            if (couple.IDMR == thisCouple.IDMR)
                            {
                                couple.WifeOrder = order;
                            }
                        }
                        order++;
                    }
                }
            }
            catch (Exception)
            {
                // No need to do anything
            }
        }

        /// <summary>
        /// The caller must set couple.IDMR beforehand, as GetDefaultMarriage does. Any IDMS the
        /// caller set is replaced with 1 before the insert.
        /// </summary>
        public Families.Data.Couple AddMarriage(Families.Data.Couple couple)
        {
            TraceIt.WriteLine("Adding marriage " + couple.IDMS);
            // The couple row with IDMR 0 keeps the next free marriage number in IDTRSeal.
            // GetDefaultMarriage reads it back, so adding marriage 10 stores 11.
            string sql = string.Format("UPDATE tblMR SET IDTRSeal = {0} WHERE IDMR = 0", (couple.IDMR + 1));
            Execute(sql);
            DateTime now = DateTime.Now;
            couple.Added = (now.Year * 10000 + now.Month * 100 + now.Day);
            couple.Updated = couple.Added;
            couple.AddedTime = now.ToString("HH:mm");
            couple.UpdatedTime = couple.AddedTime;
            // Default to blank marriage status to be compatible with v8 which expects all marriages to have one
            // Index 1 is the blank one
            couple.IDMS = 1;
            Insert(couple);
            return (couple);
        }

        /// <summary>
        /// Stamps Updated and UpdatedTime in the same yyyymmdd and HH:mm form as UpdatePerson, then
        /// writes the couple.
        /// </summary>
        public Families.Data.Couple UpdateMarriage(Families.Data.Couple couple)
        {
            TraceIt.WriteLine("Updating marriage " + couple.IDMS);
            DateTime now = DateTime.Now;
            couple.Updated = now.Year * 10000 + now.Month * 100 + now.Day;
            couple.UpdatedTime = now.ToString("HH:mm");
            Update(couple);
            return (couple);
        }

        /// <summary>
        /// The person must exist, since their Gender is read straight away. FEMALE fills the wife
        /// side; any other gender fills the husband side.
        /// </summary>
        public Couple AddPersonToMarriage(int IDMR, int IDIR)
        {
            TraceIt.WriteLine("Adding person " + IDIR + " to marriage " + IDMR);
            Person person = GetPerson(IDIR);
            Couple couple = GetMarriage(IDMR);
            if (couple == null)
            {
                TraceIt.WriteLine("Couple = null for marriage " + IDMR);
                return null;
            }
            Person oldSpouse;
            Person newSpouse;

            // Despite their names, newSpouse always ends up as the wife and oldSpouse as the
            // husband of the couple.
            if (person.Gender == Person.FEMALE)
            {
                newSpouse = person;
                oldSpouse = GetPerson(couple.IDIRHusb);
                couple.IDIRWife = IDIR;
                couple.WifeSurname = person.Surname;
                couple.WifeGivenName = person.GivenName;
            }
            else
            {
                oldSpouse = person;
                newSpouse = GetPerson(couple.IDIRWife);
                couple.IDIRHusb = IDIR;
                couple.HusbSurname = person.Surname;
                couple.HusbGivenName = person.GivenName;
            }
            // The couple's name copies come from the person's current name.
            Update(couple);

            // Update spouse preferred ids if they exist
            if (oldSpouse != null)
            {
                // Both spouses get this couple as their preferred marriage. They are written with
                // a plain Update, not UpdatePerson, so no timestamp changes; the instances come
                // from GetPerson, so the cache already holds the change.
                oldSpouse.IDMRPref = couple.IDMR;
                Update(oldSpouse);
            }
            if (newSpouse != null)
            {
                newSpouse.IDMRPref = couple.IDMR;
                Update(newSpouse);
            }
            return (couple);
        }

        public void UpdateMarriageName(Person person)
        {
            List<Couple> couples = GetMarriages(person);
            foreach(Couple couple in couples)
            {
                // This updates the marriage copy of the name and not the actual person name
                bool updateCouple = false;

                // Both sides are checked separately, and the couple is written only if some copied
                // name differs.
                if (couple.IDIRHusb == person.IDIR)
                {
                    if (couple.HusbGivenName != person.GivenName)
                    {
                        couple.HusbGivenName = person.GivenName;
                        updateCouple = true;
                    }
                    if (couple.HusbSurname != person.Surname)
                    {
                        couple.HusbSurname = person.Surname;
                        updateCouple = true;
                    }
                }
                if (couple.IDIRWife == person.IDIR)
                {
                    if (couple.WifeGivenName != person.GivenName)
                    {
                        couple.WifeGivenName = person.GivenName;
                        updateCouple = true;
                    }
                    if (couple.WifeSurname != person.Surname)
                    {
                        couple.WifeSurname = person.Surname;
                        updateCouple = true;
                    }
                }
                if (updateCouple)
                {
                    UpdateMarriage(couple);
                    // If the UI's current couple is this marriage, it is replaced with the
                    // refreshed object so the screen shows the new names.
                    if (AppContext.CurrentCouple.IDMR == couple.IDMR)
                    {
                        AppContext.CurrentCouple = couple;
                    }
                }
            }
        }
        #endregion

        #region Parents and Children
        public List<Families.Data.Couple> GetParents(Person person)
        {
            TraceIt.WriteLine("Getting parents for " + person.IDIR);
            List<Couple> families = new List<Couple>();
            var rows = Query<Child>("SELECT * FROM tblCR WHERE IDIR = ?", person.IDIR);
            foreach (Child child in rows.ToList())
            {
                // One couple per tblCR row of the person, in the order returned; links to missing
                // couples are skipped.
                Couple family = GetMarriage(child.IDMR);
                if (family != null)
                {
                    families.Add(family);
                }
            }
            return (families);
        }

        public SortedDictionary<string, int> GetMarriageStatuses()
        {
            // Built once and then kept. A status name that appears twice keeps the last IDMS in
            // the name dictionary, while the reverse lookup keeps every IDMS.
            if (marriageStatusDictionary == null)
            {
                marriageStatusDictionary = new SortedDictionary<string, int>();
                marriageStatusLookup = new Dictionary<int, string>();
                List<MarriageStatus> statuses = Query<MarriageStatus>("SELECT * FROM tblMS");
                foreach (MarriageStatus entry in statuses)
                {
                    marriageStatusDictionary[entry.MarStatus] = entry.IDMS;
                    marriageStatusLookup[entry.IDMS] = entry.MarStatus;
                }
            }
            return marriageStatusDictionary;
        }

        public List<MarriageStatus> GetMarriageStatusList()
        {
            var list = Query<MarriageStatus>("SELECT * FROM tblMS ORDER BY upper(MarStatus)").ToList();
            return list;
        }

        /// <summary>
        /// Fills both dictionaries on first use. An unknown IDMS gives "".
        /// </summary>
        public string GetMarriageStatus(int IDMS)
        {
            if (marriageStatusLookup == null)
            {
                GetMarriageStatuses();
            }
            if (marriageStatusLookup.ContainsKey(IDMS))
                return marriageStatusLookup[IDMS];
            else
                return ("");
        }

        public List<Person> GetChildren(int IDMR, out List<Child> childList)
        {
            TraceIt.WriteLine("Getting children for marriage " + IDMR);
            List<Person> children = new List<Person>();
            // IDMR 0 gives empty lists for both results. Otherwise the Child rows come out through
            // childList and the matching persons are returned, both in OrderX order.
            if (IDMR != 0)
            {
                var rows = Query<Child>("SELECT * FROM tblCR WHERE IDMR = ? ORDER BY OrderX", IDMR);
                childList = rows.ToList();
                foreach (Child child in childList)
                {
                    children.Add(GetPerson(child.IDIR));
                }
            }
            else
            {
                childList = new List<Child>();
            }
            return (children);
        }

        public Child GetChild(int IDCR)
        {
            var row = Query<Child>("SELECT * FROM tblCR WHERE IDCR = ? LIMIT 1", IDCR).FirstOrDefault();
            return (row);
        }

        public bool HasChildren(Person person)
        {
            // Only the person's preferred marriage is checked; children in other marriages are not
            // seen.
            if (person.IDMRPref == 0)
            {
                return false;
            }

            var child = Query<Child>("SELECT * FROM tblCR WHERE IDMR = ? LIMIT 1", person.IDMRPref).FirstOrDefault();
            return (child != null);
        }

        public void AddChild(int IDIR, int IDMR, int order, int prefChild)
        {
            TraceIt.WriteLine("Adding child " + IDIR + " to marriage " + IDMR);
            // The row is inserted with defaults first, then filled in and written again with
            // Update.
            Child child = this.InsertDefault<Child>();
            child.IDIR = IDIR;
            child.IDMR = IDMR;
            child.OrderX = order;
            child.PrefChild = (byte)prefChild;
            Update(child);
        }

        public ChildStatusRecord GetChildStatus(int IDCS)
        {
            return Query<ChildStatusRecord>("SELECT * FROM tblCS WHERE IDCS = ? LIMIT 1", IDCS).FirstOrDefault();
        }

        /// <summary>
        /// Maps status text to IDCS; if two rows share a name, the last one read wins.
        /// </summary>
        public SortedDictionary<string, int> GetChildStatuses()
        {
            var statusList = Query<ChildStatusRecord>("SELECT * FROM tblCS");
            SortedDictionary<string, int> dict = new SortedDictionary<string, int>();
            foreach (ChildStatusRecord status in statusList)
            {
                dict[status.ChildStatus] = status.IDCS;
            }
            return dict;
        }

        public List<ChildStatusRecord> GetChildStatusList()
        {
            var list = Query<ChildStatusRecord>("SELECT * FROM tblCS ORDER BY upper(ChildStatus)").ToList();
            return list;
        }

        public string[] GetChildStatusNames()
        {
            var statusList = Query<ChildStatusRecord>("SELECT * FROM tblCS");
            List<string> statuses = new List<string>();
            foreach (var status in statusList)
            {
                statuses.Add(status.ChildStatus);
            }
            return statuses.ToArray();
        }

        public CPRelationship GetCPRelationship(int IDCP)
        {
            return Query<CPRelationship>("SELECT * FROM tblCP WHERE IDCP = ? LIMIT 1", IDCP).FirstOrDefault();
        }

        public SortedDictionary<string, int> GetCPRelationships()
        {
            var cpList = Query<CPRelationship>("SELECT * FROM tblCP");
            SortedDictionary<string, int> dict = new SortedDictionary<string, int>();
            foreach (CPRelationship cp in cpList)
            {
                dict[cp.CPRelation] = cp.IDCP;
            }
            return dict;
        }

        public List<CPRelationship> GetCPRelationshipList()
        {
            var list = Query<CPRelationship>("SELECT * FROM tblCP ORDER BY upper(CPRelation)").ToList();
            return list;
        }

        #endregion

        #region Settings

        public string GetSetting(string item)
        {
            // The whole of tblHR is loaded on first use. A missing item returns null, which
            // GetFileInfo and the constructor rely on for detecting absent settings.
            if (settingsDictionary == null)
            {
                settingsDictionary = new Dictionary<string, string>();
                var settings = Query<HRSettingItem>("SELECT * FROM tblHR");
                foreach (HRSettingItem entry in settings)
                {
                    settingsDictionary[entry.Item] = entry.Setting;
                }
            }
            if (settingsDictionary.ContainsKey(item))
            {
                return settingsDictionary[item];
            }
            else
            {
                return null;
            }
        }

        public void SetSetting(string item, string setting)
        {
            TraceIt.WriteLine(string.Format("Setting setting {0} = {1}", item, setting));
            HRSettingItem entry = new HRSettingItem();
            entry.Item = item;
            entry.Setting = setting;
            // Update writes by the record's key; a result of 0 rows means the item does not exist
            // yet, so it is inserted instead.
            var result = Update(entry);
            if (result == 0)
            {
                Insert(entry);
            }
            // The cache is dropped rather than patched, so the next GetSetting reloads every
            // setting from tblHR.
            settingsDictionary = null;
        }

        #endregion

        #region Media
        public ImageInfo GetPreferredImage(int id, MediaIdType MediaIdType)
        {
            // The preferred (PicPref 1) media row with stored image data (ImageId not 0), of any
            // PicType.
            var image = Query<ImageInfo>("SELECT * FROM tblBR WHERE IDType = ? AND IDIR = ? AND ImageId <> 0 AND PicPref = 1 LIMIT 1", (int)MediaIdType, id).FirstOrDefault();
            return (image);
        }

        public List<ImageInfo> GetImages(int id, MediaIdType MediaIdType)
        {
            // Only PicType 0 rows, ordered by PicOrder. Rows with ImageId 0 are included here,
            // unlike in GetPreferredImage and GetMedia.
            var images = Query<ImageInfo>("SELECT * FROM tblBR WHERE PicType = 0 AND IDIR = ? AND IDType = ? ORDER BY PicOrder", id, (int)MediaIdType).ToList();
            return (images);
        }

        public ImageInfo GetImageForPerson(int id)
        {
            // The preferred image is used when there is one; otherwise the first image by
            // PicOrder, or null.
            ImageInfo image = GetPreferredImage(id, MediaIdType.Person);
            if (image == null)
            {
                var images = GetImages(id, MediaIdType.Person);
                if (images.Count > 0)
                {
                    image = images.First();
                }
            }
            return (image);
        }

        public byte[] GetMediaBlob(int imageId)
        {
            try
            {
                // Returns the full image bytes from the Images table; a missing row or any error
                // gives null.
                var blob = Query<Families.Data.ImageBlob>("SELECT Image FROM Images WHERE ImageId = ? LIMIT 1", imageId).FirstOrDefault();
                if (blob == null)
                    return null;
                else
                    return blob.Image;
            }
            catch (Exception)
            {
            }
            return null;
        }

        public byte[] GetThumbnailBlob(int imageId)
        {
            try
            {
                var blob = Query<Families.Data.ThumbnailBlob>("SELECT Thumbnail FROM Images WHERE ImageId = ? LIMIT 1", imageId).FirstOrDefault();
                if (blob == null)
                    return null;
                else
                    return blob.Thumbnail;
            }
            catch (Exception)
            {
            }
            return null;
        }

        public List<ImageInfo> GetMedia(int picType, int id, MediaIdType mediaIdType)
        {
            // A request for PicType 3 also returns PicType 4 rows. In every case preferred items
            // come first, then PicOrder.
            if (picType == 3)
            {
                // Also show Urls with documents - but put Urls at end
                var media = Query<ImageInfo>("SELECT * FROM tblBR WHERE (PicType = 3 OR PicType = 4) AND IDIR = ? AND IDType = ? AND ImageId <> 0 ORDER BY PicPref DESC, PicOrder", id, (int)mediaIdType).ToList();
                return (media);
            }
            else
            {
                var media = Query<ImageInfo>("SELECT * FROM tblBR WHERE PicType = ? AND IDIR = ? AND IDType = ? AND ImageId <> 0 ORDER BY PicPref DESC, PicOrder", picType, id, (int)mediaIdType).ToList();
                return (media);
            }
        }

        public void AddImage(System.IO.Stream stream, int id, MediaIdType idType, int picOrder)
        {
            // The media row is created with defaults and filled in here. It is written only after
            // the image data has been stored successfully.
            ImageInfo image = AppContext.DB.InsertDefault<ImageInfo>();
            image.IDIR = id;
            image.IDType = (int)idType;
            image.PicOrder = picOrder;
            // The first item, with picOrder 0, becomes the preferred media.
            if (image.PicOrder == 0)
            {
                image.PicPref = 1;
            }
            image.IDBPPic = -1;
            // The name comes from the current time in ddMMyyyyhhmmss form, where hh is the 12-hour
            // hour, plus ".jpg".
            image.PicName = DateTime.Now.ToString("ddMMyyyyhhmmss") + ".jpg";

            try
            {
                // Insert blank record
                string sql = "INSERT INTO Images(ImageId) VALUES(NULL)";
                // A blank Images row is inserted first so its rowid can serve as ImageId.
                // last_insert_rowid is per connection, so it returns this insert's id.
                Execute(sql);
                long rowId = ExecuteScalar<long>("select last_insert_rowid()");

                // Now save the actual data
                image.ImageId = (int)rowId;
                var image2 = Query<ImageRecord>("SELECT * FROM Images WHERE ImageId = ?", rowId).FirstOrDefault();
                using (System.IO.MemoryStream m = new System.IO.MemoryStream())
                {
                    // The whole stream is copied into memory, so the image must fit in memory.
                    stream.CopyTo(m);
                    image2.Image = m.ToArray();
                }

                // Create thumbnail
                var fullSize = Android.Graphics.BitmapFactory.DecodeByteArray(image2.Image, 0, image2.Image.Length);
                // Scales by the larger of the two factors, so the shorter side becomes 64: a 640
                // by 480 image gives factors 0.1 and 0.133 and a thumbnail of about 85 by 64.
                // Decoding uses Android's BitmapFactory.
                double wfactor = 64.0 / fullSize.Width;
                double hfactor = 64.0 / fullSize.Height;
                var factor = Math.Max(wfactor, hfactor);
                double width = fullSize.Width * factor;
                double height = fullSize.Height * factor;
                image2.Thumbnail = Util.ResizeImageToBuffer(image2.Image, height, width, out Size size);
                // Image and thumbnail are written together. Any failure up to here is logged, and
                // the tblBR row is not updated.
                Update(image2);

                // Save the image info
                Update(image);
            }
            catch (Exception ex)
            {
                TraceIt.WriteException(ex);
            }
        }
        #endregion

        #region Events
        public List<Event> GetEvents(int id, EventIdType idType)
        {
            // On 8+ files events are reached through tblEX links. Files before 8 read tblER
            // directly by owner and type.
            if (Legacy8Plus)
            {
                // The owner's own link rows, of IDERType 0 (individual) or 20 (marriage).
                List<EventLink> eventLinks = Query<EventLink>("SELECT * FROM tblEX WHERE (IDERType = 0 OR IDERType = 20) AND IDType = ? AND IDIR = ? ORDER BY OrderX", (int)idType, id).ToList();
                // Add attributes from person records
                if (idType == EventIdType.Individual)
                {
                    // For individuals, links of IDERType 1 to 4 are added as well: shared vital
                    // events, where tblEX.IDIR matches a person's row ID.
                    eventLinks.AddRange(Query<EventLink>("SELECT * FROM tblEX join tblIR on tblEX.IDIR = tblIR.ID where tblEX.IDERType > 0 and tblEX.IDERType < 5 and tblEX.IDIR = ? ", id).ToList());
                    // Plus IDERType 21 links: shared marriage events, where tblEX.IDIR matches a
                    // couple's row ID.
                    eventLinks.AddRange(Query<EventLink>("SELECT * FROM tblEX join tblMR on tblEX.IDIR = tblMR.ID where tblEX.IDERType = 21 and tblEX.IDIR = ? ", id).ToList());
                }
                List<Event> events = new List<Event>();
                foreach (EventLink eventLink in eventLinks)
                {
                    // Each link is turned into an Event by GetEventEx, so real and shared events
                    // can be shown in one list.
                    events.Add(GetEventEx(eventLink));
                }
                return events;
            }
            else
            {
                return Query<Event>("SELECT * FROM tblER WHERE IDIR = ? AND IDType = ? ORDER BY OrderX", id, (int)idType).ToList();
            }
        }

        public int GetNextEventOrder(int id, EventIdType idType)
        {
            // Returns one past the highest OrderX, so orders 0, 1, 4 give 5; no events gives 0.
            Event evt = Query<Event>("SELECT * FROM tblER WHERE IDIR = ? AND IDType = ?  ORDER BY OrderX", id, (int)idType).LastOrDefault();
            if (evt == null)
                return 0;
            return evt.OrderX + 1;
        }

        public int GetNextEventOrderEx(int id, EventIdType idType)
        {
            // The same rule applied to tblEX link rows, used for new links on 8+ files.
            EventLink eventLink = Query<EventLink>("SELECT * FROM tblEX WHERE IDIR = ? AND IDType = ?  ORDER BY OrderX", id, (int)idType).LastOrDefault();
            if (eventLink == null)
                return 0;
            return eventLink.OrderX + 1;
        }

        public Event GetEventEx(EventLink eventLink)
        {
            Event evt = new Event();
            // IDERType 0 or 20 points at a real tblER row. Its IDIR is rebuilt from the owner's
            // row ID: a person's IDIR, or a couple's IDMR.
            if (eventLink.IDERType == (int)EventIdType.Individual || eventLink.IDERType == (int)EventIdType.Marriage)
            {
                evt = GetEvent(eventLink.IDER);
                evt.IDEX = eventLink.IDEX;
                int idir;
                if (evt.IDType == (int)EventIdType.Individual)
                {
                    idir = GetPersonById(evt.IDIDOwner).IDIR;
                }
                else
                {
                    idir = GetMarriageById(evt.IDIDOwner).IDMR;
                }
                evt.IDIR = idir;
                // Shared is true when the owner found this way is not the record the link is
                // attached to.
                evt.Shared = !(evt.IDIR == eventLink.IDIR);
            }
            else if (eventLink.IDERType <= (int)EventIdType.Buried)
            {
                // Shared Birth, Christening, Death or Buried
                evt.Shared = true;
                Person person = GetPersonById(eventLink.IDER);
                evt.IDEX = eventLink.IDEX;
                // Links 1 to 4 are turned into a synthetic Event filled from the person's vital
                // fields. The "<= Birth" test covers type 1, because type 0 was handled above.
                if (eventLink.IDERType <= (int)EventIdType.Birth)
                {
                    evt.IDIR = person.IDIR;
                    // Synthetic events get a negative IDER of -(ID*4 + k), with k 0 to 3 for
                    // birth, christening, death and burial: person ID 10's death gives -42.
                    // GetEventSharerLinks reverses this.
                    evt.IDER = -(person.ID * 4);
                    evt.IDType = (int)EventIdType.Individual;
                    evt.IDET = 0;
                    // OrderX -4 to -1 keeps vital events ahead of real events, whose orders start
                    // at 0.
                    evt.OrderX = -4;
                    evt.EventSD = person.BirthSD;
                    evt.EventD = person.BirthD;
                    evt.IDLREvent = person.IDLRBirth;
                    evt.Desc = person.BirthNote;
                    evt.IDAR = person.IDARBirth;
                }
                else if (eventLink.IDERType == (int)EventIdType.Chris)
                {
                    evt.IDIR = person.IDIR;
                    evt.IDER = -(person.ID * 4 + 1);
                    evt.IDType = (int)EventIdType.Individual;
                    evt.IDET = 0;
                    evt.OrderX = -3;
                    evt.EventSD = person.ChrisSD;
                    evt.EventD = person.ChrisD;
                    evt.IDLREvent = person.IDLRChris;
                    evt.Desc = person.ChrisNote;
                    evt.IDAR = person.IDARChris;
                }
                else if (eventLink.IDERType == (int)EventIdType.Death)
                {
                    evt.IDIR = person.IDIR;
                    evt.IDER = -(person.ID * 4 + 2);
                    evt.IDType = (int)EventIdType.Individual;
                    evt.IDET = 0;
                    evt.OrderX = -2;
                    evt.EventSD = person.DeathSD;
                    evt.EventD = person.DeathD;
                    evt.IDLREvent = person.IDLRDeath;
                    evt.Desc = person.DeathNote;
                    evt.IDAR = person.IDARDeath;
                    evt.DeathCause = person.DeathCause;
                }
                else if (eventLink.IDERType == (int)EventIdType.Buried)
                {
                    evt.IDIR = person.IDIR;
                    evt.IDER = -(person.ID * 4 + 3);
                    evt.IDType = (int)EventIdType.Individual;
                    evt.IDET = 0;
                    evt.OrderX = -1;
                    evt.EventSD = person.BuriedSD;
                    evt.EventD = person.BuriedD;
                    evt.IDLREvent = person.IDLRBuried;
                    evt.Desc = person.BuriedNote;
                    evt.IDAR = person.IDARBuried;
                    evt.Cremated = person.Cremated;
                }
            }
            else if (eventLink.IDERType == (int)EventIdType.MarriageVitalEvent)
            {
                // Shared Marriage event
                evt.Shared = true;
                evt.IDEX = eventLink.IDEX;
                // A shared marriage event is built from the couple found by row ID, with IDER -1
                // standing for it.
                Couple couple = GetMarriageById(eventLink.IDER);
                evt.IDType = (int)EventIdType.Marriage;
                evt.IDIR = couple.IDMR;
                evt.IDER = -1;
                evt.IDET = 0;
                evt.EventSD = couple.MarSD;
                evt.EventD = couple.MarD;
                evt.IDLREvent = couple.IDLRMar;
                evt.Desc = couple.Notes;
                evt.IDAR = couple.IDAR;
            }
            return (evt);
        }

        public Event GetEvent(int IDER)
        {
            // A missing row gives a blank Event, so callers never receive null.
            Event evt = Query<Event>("SELECT * FROM tblER WHERE IDER = ? LIMIT 1", IDER).FirstOrDefault();
            if (evt == null)
            {
                evt = new Event();
            }
            return evt;
        }

        public void AddEvent(int idet, int id, EventIdType idType, int idOwner)
        {
            Event evt = this.InsertDefault<Event>();
            evt.IDET = idet;
            evt.IDIR = id;
            evt.IDType = (int)idType;
            // Files before 8 order events in tblER. 8+ files order the link rows instead, and the
            // event's own OrderX stays at its default.
            if (!Legacy8Plus)
            {
                evt.OrderX = GetNextEventOrder(id, idType);
            }
            if (Legacy8Plus)
            {
                evt.IDIDOwner = idOwner;
                // On 8+ files each new event gets its own link row of IDERType 0 attached to the
                // same owner. The event keeps that link's IDEX.
                EventLink eventLink = this.InsertDefault<EventLink>();
                evt.IDEX = eventLink.IDEX;
                eventLink.IDER = evt.IDER;
                eventLink.IDERType = 0;
                eventLink.IDIR = evt.IDIR;
                eventLink.IDRO = 0;
                eventLink.IDType = evt.IDType;
                eventLink.OrderX = GetNextEventOrderEx(id, idType);
                eventLink.Notes = "";
                Update(eventLink);
            }
            Update(evt);
        }

        public void DeleteEvent(Event evt)
        {
            if (Legacy8Plus)
            {
                // On 8+ files the event's own link is deleted, then any other IDERType 0 or 20
                // links to the same IDER.
                Delete<EventLink>(evt.IDEX);
                DeleteEventLinks(evt);
            }
            Delete(evt);
        }

        // Get Event owner links
        public List<EventLink> GetEventSharerLinks(int ider, IdType idType)
        {
            // A positive ider is a real event, so every link to it is returned. A negative one is
            // decoded from GetEventEx's encoding: -42 gives type 42 % 4 + 1 = 3 (Death) and person
            // row ID 42 >> 2 = 10.
            if (ider > 0)
            {
                return (Query<EventLink>("SELECT * FROM tblEX WHERE IDER = ?", ider));
            }
            else
            {
                int idir;
                int ierType;
                if (idType == IdType.IndividualEvent)
                {
                    ierType = -ider % 4 + 1;
                    idir = -ider >> 2;
                }
                else
                {
                    // For marriage vital events the lookup uses the fixed IDER -1.
                    ierType = (int)Database.EventIdType.MarriageVitalEvent;
                    idir = -1;
                }
                return (Query<EventLink>("SELECT * FROM tblEX WHERE IDERType = ? AND IDER = ?", ierType, idir));
            }
        }

        // Get Event owner links from event id
        public List<EventLink> GetEventSharerLinks(Event evt, EventIdType idType)
        {
            // A positive IDER selects links of the given type. For a negative IDER, individual
            // events are decoded as in the int overload, and marriage ones use the couple's row ID
            // found from evt.IDIR.
            if (evt.IDER > 0)
            {
                return (Query<EventLink>("SELECT * FROM tblEX WHERE IDERType = ? AND IDER = ?", idType, evt.IDER));
            }
            else
            {
                int idier;
                int ierType;
                if (idType == EventIdType.Individual)
                {
                    ierType = -evt.IDER % 4 + 1;
                    idier = -evt.IDER >> 2;
                }
                else
                {
                    ierType = (int)Database.EventIdType.MarriageVitalEvent;
                    idier = GetMarriage(evt.IDIR).ID;
                }
                return (Query<EventLink>("SELECT * FROM tblEX WHERE IDERType = ? AND IDER = ?", ierType, idier));
            }
        }

        public List<EventLink> GetEventSharerLinksById(int id, Database.EventIdType idType)
        {
            return (Query<EventLink>("SELECT * FROM tblEX WHERE IDER = ? AND IDERType = ?", id, (int)idType));
        }

        public EventLink GetEventLink(int IDEX)
        {
            return Query<EventLink>("SELECT * FROM tblEX WHERE IDEX = ? LIMIT 1", IDEX).FirstOrDefault();
        }

        // Delete any shared event links
        public void DeleteEventLinks(Person person)
        {
            // First removes shared vital-event links (IDERType 1 to 4), which name the person by
            // row ID, then the person's own individual or marriage links, which use IDIR.
            foreach (EventLink eventLink in Query<EventLink>("SELECT * FROM tblEX WHERE IDERType >= ? AND IDERType <= ? AND IDER = ?", 1, 4, person.ID))
            {
                if (eventLink != null)
                {
                    Delete(eventLink);
                }
            }
            // Delete individual event links
            foreach (EventLink eventLink in Query<EventLink>("SELECT * FROM tblEX WHERE (IDERType = ? OR IDERType = ?) AND IDIR = ?", 0, 20, person.IDIR))
            {
                if (eventLink != null)
                {
                    Delete(eventLink);
                }
            }
        }

        // Delete any shared event links
        public void DeleteEventLinks(Couple couple)
        {
            // Shared marriage-event links (IDERType 21) name the couple by its row ID.
            foreach (EventLink eventLink in Query<EventLink>("SELECT * FROM tblEX WHERE IDERType = ? AND IDER = ?", 21, couple.ID))
            {
                if (eventLink != null)
                {
                    Delete(eventLink);
                }
            }
        }

        // Delete any shared event links
        public void DeleteEventLinks(Event evt)
        {
            // Every individual or marriage link that points at this event's IDER.
            foreach (EventLink eventLink in Query<EventLink>("SELECT * FROM tblEX WHERE (IDERType = ? OR IDERType = ?) AND IDER = ?", 0, 20, evt.IDER))
            {
                if (eventLink != null)
                {
                    Delete(eventLink);
                }
            }
        }

        public EventRole GetEventRole(int IDRO)
        {
            return Query<EventRole>("SELECT * FROM tblRO WHERE IDRO = ? LIMIT 1", IDRO).FirstOrDefault();
        }

        // Find all roles for a given event type name
        public List<EventRole> GetRolesForEventType(string eventTypeName)
        {
            return Query<EventRole>("SELECT * FROM tblRO WHERE EventName = ?", eventTypeName);
        }

        public EventRole GetDefaultRoleForEvent(int IDET)
        {
            EvtType evtType = GetEventType(IDET);
            return (GetDefaultRoleForEventType(evtType.EventType));
        }

        public EventRole GetDefaultRoleForEventType(string eventTypeName)
        {
            // The role marked DefaultRole 1 wins; otherwise the first role listed. If the event
            // type has no roles at all, a "Witness" default role is created and saved.
            var eventRoles = GetRolesForEventType(eventTypeName);
            if (eventRoles.Count > 0)
            {
                foreach (EventRole entry in eventRoles)
                {
                    if (entry.DefaultRole == 1)
                        return (entry);
                }
                return (eventRoles[0]);
            }

            // No role - create one
            var eventRole = this.InsertDefault<EventRole>();
            // The new role is inserted with defaults first, then filled in and written.
            eventRole.EventName = eventTypeName;
            eventRole.Role = "Witness";
            eventRole.DefaultRole = 1;
            Update(eventRole);
            return (eventRole);

        }

        public SortedDictionary<string, int> GetEventTypes()
        {
            var rows = Query<EvtType>("SELECT * FROM tblET");
            var evtTypes = new SortedDictionary<string, int>();
            foreach (var row in rows)
            {
                // Maps event-type names to IDET; if two rows share a name, the last one read wins.
                evtTypes[row.EventType] = row.IDET;
            }
            return evtTypes;
        }

        public List<EvtType> GetEventTypeList()
        {
            var evtTypes = Query<EvtType>("SELECT * FROM tblET ORDER BY upper(EventType)").ToList();
            return evtTypes;
        }

        public EvtType GetEventType(int IDET)
        {
            var evtType = Query<EvtType>("SELECT * FROM tblET WHERE IDET = ? LIMIT 1", IDET).FirstOrDefault();
            return evtType;
        }
        #endregion

        #region Locations

        public List<LocationInfo> GetLocationInfos()
        {
            // Rows with IDLR 0 and 1 are left out, here and in GetLocationInfo.
            var list = Query<LocationInfo>("SELECT * FROM tblLR WHERE IDLR > 1 ORDER BY upper(Location)").ToList();
            return list;
        }

        public LocationInfo GetLocationInfo(int IDLR)
        {
            LocationInfo loc = null;
            // IDLR of 1 or below, or a missing row, gives a blank LocationInfo rather than null.
            if (IDLR > 1)
            {
                loc = Query<LocationInfo>("SELECT * FROM tblLR WHERE IDLR = ? LIMIT 1", IDLR).FirstOrDefault();
            }
            if (loc == null)
            {
                loc = new LocationInfo();
            }
            return loc;
        }

        public string GetLocation(int IDLR)
        {
            var locInfo = GetLocationInfo(IDLR);
            // The short name is used only when the setting is on and the location has one;
            // otherwise the full location text.
            if (AppContext.AppSettings.ShowShortLocations && !string.IsNullOrEmpty(locInfo.ShortName))
            {
                return locInfo.ShortName;
            }
            else
            {
                return locInfo.Location;
            }
        }

        public int FindLocation(string location)
        {
            // Exact, case-sensitive match; 0 means not found.
            var loc = Query<LocationInfo>("SELECT * FROM tblLR WHERE Location = ? LIMIT 1", location).FirstOrDefault();
            if (loc == null)
            {
                return 0;
            }
            return loc.IDLR;
        }

        /// <summary>
        /// True as soon as any person vital field, any event, or any couple marriage field uses the
        /// location. Each query stops after one row.
        /// </summary>
        public bool IsLocationUsed(int IDLR)
        {
            // Check Persons
            if (Query<Person>("SELECT * FROM tblIR WHERE IDLRBirth = ? OR IDLRChris = ? OR IDLRDeath = ? OR IDLRBuried = ? LIMIT 1", IDLR, IDLR, IDLR, IDLR).Count() > 0)
            {
                return true;
            }

            // Check marriages and events
            if (Query<Event>("SELECT * FROM tblER WHERE IDLREvent = ? LIMIT 1", IDLR).Count() > 0)
            {
                return true;
            }

            // Check Couples
            if (Query<Couple>("SELECT * FROM tblMR WHERE IDLRMar = ? LIMIT 1", IDLR).Count() > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Addresses
        public List<Address> GetAddresses(Address.AddressKind kind)
        {
            // Addresses of one kind, sorted by name ignoring case.
            var list = Query<Address>("SELECT * FROM tblAR WHERE Kind = ? ORDER BY upper(AddrName)", (int)kind).ToList();
            return list;
        }

        public Address GetAddress(int IDAR)
        {
            // A missing address gives a blank Address, so callers can read Kind without a null
            // check.
            Address address = Query<Address>("SELECT * FROM tblAR WHERE IDAR = ? LIMIT 1", IDAR).FirstOrDefault();
            if (address == null)
            {
                address = new Address();
            }
            return (address);
        }

        /// <summary>
        /// Checks person address columns, events and master sources, stopping at the first hit.
        /// </summary>
        public bool IsAddressUsed(int IDAR)
        {
            // Check Persons
            if (Query<Person>("SELECT * FROM tblIR WHERE IDAR = ? OR IDARBirth = ? OR IDARChris = ? OR IDARDeath = ? OR IDARBuried = ? LIMIT 1", IDAR, IDAR, IDAR, IDAR, IDAR).Count() > 0)
            {
                return true;
            }

            // Check marriages and events
            if (Query<Event>("SELECT * FROM tblER WHERE IDAR = ? LIMIT 1", IDAR).Count() > 0)
            {
                return true;
            }

            // Check sources
            if (Query<MasterSource>("SELECT * FROM tblSR WHERE IDAR = ? LIMIT 1", IDAR).Count() > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Sources
        public List<DetailSource> GetDetailSources(int id, IdType idType)
        {
            // Sources of one exact Type attached to one record, in their stored order.
            return Query<DetailSource>("SELECT * FROM tblSX WHERE IDIME = ? AND Type = ? ORDER BY OrderX", id, (int)idType).ToList();
        }

        public List<DetailSource> GetDetailSources(int id, SourceCategory category)
        {
            StringBuilder sb = new StringBuilder();
            if (category == SourceCategory.Person)
            {
                // Builds an OR list of the types in a category; for Child it becomes "Type = 11 OR
                // Type = 12 OR Type = 13". Results sort by Type and then by OrderX.
                sb.Append("Type = " + ((int)IdType.Unspecified).ToString());

                sb.Append(" OR Type = " + ((int)IdType.Name).ToString());
                sb.Append(" OR Type = " + ((int)IdType.GeneralNotes).ToString());
                sb.Append(" OR Type = " + ((int)IdType.ResearchNotes).ToString());
                sb.Append(" OR Type = " + ((int)IdType.MedicalNotes).ToString());
                sb.Append(" OR Type = " + ((int)IdType.DeathCause).ToString());
                if (AppContext.AppSettings.Lds)
                {
                    sb.Append(" OR Type = " + ((int)IdType.LDSBaptism).ToString());
                    sb.Append(" OR Type = " + ((int)IdType.LDSEndowment).ToString());
                    // The LDS confirmation and initiatory types are added only when LegacyVersion
                    // is 7 or more.
                    if (LegacyVersion >= 7)
                    {
                        sb.Append(" OR Type = " + ((int)IdType.LDSConfirmation).ToString());
                        sb.Append(" OR Type = " + ((int)IdType.LDSInitiatory).ToString());
                    }
                }
            }
            else if (category == SourceCategory.Marriage)
            {
                sb.Append("Type = " + ((int)Database.IdType.Marriage).ToString());
                if (AppContext.AppSettings.Lds)
                {
                    sb.Append(" OR Type = " + ((int)Database.IdType.LDSSealedToSpouse).ToString());
                }
                sb.Append(" OR Type = " + ((int)Database.IdType.HadNoChildren).ToString());
                sb.Append(" OR Type = " + ((int)Database.IdType.DidNotMarry).ToString());
                sb.Append(" OR Type = " + ((int)Database.IdType.MarriageNote).ToString());
                sb.Append(" OR Type = " + ((int)Database.IdType.NeverMarried).ToString());
            }
            else if (category == SourceCategory.Child)
            {
                sb.Append("Type = " + ((int)Database.IdType.Status).ToString());
                sb.Append(" OR Type = " + ((int)Database.IdType.RelationToFather).ToString());
                sb.Append(" OR Type = " + ((int)Database.IdType.RelationToMother).ToString());
            }
            return Query<DetailSource>(string.Format("SELECT * FROM tblSX WHERE IDIME = ? AND ({0}) ORDER BY Type, OrderX", sb.ToString()), id).ToList();
        }

        public List<DetailSource> GetDetailSourcesForAKAs(int id)
        {
            var sources = new List<DetailSource>();
            var names = GetNames(id, false);
            foreach (var name in names)
            {
                // Only alternate names (OrderX 1 and up) are searched, using each name's IDNX as
                // the source owner.
                if (name.OrderX >= 1)
                {
                    sources.AddRange(Query<DetailSource>("SELECT * FROM tblSX WHERE IDIME = ? AND Type = ? ORDER BY OrderX", name.IDNX, (int)IdType.AltName));
                }
            }
            return sources;
        }

        public DetailSource GetDetailSource(int IDSX)
        {
            DetailSource source = Query<DetailSource>("SELECT * FROM tblSX WHERE IDSX = ? LIMIT 1", IDSX).FirstOrDefault();
            if (source == null)
            {
                // A missing row gives a blank DetailSource rather than null.
                source = new DetailSource();
            }
            return (source);
        }

        public SortedDictionary<string, int> GetSourceEventTypes(int currentType)
        {
            SortedDictionary<string, int> sourceTypes = new SortedDictionary<string, int>();
            // Returns only the types in the same group as currentType (marriage, child or person),
            // keyed by localized label, so a picker offers matching choices. If two labels
            // translate alike, the later entry overwrites the earlier one.
            if (currentType == (int)IdType.NeverMarried || currentType == (int)IdType.Marriage ||
                currentType == (int)IdType.MarriageNote || currentType == (int)IdType.DidNotMarry || 
                currentType == (int)IdType.HadNoChildren || (AppContext.AppSettings.Lds && currentType == (int)IdType.LDSSealedToSpouse))
            {
                // Marriage
                sourceTypes[SR.Get(Database.IdType.NeverMarried.ToString())] = (int)IdType.NeverMarried;
                sourceTypes[SR.Get(Database.IdType.Marriage.ToString())] = (int)IdType.Marriage;
                sourceTypes[SR.Get(Database.IdType.MarriageNote.ToString())] = (int)IdType.MarriageNote;
                sourceTypes[SR.Get(Database.IdType.DidNotMarry.ToString())] = (int)IdType.DidNotMarry;
                sourceTypes[SR.Get(Database.IdType.HadNoChildren.ToString())] = (int)IdType.HadNoChildren;
                if (AppContext.AppSettings.Lds)
                {
                    sourceTypes[SR.Get(Database.IdType.LDSSealedToSpouse.ToString())] = (int)IdType.LDSSealedToSpouse;
                }
            }
            else if (currentType == (int)IdType.Status || currentType == (int)IdType.RelationToFather ||
                currentType == (int)IdType.RelationToMother || (AppContext.AppSettings.Lds && currentType == (int)IdType.LDSSealedToParents))
            {
                // Child
                sourceTypes[SR.Get(Database.IdType.Status.ToString())] = (int)IdType.Status;
                sourceTypes[SR.Get(Database.IdType.RelationToFather.ToString())] = (int)IdType.RelationToFather;
                sourceTypes[SR.Get(Database.IdType.RelationToMother.ToString())] = (int)IdType.RelationToMother;
                if (AppContext.AppSettings.Lds)
                {
                    sourceTypes[SR.Get(Database.IdType.LDSSealedToParents.ToString())] = (int)IdType.LDSSealedToParents;
                }
            }
            else
            {
                // Any type not in the marriage or child groups falls back to the person group.
                sourceTypes[SR.Get(Database.IdType.Unspecified.ToString())] = (int)IdType.Unspecified;
                sourceTypes[SR.Get(Database.IdType.Name.ToString())] = (int)IdType.Name;
                sourceTypes[SR.Get(Database.IdType.GeneralNotes.ToString())] = (int)IdType.GeneralNotes;
                sourceTypes[SR.Get(Database.IdType.ResearchNotes.ToString())] = (int)IdType.ResearchNotes;
                sourceTypes[SR.Get(Database.IdType.MedicalNotes.ToString())] = (int)IdType.MedicalNotes;
                sourceTypes[SR.Get(Database.IdType.DeathCause.ToString())] = (int)IdType.DeathCause;
                if (AppContext.AppSettings.Lds)
                {
                    sourceTypes[SR.Get(Database.IdType.LDSBaptism.ToString())] = (int)IdType.LDSBaptism;
                    sourceTypes[SR.Get(Database.IdType.LDSEndowment.ToString())] = (int)IdType.LDSEndowment;
                    if (LegacyVersion >= 7)
                    {
                        sourceTypes[SR.Get(Database.IdType.LDSConfirmation.ToString())] = (int)IdType.LDSConfirmation;
                        sourceTypes[SR.Get(Database.IdType.LDSInitiatory.ToString())] = (int)IdType.LDSInitiatory;
                    }
                }
            }
            return sourceTypes;
        }

        public SortedDictionary<string, int> GetSourceTypes()
        {
            // Loaded once and never refreshed. If two source types share a name, the last one read
            // wins.
            if (sourceTypesDictionary == null)
            {
                sourceTypesDictionary = new SortedDictionary<string, int>();
                var rows = Query<SourceType>("SELECT * FROM tblST");
                foreach (SourceType sourceType in rows)
                {
                    sourceTypesDictionary[sourceType.SrcType] = sourceType.IDST;
                }
            }
            return sourceTypesDictionary;
        }

        public List<SourceType> GetSourceTypeList()
        {
            var rows = Query<SourceType>("SELECT * FROM tblST ORDER BY upper(SrcType)").ToList();
            return rows;
        }

        public string GetSourceType(int IDST)
        {
            string value;
            // An unknown IDST gives "".
            var type = Query<SourceType>("SELECT * FROM tblST WHERE IDST = ? LIMIT 1", IDST).FirstOrDefault();
            if (type != null)
            {
                value = type.SrcType;
            }
            else
            {
                value = "";
            }
            return value;
        }
        #endregion

        #region Master Sources
        public List<MasterSource> GetMasterSources()
        {
            var list = Query<MasterSource>("SELECT * FROM tblSR ORDER BY upper(SrcName)").ToList();
            return (list);
        }

        public MasterSource GetMasterSource(int IDSR)
        {
            MasterSource source = Query<MasterSource>("SELECT * FROM tblSR WHERE IDSR = ? LIMIT 1", IDSR).FirstOrDefault();
            if (source == null)
            {
                source = new MasterSource();
            }
            return (source);
        }
        #endregion

        #region ToDo

        public List<ToDo> GetToDos(int IDIR)
        {
            // A negative IDIR lists every to-do with IDIR 0 or more; otherwise only that person's
            // to-dos.
            if (IDIR < 0)
            {
                return (Query<ToDo>("SELECT * FROM tblTD WHERE IDIR >= 0"));
            }
            return Query<ToDo>("SELECT * FROM tblTD WHERE IDIR = ?", IDIR).ToList();
        }

        public ToDo GetToDo(int IDTD)
        {
            ToDo todo = Query<ToDo>("SELECT * FROM tblTD WHERE IDTD = ? LIMIT 1", IDTD).FirstOrDefault();
            if (todo == null)
            {
                todo = new ToDo();
            }
            return (todo);
        }
        #endregion

        #region History

        public List<HistoryRecord> GetHistory()
        {
            List<HistoryRecord> history = Query<HistoryRecord>("SELECT * FROM tblHL").ToList();
            // Clean up any duplicate entries
            for (int entry=history.Count - 1; entry >= 0; entry--)
            {
                // Walks backwards so RemoveAt does not shift entries still to be checked. Entries
                // with IDIR and IDMR both 0 are dropped, and so is any entry equal to the one
                // before it. For rows (5,0), (5,0), (0,0), (7,3) the result is (5,0), (7,3).
                if ((history[entry].IDIR == 0 && history[entry].IDMR == 0)         // Event history
                    || (entry > 0 && history[entry].IDIR == history[entry - 1].IDIR && history[entry].IDMR == history[entry - 1].IDMR))
                {
                    history.RemoveAt(entry);
                }
            }
            return (history);
        }

        public List<Bookmark> GetBookmarks()
        {
            var bookmarks = Query<Bookmark>("SELECT * FROM tblHB").ToList();
            return (bookmarks);
        }

        #endregion

        #region To Do Categories

        public SortedDictionary<string, int> GetToDoCategories()
        {
            // Both directions are filled in one pass and kept for the life of the connection.
            if (toDoCategoriesDictionary == null)
            {
                toDoCategoriesDictionary = new SortedDictionary<string, int>();
                toDoCategoriesLookup = new Dictionary<int, ToDoCategory>();
                var rows = Query<ToDoCategory>("SELECT * FROM tblTC");
                foreach (var row in rows)
                {
                    toDoCategoriesLookup[row.IDTC] = row;
                    toDoCategoriesDictionary[row.Category] = row.IDTC;
                }
            }
            return toDoCategoriesDictionary;
        }

        public List<ToDoCategory> GetToDoCategoryList()
        {
            var rows = Query<ToDoCategory>("SELECT * FROM tblTC ORDER BY upper(Category)").ToList();
            return rows;
        }

        public ToDoCategory GetToDoCategory(int IDTC)
        {
            if (toDoCategoriesLookup == null)
            {
                // Fills both dictionaries on first use; an unknown IDTC gives null.
                GetToDoCategories();
            }
            if (toDoCategoriesLookup.ContainsKey(IDTC))
                return toDoCategoriesLookup[IDTC];
            else
                return null;
        }
        #endregion

        #region To Do Localities

        public SortedDictionary<string, int> GetToDoLocalities()
        {
            if (toDoLocalitiesDictionary == null)
            {
                toDoLocalitiesDictionary = new SortedDictionary<string, int>();
                toDoLocalitiesLookup = new Dictionary<int, ToDoLocality>();
                var rows = Query<ToDoLocality>("SELECT * FROM tblTL");
                foreach (var row in rows)
                {
                    toDoLocalitiesLookup[row.IDTL] = row;
                    toDoLocalitiesDictionary[row.Locality] = row.IDTL;
                }
            }
            return toDoLocalitiesDictionary;
        }

        public List<ToDoLocality> GetToDoLocalityList()
        {
            var rows = Query<ToDoLocality>("SELECT * FROM tblTL ORDER BY upper(Locality)").ToList();
            return rows;
        }

        public ToDoLocality GetToDoLocality(int IDTL)
        {
            if (toDoLocalitiesLookup == null)
            {
                GetToDoLocalities();
            }
            if (toDoLocalitiesLookup.ContainsKey(IDTL))
                return toDoLocalitiesLookup[IDTL];
            else
                return null;
        }
        #endregion

        #region Standard item lists

        public SortedDictionary<string, int> GetToDoTypes()
        {
            SortedDictionary<string, int> dict = new SortedDictionary<string, int>();
            // Keys are localized labels and values are the stored codes. Add throws if two labels
            // translate to the same text.
            dict.Add(SR.Get("Research"), 0);
            dict.Add(SR.Get("Correspondence"), 1);
            dict.Add(SR.Get("Other"), 2);
            return dict;
        }

        public SortedDictionary<string, int> GetToDoPriorities()
        {
            SortedDictionary<string, int> dict = new SortedDictionary<string, int>();
            dict.Add(SR.Get("Low"), 0);
            dict.Add(SR.Get("Medium"), 1);
            dict.Add(SR.Get("High"), 2);
            return dict;
        }

        public SortedDictionary<string, int> GetToDoStatuses()
        {
            SortedDictionary<string, int> dict = new SortedDictionary<string, int>();
            dict.Add(SR.Get("Closed"), 0);
            dict.Add(SR.Get("Open"), 1);
            return dict;
        }

        #endregion

        #region ToDo
        public List<string> GetToDoSortFields()
        {
            // These are field names, used as sort keys for to-dos.
            return new List<string>() { "Status", "TaskName", "Category", "Locality", "OpenDate", "TaskType", "Repository", "Priority", "FileId" };
        }

        #endregion

        #region HashTags
        public List<Hashtag> GetHashtags(int id)
        {
            // 0 = all hashtags
            if (id == 0)
            {
                // An id of 0 returns every hashtag. Any other id is a person row ID, matched
                // against tblGX.IndiID.
                return (Query<Hashtag>("SELECT * FROM tblGP ORDER BY upper(GroupName)"));
            }
            else
            {
                return Query<Hashtag>("SELECT * FROM tblGP JOIN tblGX ON tblGP.IDGP = tblGX.IDGP WHERE IndiID = ?", id).ToList();
            }
        }

        public string[] GetHashTagNames()
        {
            var groups = Query<Hashtag>("SELECT GroupName FROM tblGP ORDER BY GroupName");
            List<string> hashtags = new List<string>();
            foreach (Hashtag group in groups)
            {
                hashtags.Add(group.GroupName);
            }
            return hashtags.ToArray();
        }

        public List<int> GetHashtagsAssigned(int id)
        {
            var links = Query<HashtagLinkage>("SELECT * FROM tblGX WHERE IndiID = ?", id).ToList();
            List<int> ids = new List<int>();
            foreach (var link in links)
            {
                ids.Add(link.IDGP);
            }
            return ids;
        }

        public void UpdateHashtagLinkage(int id, int idgp, bool assigned)
        {
            if (assigned)
            {
                // An existing link is found by scanning the person's hashtags, so assigning an
                // already linked tag writes nothing.
                foreach (Hashtag rec in GetHashtags(id))
                {
                    if (rec.IDGP == idgp)
                        return;
                }
                Insert(new HashtagLinkage() { IDGX = 0, IDGP = idgp, IndiID = id });
            }
            else
            {
                // Removing the tag deletes at most one matching link.
                var linkage = Query<HashtagLinkage>("SELECT * FROM tblGX WHERE IDGP = ? AND IndiID = ? LIMIT 1", idgp, id).FirstOrDefault();
                if (linkage != null)
                {
                    Delete(linkage);
                }
            }
        }

        public void DeleteHashtagLinkages(int idgp)
        {
            // Removes every link to the hashtag; the tblGP row itself is left in place.
            var linkages = Query<HashtagLinkage>("SELECT * FROM tblGX WHERE IDGP = ?", idgp).ToList();
            foreach (var linkage in linkages)
            {
                Delete(linkage);
            }
        }
        #endregion

        #region Stories

        public List<StoryInfo> GetStories(int id)
        {
            // Stories are linked to a record through tblWX, and the result follows the link's own
            // OrderX.
            return Query<StoryInfo>("SELECT * FROM tblWS JOIN tblWX ON tblWS.IDWS = tblWX.IDWS WHERE IndiID = ? ORDER BY tblWX.OrderX", id).ToList();
        }

        public List<StoryLink> GetStorySharerLinks(StoryInfo story)
        {
            return Query<StoryLink>("SELECT * FROM tblWX WHERE IDWS = ?", story.IDWS).ToList();
        }

        public int GetNextStoryOrder(StoryInfo story)
        {
            // One past the highest link order for this story, or 0 when it has no links.
            StoryLink storyLink = Query<StoryLink>("SELECT * FROM tblWX WHERE IDWS = ? ORDER BY OrderX", story.IDWS).LastOrDefault();
            if (storyLink == null)
                return 0;
            return storyLink.OrderX + 1;
        }

        public int GetNextStoryOrder(int id)
        {
            StoryLink storyLink = Query<StoryLink>("SELECT * FROM tblWX WHERE IndiID = ? ORDER BY OrderX", id).LastOrDefault();
            if (storyLink == null)
                return 0;
            return storyLink.OrderX + 1;
        }

        public List<StoryInfo> FindStories(string title)
        {
            // The title is a LIKE pattern, so the caller can pass % wildcards.
            return Query<StoryInfo>("SELECT * FROM tblWS WHERE StoryTitle LIKE ? ORDER BY StoryTitle", title).ToList();
        }
        #endregion

        public void Update(string tableName, string keyName, int keyValue, string columnName, string newValue, bool updateTime)
        {
            string time = "";
            if (updateTime)
            {
                DateTime now = DateTime.Now;
                int date = now.Year * 10000 + now.Month * 100 + now.Day;
                string ttime = now.ToString("HH:mm");
                time = string.Format(", Updated = {0}, UpdatedTime = '{1}'", date, ttime);
            }
            // Table, column and key are placed into the text, and only the value is bound as a
            // parameter. Update("tblIR","IDIR",12,"Surname","Jones",true) runs "UPDATE tblIR SET
            // Surname = ?, Updated = …, UpdatedTime = '…' WHERE IDIR = 12".
            string query = string.Format("UPDATE {0} SET {1} = ?{4} WHERE {2} = {3}", tableName, columnName, keyName, keyValue, time);
            Execute(query, newValue);
            // The cached person is removed so the next GetPerson rereads the row. The removal uses
            // keyValue, which matches a cache key only when keyName is IDIR.
            if (tableName == "tblIR")
                personCache.Remove(keyValue);
        }


        public void Update(string tableName, string keyName, int keyValue, string columnName, int newValue, bool updateTime)
        {
            string time = "";
            if (updateTime)
            {
                DateTime now = DateTime.Now;
                int date = now.Year * 10000 + now.Month * 100 + now.Day;
                string ttime = now.ToString("HH:mm");
                time = string.Format(", Updated = {0}, UpdatedTime = '{1}'", date, ttime);
            }
            // The int overload puts the new value into the SQL text instead of binding it, then
            // clears the cached person the same way.
            string query = string.Format("UPDATE {0} SET {1} = {2}{5} WHERE {3} = {4}", tableName, columnName, newValue, keyName, keyValue, time);
            Execute(query);
            if (tableName == "tblIR")
                personCache.Remove(keyValue);
        }

        public void WriteRelationships(Dictionary<int, Relationship> relationships, int startingId)
        {
            // The delete and every insert run in one explicit transaction, and
            // RelationshipDictionary is rebuilt alongside so the in-memory copy matches the table.
            Execute("BEGIN TRANSACTION");
            RelationshipDictionary.Clear();
            DeleteAll<Relationship>();
            foreach (Relationship relationship in relationships.Values)
            {
                RelationshipDictionary[relationship.IDIR] = relationship;
                Insert(relationship);
            }
            // Save the starting point as 0, which is how Families thinks of the starting point
            Relationship main = new Relationship(startingId, Relationship.Kind.Self, 0, 0, 0, "");
            RelationshipDictionary[0] = main;
            Insert(main);
            // The commit makes the whole replacement permanent in one step.
            Execute("COMMIT TRANSACTION");
        }
    }
}
