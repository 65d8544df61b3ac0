-- Sample family file for the genealogy app, in the layout Families.Database expects
-- (Families/src/Database.cs and the mapped classes in Families/src/Data).
-- Build it with:  sqlite3 family.sqlite < tests/data/family.sql
--
-- Every table holds each column its mapped class maps (sqlite-net writes them all) and each
-- column the raw SQL names; keys are declared as the classes declare them. Unset columns
-- default to 0 or '' (SetFsid inserts DEFAULT VALUES and relies on IDIR 0). The app creates
-- Images, Relationship and SearchList itself when it opens the file.
--
-- Version 9.0: 8+ reads events through tblEX; 9+ offers hashtags, stories and Find a Grave.
-- People (tblIR IDIR / row ID): 1/2 John Smith, 2/3 Mary Jones (his wife), 3/4 Robert Smith
-- (their son), 4/5 George Smith and 5/6 Edith Brown (John's parents).
-- Couples (tblMR IDMR / row ID): 1/2 John & Mary (the home couple), 2/3 George & Edith.
-- Counter rows: tblIR IDIR 0 keeps the next free IDIR in IDAR; tblMR IDMR 0 (row ID 1) keeps
-- the next free IDMR in IDTRSeal. Places start at IDLR 2 (0 and 1 mean no place).
-- Dates: kind, flag, ddmmyyyy, ddmmyyyy (Date.cs); the ...SD columns are yyyymmdd.
-- Blank rows: tblMS IDMS 1 (what AddMarriage sets); tblCS, tblCP and tblTL ID 0 (what a
-- newly added child or to-do holds).

BEGIN TRANSACTION;

CREATE TABLE tblHR (Item TEXT PRIMARY KEY, Setting TEXT DEFAULT '');
INSERT INTO tblHR (Item, Setting) VALUES
  ('Version', '9.0'), ('LegacyVer', '9.0'), ('IDMRHead', '1'), ('IDIRHead', '1');

CREATE TABLE tblIR (
  ID INTEGER PRIMARY KEY AUTOINCREMENT, IDIR INTEGER DEFAULT 0, FSID TEXT DEFAULT '',
  Surname TEXT DEFAULT '', SoundsLike TEXT DEFAULT '', GivenName TEXT DEFAULT '',
  Prefix TEXT DEFAULT '', Title TEXT DEFAULT '', Gender INTEGER DEFAULT 0,
  BirthSD INTEGER DEFAULT 0, BirthD TEXT DEFAULT '', IDLRBirth INTEGER DEFAULT 0,
  ChrisSD INTEGER DEFAULT 0, ChrisD TEXT DEFAULT '', IDLRChris INTEGER DEFAULT 0,
  DeathSD INTEGER DEFAULT 0, DeathD TEXT DEFAULT '', IDLRDeath INTEGER DEFAULT 0,
  BuriedSD INTEGER DEFAULT 0, BuriedD TEXT DEFAULT '', IDLRBuried INTEGER DEFAULT 0,
  Cremated INTEGER DEFAULT 0, IDARBirth INTEGER DEFAULT 0, IDARChris INTEGER DEFAULT 0,
  IDARDeath INTEGER DEFAULT 0, IDARBuried INTEGER DEFAULT 0,
  BirthNote TEXT DEFAULT '', ChrisNote TEXT DEFAULT '', DeathNote TEXT DEFAULT '',
  BuriedNote TEXT DEFAULT '', BaptismNote TEXT DEFAULT '', EndowNote TEXT DEFAULT '',
  Living INTEGER DEFAULT 0, BaptismSD INTEGER DEFAULT 0, BaptismD TEXT DEFAULT '',
  EndowSD INTEGER DEFAULT 0, EndowD TEXT DEFAULT '', IDMRPref INTEGER DEFAULT 0,
  IDMRParents INTEGER DEFAULT 0, IDAR INTEGER DEFAULT 0, UserRef TEXT DEFAULT '',
  AncestralRef TEXT DEFAULT '', Notes TEXT DEFAULT '', ReferencesX TEXT DEFAULT '',
  Medical TEXT DEFAULT '', DeathCause TEXT DEFAULT '', PPCheck INTEGER DEFAULT 0,
  Added INTEGER DEFAULT 0, AddedTime TEXT DEFAULT '', Updated INTEGER DEFAULT 0,
  UpdatedTime TEXT DEFAULT '', IntelliShare TEXT DEFAULT '', NeverMarried INTEGER DEFAULT 0,
  PPExclude TEXT DEFAULT '', Private INTEGER DEFAULT 0,
  Tag1 INTEGER DEFAULT 0, Tag2 INTEGER DEFAULT 0, Tag3 INTEGER DEFAULT 0,
  Tag4 INTEGER DEFAULT 0, Tag5 INTEGER DEFAULT 0, Tag6 INTEGER DEFAULT 0,
  Tag7 INTEGER DEFAULT 0, Tag8 INTEGER DEFAULT 0, Tag9 INTEGER DEFAULT 0);
-- Row IDIR 0 is the template AddNewPerson copies; its IDAR is the next free IDIR.
INSERT INTO tblIR (ID, IDIR, IDAR) VALUES (1, 0, 6);
INSERT INTO tblIR (ID, IDIR, Surname, SoundsLike, GivenName, Gender, BirthSD, BirthD, IDLRBirth,
    DeathSD, DeathD, Living, IDMRPref, IDMRParents, IDAR, Notes, PPCheck, Added, AddedTime,
    Updated, UpdatedTime, IntelliShare, PPExclude) VALUES
  (2, 1, 'Smith', 'S530', 'John', 0, 19300312, '001203193000000000', 2, 0, '', 0, 1, 2, 1,
    'Worked for the railway all his life.', 1, 20240115, '10:00', 20240115, '10:00',
    '3f2a9c1e5b7d4e8fa1c2d3e4f5a6b7c8', 'none'),
  (3, 2, 'Jones', 'J520', 'Mary', 1, 19320805, '000508193200000000', 0, 0, '', 0, 1, 0, 0,
    '', 1, 20240115, '10:00', 20240115, '10:00', '4a1b2c3d4e5f60718293a4b5c6d7e8f9', 'none'),
  (4, 3, 'Smith', 'S530', 'Robert', 0, 19581120, '002011195800000000', 2, 0, '', 0, 0, 1, 0,
    '', 1, 20240115, '10:05', 20240115, '10:05', '5b2c3d4e5f60718293a4b5c6d7e8f90a', 'none'),
  (5, 4, 'Smith', 'S530', 'George', 0, 19000000, '100000190000000000', 0, 19750203,
    '000302197500000000', 1, 2, 0, 0, '', 1, 20240115, '10:10', 20240115, '10:10',
    '6c3d4e5f60718293a4b5c6d7e8f90a1b', 'none'),
  (6, 5, 'Brown', 'B650', 'Edith', 1, 19020000, '000000190200000000', 0, 19810714,
    '001407198100000000', 1, 2, 0, 0, '', 1, 20240115, '10:10', 20240115, '10:10',
    '7d4e5f60718293a4b5c6d7e8f90a1b2c', 'none');

CREATE TABLE tblMR (
  ID INTEGER PRIMARY KEY AUTOINCREMENT, IDMR INTEGER DEFAULT 0, IDIRHusb INTEGER DEFAULT 0,
  HusbOrder INTEGER DEFAULT 0, HusbPrefMar INTEGER DEFAULT 0, HusbSurname TEXT DEFAULT '',
  HusbGivenName TEXT DEFAULT '', HusbMarrSurname TEXT DEFAULT '', HusbBirthSD INTEGER DEFAULT 0,
  IDIRWife INTEGER DEFAULT 0, WifeOrder INTEGER DEFAULT 0, WifePrefMar INTEGER DEFAULT 0,
  WifeSurname TEXT DEFAULT '', WifeGivenName TEXT DEFAULT '', WifeMarrSurname TEXT DEFAULT '',
  WifeBirthSD INTEGER DEFAULT 0, MarriedNameRule INTEGER DEFAULT 0, IDMS INTEGER DEFAULT 0,
  MarD TEXT DEFAULT '', MarSD INTEGER DEFAULT 0, MarEndD TEXT DEFAULT '', MarEndSD INTEGER DEFAULT 0,
  IDLRMar INTEGER DEFAULT 0, IDTRSeal INTEGER DEFAULT 0, NoChildren INTEGER DEFAULT 0,
  NotMarried INTEGER DEFAULT 0, Notes TEXT DEFAULT '', Added INTEGER DEFAULT 0,
  AddedTime TEXT DEFAULT '', Updated INTEGER DEFAULT 0, UpdatedTime TEXT DEFAULT '',
  IDAR INTEGER DEFAULT 0, HPhrase TEXT DEFAULT '', WPhrase TEXT DEFAULT '', UserRef TEXT DEFAULT '',
  Private INTEGER DEFAULT 0,
  Tag1 INTEGER DEFAULT 0, Tag2 INTEGER DEFAULT 0, Tag3 INTEGER DEFAULT 0,
  Tag4 INTEGER DEFAULT 0, Tag5 INTEGER DEFAULT 0, Tag6 INTEGER DEFAULT 0,
  Tag7 INTEGER DEFAULT 0, Tag8 INTEGER DEFAULT 0, Tag9 INTEGER DEFAULT 0);
-- Row ID 1 / IDMR 0 is the template GetDefaultMarriage copies; its IDTRSeal is the next free IDMR.
INSERT INTO tblMR (ID, IDMR, IDMS, IDTRSeal) VALUES (1, 0, 1, 3);
INSERT INTO tblMR (ID, IDMR, IDIRHusb, HusbPrefMar, HusbSurname, HusbGivenName, HusbBirthSD,
    IDIRWife, WifePrefMar, WifeSurname, WifeGivenName, WifeBirthSD, IDMS, MarD, MarSD, IDLRMar,
    Added, AddedTime, Updated, UpdatedTime) VALUES
  (2, 1, 1, 1, 'Smith', 'John', 19300312, 2, 1, 'Jones', 'Mary', 19320805, 1,
    '001506195500000000', 19550615, 2, 20240115, '10:00', 20240115, '10:00'),
  (3, 2, 4, 1, 'Smith', 'George', 19000000, 5, 1, 'Brown', 'Edith', 19020000, 1,
    '002204192500000000', 19250422, 0, 20240115, '10:10', 20240115, '10:10');

CREATE TABLE tblCR (
  IDCR INTEGER PRIMARY KEY AUTOINCREMENT, IDMR INTEGER DEFAULT 0, IDIR INTEGER DEFAULT 0,
  OrderX INTEGER DEFAULT 0, PrefChild INTEGER DEFAULT 0, IDCS INTEGER DEFAULT 0,
  IDCPDad INTEGER DEFAULT 0, IDCPMom INTEGER DEFAULT 0, CPDadPrivate INTEGER DEFAULT 0,
  CPMomPrivate INTEGER DEFAULT 0);
INSERT INTO tblCR (IDCR, IDMR, IDIR, OrderX, PrefChild, IDCS, IDCPDad, IDCPMom) VALUES
  (1, 1, 3, 0, 1, 0, 1, 1),
  (2, 2, 1, 0, 1, 0, 1, 1);

CREATE TABLE tblCS (IDCS INTEGER PRIMARY KEY, ChildStatus TEXT DEFAULT '');
INSERT INTO tblCS VALUES (0, ''), (1, 'Twin'), (2, 'Stillborn');
CREATE TABLE tblCP (IDCP INTEGER PRIMARY KEY, CPRelation TEXT DEFAULT '');
INSERT INTO tblCP VALUES (0, ''), (1, 'Birth'), (2, 'Adopted'), (3, 'Step'), (4, 'Foster');
CREATE TABLE tblMS (IDMS INTEGER PRIMARY KEY, MarStatus TEXT DEFAULT '');
INSERT INTO tblMS VALUES (1, ''), (2, 'Divorced'), (3, 'Separated'), (4, 'Partners');

-- Names: OrderX 0 is the primary name, -1 a married name, 1 and up alternate names.
CREATE TABLE tblNR (IDNR INTEGER PRIMARY KEY AUTOINCREMENT, Surname TEXT DEFAULT '');
INSERT INTO tblNR VALUES (1, 'Smith'), (2, 'Jones'), (3, 'Brown');
CREATE TABLE tblNX (
  IDNX INTEGER PRIMARY KEY AUTOINCREMENT, IDNR INTEGER DEFAULT 0, IDIR INTEGER DEFAULT 0,
  Surname TEXT DEFAULT '', SoundsLike TEXT DEFAULT '', GivenName TEXT DEFAULT '',
  Prefix TEXT DEFAULT '', Title TEXT DEFAULT '', OrderX INTEGER DEFAULT 0);
INSERT INTO tblNX (IDNX, IDNR, IDIR, Surname, SoundsLike, GivenName, OrderX) VALUES
  (1, 1, 1, 'Smith', 'S530', 'John', 0),
  (2, 2, 2, 'Jones', 'J520', 'Mary', 0),
  (3, 1, 3, 'Smith', 'S530', 'Robert', 0),
  (4, 1, 4, 'Smith', 'S530', 'George', 0),
  (5, 3, 5, 'Brown', 'B650', 'Edith', 0),
  (6, 1, 2, 'Smith', 'S530', 'Mary', -1),
  (7, 1, 3, 'Smith', 'S530', 'Bob', 1);

CREATE TABLE tblLR (
  IDLR INTEGER PRIMARY KEY AUTOINCREMENT, Location TEXT DEFAULT '', SortedLocation TEXT DEFAULT '',
  Latitude TEXT DEFAULT '', Longitude TEXT DEFAULT '', ShortName TEXT DEFAULT '',
  Preposition TEXT DEFAULT '', Notes TEXT DEFAULT '');
INSERT INTO tblLR VALUES (2, 'Springfield, Sangamon, Illinois, USA',
  'USA, Illinois, Sangamon, Springfield', '394806.120', '-893836.960', 'Springfield', 'in', '');

-- Addresses: Kind 0 mailing, 1 event, 2 repository.
CREATE TABLE tblAR (
  IDAR INTEGER PRIMARY KEY AUTOINCREMENT, Kind INTEGER DEFAULT 0, Style INTEGER DEFAULT 0,
  AddrName TEXT DEFAULT '', AddrSort TEXT DEFAULT '', Address1 TEXT DEFAULT '',
  Address2 TEXT DEFAULT '', City TEXT DEFAULT '', State TEXT DEFAULT '', ZipCode TEXT DEFAULT '',
  Country TEXT DEFAULT '', Latitude TEXT DEFAULT '', Longitude TEXT DEFAULT '',
  Phone1 TEXT DEFAULT '', Phone2 TEXT DEFAULT '', Email TEXT DEFAULT '', HomePage TEXT DEFAULT '',
  AddrNotes TEXT DEFAULT '', Private INTEGER DEFAULT 0);
INSERT INTO tblAR (IDAR, Kind, AddrName, AddrSort, Address1, City, State, ZipCode, Country,
    Phone1, Email, HomePage) VALUES
  (1, 0, 'John Smith', 'Smith, John', '12 Elm Street', 'Springfield', 'Illinois', '62701', 'USA',
    '217-555-0142', 'john.smith@example.com', 'https://example.com/smith');

-- Events (8+): tblER holds the event, IDIDOwner the owner's tblIR row ID; each person sharing
-- it has a tblEX link (IDERType 0, IDIR = IDIR, IDRO = role; the owner's link has role 0).
-- Births, christenings, deaths and burials stay on the tblIR row.
CREATE TABLE tblET (
  IDET INTEGER PRIMARY KEY AUTOINCREMENT, EventType TEXT DEFAULT '', ShowDate INTEGER DEFAULT 0,
  ShowDescription INTEGER DEFAULT 0, ShowPlace INTEGER DEFAULT 0);
INSERT INTO tblET VALUES
  (1, 'Residence', 1, 1, 1), (2, 'Occupation', 1, 1, 1), (3, 'Census', 1, 0, 1),
  (4, 'Graduation', 1, 1, 1), (5, 'Military service', 1, 1, 1), (6, 'Immigration', 1, 0, 1),
  (7, 'Engagement', 1, 0, 1), (8, 'Divorce', 1, 0, 1);
CREATE TABLE tblER (
  IDER INTEGER PRIMARY KEY AUTOINCREMENT, IDIR INTEGER DEFAULT 0, IDType INTEGER DEFAULT 0,
  IDIDOwner INTEGER DEFAULT 0, IDET INTEGER DEFAULT 0, OrderX INTEGER DEFAULT 0,
  EventSD INTEGER DEFAULT 0, EventD TEXT DEFAULT '', IDLREvent INTEGER DEFAULT 0,
  "Desc" TEXT DEFAULT '', IDAR INTEGER DEFAULT 0, Description TEXT DEFAULT '');
INSERT INTO tblER VALUES (1, 1, 0, 2, 1, 0, 19560901, '000109195600000000', 2,
  'Rented until 1964.', 0, '12 Elm Street');
CREATE TABLE tblEX (
  IDEX INTEGER PRIMARY KEY AUTOINCREMENT, IDIR INTEGER DEFAULT 0, IDType INTEGER DEFAULT 0,
  OrderX INTEGER DEFAULT 0, IDERType INTEGER DEFAULT 0, IDER INTEGER DEFAULT 0,
  IDRO INTEGER DEFAULT 0, Given TEXT DEFAULT '', Surname TEXT DEFAULT '', Notes TEXT DEFAULT '',
  SentenceOverride TEXT DEFAULT '', Private INTEGER DEFAULT 0, AddSharedNotes INTEGER DEFAULT 0);
INSERT INTO tblEX (IDEX, IDIR, IDType, OrderX, IDERType, IDER, IDRO, Given, Surname) VALUES
  (1, 1, 0, 0, 0, 1, 0, 'John', 'Smith'),
  (2, 2, 0, 0, 0, 1, 1, 'Mary', 'Jones');
CREATE TABLE tblRO (
  IDRO INTEGER PRIMARY KEY AUTOINCREMENT, EventName TEXT DEFAULT '', Role TEXT DEFAULT '',
  DefaultRole INTEGER DEFAULT 0, Sentence TEXT DEFAULT '', Sentence2 TEXT DEFAULT '',
  Sentence3 TEXT DEFAULT '', Sentence4 TEXT DEFAULT '', Sentence5 TEXT DEFAULT '',
  Sentence6 TEXT DEFAULT '', Sentence7 TEXT DEFAULT '', Sentence8 TEXT DEFAULT '',
  Tag1 INTEGER DEFAULT 0, Used INTEGER DEFAULT 0);
INSERT INTO tblRO (IDRO, EventName, Role, DefaultRole, Used) VALUES
  (1, 'Residence', 'Household member', 1, 1), (2, 'Residence', 'Witness', 0, 0),
  (3, 'Birth', 'Witness', 1, 0);

-- Media (pictures, audio, video, documents); the sample's are at the end, with their bytes.
CREATE TABLE tblBR (
  IDBR INTEGER PRIMARY KEY AUTOINCREMENT, IDIR INTEGER DEFAULT 0, IDType INTEGER DEFAULT 0,
  PicType INTEGER DEFAULT 0, PicOrder INTEGER DEFAULT 0, PicName TEXT DEFAULT '',
  PicNameURL TEXT DEFAULT '', IDBPPic INTEGER DEFAULT 0, PicCaption TEXT DEFAULT '',
  PicDate TEXT DEFAULT '', PicDesc TEXT DEFAULT '', PicSoundName TEXT DEFAULT '',
  PicSoundNameURL TEXT DEFAULT '', IDBPSound INTEGER DEFAULT 0, PicPref INTEGER DEFAULT 0,
  ImageId INTEGER DEFAULT 0);

-- Sources: a master source (tblSR) of a source type (tblST), cited on John by a detail source
-- (tblSX Type 0 = unspecified person source, IDIME = his IDIR).
CREATE TABLE tblST (IDST INTEGER PRIMARY KEY AUTOINCREMENT, SrcType TEXT DEFAULT '');
INSERT INTO tblST VALUES (1, 'Book'), (2, 'Census'), (3, 'Vital record');
CREATE TABLE tblSR (
  IDSR INTEGER PRIMARY KEY AUTOINCREMENT, IDST INTEGER DEFAULT 0, SrcName TEXT DEFAULT '',
  SrcTitle TEXT DEFAULT '', SrcAuthor TEXT DEFAULT '', SrcPubl TEXT DEFAULT '',
  SrcText TEXT DEFAULT '', SrcNote TEXT DEFAULT '', SrcCallNum TEXT DEFAULT '',
  IDAR INTEGER DEFAULT 0, EnteredSD INTEGER DEFAULT 0, EnteredD TEXT DEFAULT '',
  FilingRef TEXT DEFAULT '', Verified INTEGER DEFAULT 0, Published INTEGER DEFAULT 0,
  SrcMPub TEXT DEFAULT '', SrcRollNum TEXT DEFAULT '');
INSERT INTO tblSR (IDSR, IDST, SrcName, SrcTitle, SrcAuthor, SrcPubl, SrcCallNum, EnteredSD,
    EnteredD) VALUES
  (1, 3, 'Springfield birth register 1925-1935', 'Register of births',
    'Sangamon County Clerk', 'Springfield, Illinois', 'SC-B-1930', 20240115, '001501202400000000');
CREATE TABLE tblSX (
  IDSX INTEGER PRIMARY KEY AUTOINCREMENT, IDSR INTEGER DEFAULT 0, IDIME INTEGER DEFAULT 0,
  Type INTEGER DEFAULT 0, SrcDetail TEXT DEFAULT '', SrcDetText TEXT DEFAULT '',
  SrcDetNote TEXT DEFAULT '', SrcSurety INTEGER DEFAULT 0, EnteredD TEXT DEFAULT '',
  EnteredSD INTEGER DEFAULT 0, FilingRef TEXT DEFAULT '', OrderX INTEGER DEFAULT 0,
  Verified INTEGER DEFAULT 0);
INSERT INTO tblSX (IDSX, IDSR, IDIME, Type, SrcDetail, SrcDetText, SrcSurety, EnteredD,
    EnteredSD) VALUES
  (1, 1, 1, 0, 'Entry 412', 'John, son of George Smith and Edith Brown.', 3,
    '001501202400000000', 20240115);

-- History (newest has the lowest IDHL) and bookmarks; the app keeps both.
CREATE TABLE tblHL (IDHL INTEGER PRIMARY KEY, IDIR INTEGER DEFAULT 0, IDMR INTEGER DEFAULT 0);
CREATE TABLE tblHB (IDHB INTEGER PRIMARY KEY, IDIR INTEGER DEFAULT 0, IDMR INTEGER DEFAULT 0);
INSERT INTO tblHB VALUES (0, 4, 2);

-- To-do: ToDoType 0 research, Status 1 open, Priority 1 medium.
CREATE TABLE tblTC (IDTC INTEGER PRIMARY KEY, Category TEXT DEFAULT '');
INSERT INTO tblTC VALUES (1, 'Vital records'), (2, 'Census');
CREATE TABLE tblTL (IDTL INTEGER PRIMARY KEY, Locality TEXT DEFAULT '');
INSERT INTO tblTL VALUES (0, ''), (1, 'Springfield'), (2, 'Chicago');
CREATE TABLE tblTD (
  IDTD INTEGER PRIMARY KEY AUTOINCREMENT, ToDoType INTEGER DEFAULT 0, IDIR INTEGER DEFAULT 0,
  IDTC INTEGER DEFAULT 0, IDTL INTEGER DEFAULT 0, ToDoName TEXT DEFAULT '',
  OpenedD TEXT DEFAULT '', OpenedSD INTEGER DEFAULT 0, ReminderD TEXT DEFAULT '',
  ReminderSD INTEGER DEFAULT 0, ClosedD TEXT DEFAULT '', IDAR INTEGER DEFAULT 0,
  Status INTEGER DEFAULT 0, Priority INTEGER DEFAULT 0, "Desc" TEXT DEFAULT '',
  Results TEXT DEFAULT '', FilingRef TEXT DEFAULT '', Tag1 INTEGER DEFAULT 0);
INSERT INTO tblTD (IDTD, ToDoType, IDIR, IDTC, IDTL, ToDoName, OpenedD, OpenedSD, Status,
    Priority, "Desc") VALUES
  (1, 0, 4, 1, 1, 'Find the death certificate of George Smith', '001501202400000000', 20240115,
    1, 1, 'Ask the Sangamon County Clerk.');

-- Hashtags, stories and Find a Grave ids (9+) link to people by their tblIR row ID.
CREATE TABLE tblGP (IDGP INTEGER PRIMARY KEY AUTOINCREMENT, GroupName TEXT DEFAULT '',
  GroupDesc TEXT DEFAULT '');
INSERT INTO tblGP VALUES (1, 'Veterans', 'Served in the armed forces');
CREATE TABLE tblGX (IDGX INTEGER PRIMARY KEY AUTOINCREMENT, IDGP INTEGER DEFAULT 0,
  IndiID INTEGER DEFAULT 0);
INSERT INTO tblGX VALUES (1, 1, 5);
CREATE TABLE tblWS (
  IDWS INTEGER PRIMARY KEY AUTOINCREMENT, StoryTitle TEXT DEFAULT '', StoryD TEXT DEFAULT '',
  StorySD INTEGER DEFAULT 0, IDLRStory INTEGER DEFAULT 0, Story TEXT DEFAULT '',
  Private INTEGER DEFAULT 0);
INSERT INTO tblWS VALUES (1, 'The move to Elm Street', '000109195600000000', 19560901, 2,
  'In 1956 John and Mary moved into the house on Elm Street, where Robert grew up.', 0);
CREATE TABLE tblWX (IDWX INTEGER PRIMARY KEY AUTOINCREMENT, IDWS INTEGER DEFAULT 0,
  IndiID INTEGER DEFAULT 0, OrderX INTEGER DEFAULT 0);
INSERT INTO tblWX VALUES (1, 1, 2, 0), (2, 1, 3, 0);
CREATE TABLE tblIV (Kind INTEGER DEFAULT 0, ID INTEGER PRIMARY KEY, Value TEXT DEFAULT '');
INSERT INTO tblIV VALUES (1, 5, '10000001');

-- FamilySearch ids (Version "7o" and later); no primary key, as in the class.
CREATE TABLE tblFS (
  IDIR INTEGER DEFAULT 0, FSID TEXT DEFAULT '', FSSync INTEGER DEFAULT 0,
  FSOrdinance INTEGER DEFAULT 0, FSVersion TEXT DEFAULT '', HasDups INTEGER DEFAULT 0,
  TempleCount INTEGER DEFAULT 0, TempleDone INTEGER DEFAULT 0, TaskMatch INTEGER DEFAULT 0,
  TaskSearch INTEGER DEFAULT 0, TaskDups INTEGER DEFAULT 0, TaskSync INTEGER DEFAULT 0,
  TaskStand INTEGER DEFAULT 0, TaskTemple INTEGER DEFAULT 0, LastUpdate TEXT DEFAULT '',
  UpdateTaskVersion TEXT DEFAULT '', MatchExclude TEXT DEFAULT '', MatchNever TEXT DEFAULT '',
  MatchSkip TEXT DEFAULT '');


-- Media: John's will (document, PicType 3), an interview with him (audio, 1) and the film of
-- his wedding (video, 2, on the marriage: IDType 20). Their bytes are in Images, the table the
-- app creates as it is here.
CREATE TABLE IF NOT EXISTS Images (ImageId INTEGER PRIMARY KEY AUTOINCREMENT, Image BLOB, Thumbnail BLOB);
INSERT INTO Images (Image) VALUES (CAST('Last will and testament of John Smith, 1989.' AS BLOB));
INSERT INTO tblBR (IDIR, IDType, PicType, PicCaption, PicSoundName, ImageId)
  VALUES (1, 0, 3, 'Will', 'will.txt', last_insert_rowid());
INSERT INTO Images (Image) VALUES (X'4944330300000000000A');
INSERT INTO tblBR (IDIR, IDType, PicType, PicCaption, PicSoundName, ImageId)
  VALUES (1, 0, 1, 'Interview', 'interview.mp3', last_insert_rowid());
INSERT INTO Images (Image) VALUES (X'0000001866747970');
INSERT INTO tblBR (IDIR, IDType, PicType, PicCaption, PicSoundName, ImageId)
  VALUES (1, 20, 2, 'Wedding', 'wedding.mp4', last_insert_rowid());

COMMIT;
