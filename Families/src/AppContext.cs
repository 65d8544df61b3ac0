/*
 * Holds the app's global navigation state in static members: the open Database, the current couple
 * and person, a back/forward history and a bookmark list kept at 200 entries, both stored in the
 * database too. Initialize must run after DB is assigned; it loads history and bookmarks, then
 * restores the newest history entry or falls back to the home couple. Navigation calls all go
 * through SetCurrentCouple, which has the database adjust the couple's orders and picks the
 * current person. History index 0 is the newest record, and HistoryIndex counts steps back from
 * it.
 */
using Families.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace Families {

	public class AppContext {

		static public string DocumentsRoot;
		static public string DatabaseName;
		static public string AppName;
		static public string NavigationContext;
		static public Database DB { get; set; }
		static public string DeviceName { get; set; }
		static public string DeviceModel { get; set; }
		static public string AppVersion { get; set; }
		static public Couple CurrentCouple { get; set; }
		static public int CurrentPersonId { get; set; }
		static public bool DataValid { get; set; }
		static public float ScreenDensity { get; set; }
		static public Settings AppSettings = new Settings ();

		static public bool Selecting { get; set; }
		static public List<HistoryRecord> HistoryList { get; set; }
		/// <summary>
		/// GoBack raises this and GoForward lowers it; adding history brings it back to 0.
		/// </summary>
		static public int HistoryIndex { get; set; }
		static public List<Bookmark> BookmarkList { get; set; }
		static public int SearchListIndex = -1;
		static public Database.SortBy SearchListSortBy = Database.SortBy.Surname;
		static public System.Type ViewType { get; set; }
		static public string HelpText1 { get; set; }
		static public List<int> MediaClipboard { get; set; }

		public enum SearchType {
			None,
			DetailedSearch,
			SurnameList,
			SearchByLocation,
			SearchByHashtag,
			PreviousSearch,
			SearchList
		}

		static public void Initialize () {
			HistoryList = DB.GetHistory ();
			HistoryIndex = 0;
			BookmarkList = DB.GetBookmarks ();
			CurrentPersonId = 0;
			CurrentCouple = null;
			if (HistoryList.Count > 0) {
				SetCurrentCoupleFromHistory ();
			}
			// Covers an empty history and a history whose people were all deleted, since
			// SetCurrentCoupleFromHistory then leaves CurrentCouple null.
			if (CurrentCouple == null) SetStartingCouple ();
			DataValid = true;
			MediaClipboard = new List<int> ();
		}

		/// <summary>
		/// Keeps the type names of the pages on the navigation stack, one per line, in
		/// NavigationContext and in run/context.txt under DocumentsRoot; any failure is swallowed,
		/// so the field can be set even when the file is not written.
		/// </summary>
		static public void SaveNavigationContext (Page page) {
			try {
				var builder = new System.Text.StringBuilder ();
				foreach (var p in page.Navigation.NavigationStack) {
					builder.AppendLine (p.GetType ().ToString ());
				}
				NavigationContext = builder.ToString ();
				var runFolder = Path.Combine (DocumentsRoot, "run");
				if (!Directory.Exists (runFolder)) {
					Directory.CreateDirectory (runFolder);
				}
				var contextFilePath = Path.Combine (runFolder, "context.txt");
				File.WriteAllText (contextFilePath, NavigationContext);
			} catch {}
		}

		static public void UpdateCurrentCouple (Couple couple) {
			SetCurrentCouple (couple);
			AddHistory ();
			HistoryIndex = 0;
		}

		// call this to make sure that a specific person is the current one (if not null)
		// in the coulple
		static public void UpdateCurrentCouple (Couple couple, int personId) {
			SetCurrentCouple (couple, personId);
			// Passing true stores personId in the history record, so going back later restores
			// this person rather than the couple's default.
			AddHistory (true);
			HistoryIndex = 0;
		}

		static public void UpdateCurrentCouple (Person person) {
			SetCurrentCouple (person);
			AddHistory (true);
			HistoryIndex = 0;
		}

		static public void SetCurrentCouple (Couple couple) {
			if (couple == null) return;
			DB.AdjustCoupleOrders (couple);
			CurrentCouple = couple;
			// A couple with no husband, such as a single-person couple built for a woman, makes
			// the wife current.
			if (CurrentCouple.IDIRHusb != 0)
				CurrentPersonId = CurrentCouple.IDIRHusb;
			else CurrentPersonId = CurrentCouple.IDIRWife;
			DataValid = true;
		}

		static public void SetCurrentCouple (Couple couple, int personId) {
			DB.AdjustCoupleOrders (couple);
			CurrentCouple = couple;
			CurrentPersonId = personId;
			DataValid = true;
		}

		/// <summary>
		/// Uses the preferred marriage when set, otherwise a single-person couple, then replaces
		/// the husband-or-wife default chosen by SetCurrentCouple with the person's own id.
		/// </summary>
		static public void SetCurrentCouple (Person person) {
			if (person == null) return;
			if (person.IDMRPref != 0) {
				SetCurrentCouple (DB.GetMarriage (person.IDMRPref));
			}
			else {
				SetCurrentCouple (CreateSinglePersonCouple (person));
			}
			CurrentPersonId = person.IDIR;
			DataValid = true;
		}

		static public Couple GetCoupleFromPerson (Person person) {
			if (person == null) return null;
			// returns couple that person is in, or makes up a single person couple
			if (person.IDMRPref != 0) {
				return DB.GetMarriage (person.IDMRPref);
			}
			return CreateSinglePersonCouple (person);
		}

		static public void GoHome () {
			SetStartingCouple (); // for now, just do the same as on startup
			HistoryIndex = 0;
		}

		static public bool IsHome () {
			var home = GetHomeCouple ();
			// Compares spouse ids rather than IDMR, so a single-person couple with IDMR 0 built
			// for the home person still counts as home.
			return (home != null && CurrentCouple != null && CurrentCouple.IDIRHusb == home.IDIRHusb && CurrentCouple.IDIRWife == home.IDIRWife);
		}

		static public void GoBack () {
			// The last index is the oldest record, so with 3 records HistoryIndex stops at 2.
			if (HistoryIndex < HistoryList.Count - 1) {
				HistoryIndex++;
				SetCurrentCoupleFromHistory ();
			}
		}

		static public void GoForward () {
			if (HistoryIndex > 0) {
				HistoryIndex--;
				SetCurrentCoupleFromHistory ();
			}
		}

		static private void SetCurrentCoupleFromHistory () {
			CurrentCouple = null;
			// first see if any referenced people have been deleted
			Person person;
			// Drops records whose person no longer exists, from both database and list, until a
			// valid record is found or the list is empty, in which case CurrentCouple stays null.
			while (true) {
				if (HistoryList.Count == 0) return;
				person = DB.GetPerson (HistoryList [HistoryIndex].IDIR);
				if (person != null) break;
				// person was deleted from database
				// remove history record
				DB.Delete (HistoryList [HistoryIndex]);
				HistoryList.RemoveAt (HistoryIndex);
				// Removing the oldest record can leave the index past the end, so it moves to the
				// new last one; with 4 records at index 3, it becomes 2.
				if (HistoryIndex > HistoryList.Count - 1) {
					if (HistoryIndex > 0) {
						HistoryIndex = HistoryList.Count - 1;
					}
				}
			}
			// Prefers the marriage stored in the record, then the person's preferred marriage, and
			// finally a single-person couple.
			Couple couple = DB.GetMarriage (HistoryList [HistoryIndex].IDMR);
			if (couple == null) {
				if (person.IDMRPref != 0) {
					couple = DB.GetMarriage (person.IDMRPref);
				}
			}
			if (couple == null) {
				SetCurrentCouple (CreateSinglePersonCouple (person));
				return;
			}
			SetCurrentCouple (couple);
			// Keeps the recorded person current only if still a spouse here; otherwise
			// SetCurrentCouple's husband-or-wife choice stands.
			if (person.IDIR == couple.IDIRHusb || person.IDIR == couple.IDIRWife) CurrentPersonId = person.IDIR;
		}

		// get home couple or person or null
		static public Couple GetHomeCouple () {
			// IDMRHead wins over IDIRHead; each setting is parsed with a default of 0, and 0 means
			// not set.
			int id = Util.StringToInt (DB.GetSetting ("IDMRHead"), 0);
			if (id != 0) {
				return DB.GetMarriage (id);
			}
			else {
				id = Util.StringToInt (DB.GetSetting ("IDIRHead"), 0);
				if (id != 0) {
					return GetCoupleFromPerson (DB.GetPerson (id));
				}
			}
			return null;
		}

		// called at startup to set current couple as home couple or first person in database
		static void SetStartingCouple () {
			Couple homeCouple = GetHomeCouple ();
			if (homeCouple == null) {
				// Without a home setting, the person from DB.GetInitialPerson becomes the start.
				Person person = DB.GetInitialPerson ();
				if (person != null) {
					// person was found
					int psp = person.IDMRPref;
					if (psp == 0) {
						homeCouple = CreateSinglePersonCouple (person);
					}
					else {
						var marriage = DB.GetMarriage (psp);
						homeCouple = marriage;
					}
				}
			}
			if (homeCouple != null) {
				SetCurrentCouple (homeCouple);
				AddHistory ();
			}
			else {
				// no couple/person, so force Family view
				CurrentCouple = new Couple ();
				ViewType = typeof (FamilyView);
			}
		}

		// create a single-person couple from person's information
		static Couple CreateSinglePersonCouple (Person person) {
			// Starts from the database's default marriage record with IDMR cleared to 0; any
			// gender other than FEMALE fills the husband side.
			var couple = DB.GetDefaultMarriage ();
			couple.IDMR = 0;
			if (person != null) {
				if (person.Gender != Person.FEMALE) {
					couple.IDIRHusb = person.IDIR;
					couple.HusbSurname = person.Surname;
					couple.HusbGivenName = person.GivenName;
					couple.HusbBirthSD = person.BirthSD;
				}
				else {
					couple.IDIRWife = person.IDIR;
					couple.WifeSurname = person.Surname;
					couple.WifeGivenName = person.GivenName;
					couple.WifeBirthSD = person.BirthSD;
				}
			}
			return couple;
		}

		// add the current item to the history, pushing back the last one if too many
		static void AddHistory () {
			AddHistory (false);
		}

		static void AddHistory (bool byPerson) {
			// Choosing a new couple while stepped back discards the newer records before
			// HistoryIndex, which also leaves HistoryIndex at 0.
			while (HistoryIndex > 0) {
				// remove newer history records
				DB.Delete (HistoryList [0]);
				HistoryList.RemoveAt (0);
				HistoryIndex--;
			}
			HistoryRecord hr;
			if (byPerson) {
				hr = new HistoryRecord (CurrentCouple, CurrentPersonId);
			}
			else {
				hr = new HistoryRecord (CurrentCouple);
			}
			if (hr.IDIR == 0 && hr.IDMR == 0) return;	// don't add blank history records
			if (HistoryList.Count > 0 && hr.IDIR == HistoryList [0].IDIR && hr.IDMR == HistoryList [0].IDMR) {
				return; // don't add if already the last one
			}
			// A new record gets an IDHL one below the newest, so a newest of 5 gives 4; an empty
			// list starts at 0.
			if (HistoryList.Count > 0)
				hr.IDHL = HistoryList [0].IDHL - 1;
			else hr.IDHL = 0;
			try {
				// The list changes only after the insert succeeds; on failure the error is traced
				// and only the trimming above has happened.
				DB.Insert (hr);
				HistoryList.Insert (0, hr);
				// Caps history at 200 by dropping the oldest records from the end.
				while (HistoryList.Count > 200) {
					DB.Delete (HistoryList.Last<HistoryRecord> ());
					HistoryList.RemoveAt (HistoryList.Count - 1);
				}
			}
			catch (System.Exception ex) {
				TraceIt.WriteLine ("! " + ex.Message);
			}
		}

		// add a bookmark for the passed-in item
		static public void AddBookmark (Bookmark bookmark) {
			// if bookmark is already bookmarked then remove it first
			for (var i = 0; i < BookmarkList.Count; i++) {
				var bookmarkItem = BookmarkList [i];
				if (bookmarkItem.IDMR == bookmark.IDMR && bookmarkItem.IDIR == bookmark.IDIR) {
					DB.Delete (bookmarkItem);
					BookmarkList.RemoveAt (i);
					break;
				}
			}

			// bookmark list is a queue with oldest removed when appending new bookmark
			if (BookmarkList.Count > 0)
				bookmark.IDHB = BookmarkList [0].IDHB - 1;
			else bookmark.IDHB = 0;

			// add the bookmark to the bookmark list
			try {
				DB.Insert (bookmark);
				BookmarkList = DB.GetBookmarks ();
			}
			catch (System.Exception ex) {
				TraceIt.WriteLine ("! " + ex.Message);
			}
			// AdjustBookmarks pads the list to 200, so each addition pushes the last entry out of
			// both list and database.
			while (BookmarkList.Count > 200) {
				DB.Delete (BookmarkList.Last<Bookmark> ());
				BookmarkList.RemoveAt (BookmarkList.Count - 1);
			}
		}

		// delete a specific bookmark from the bookmark list
		static public void DeleteBookmark (Bookmark bookmark) {
			DB.Delete (bookmark);
			AdjustBookmarks ();
		}

		static public void DeleteAllBookmarks () {
			// delete from database
			for (var index = 0; index < BookmarkList.Count; index++) {
				var bookmark = BookmarkList [index];
				// Blank padding entries with both ids 0 are left in place; AdjustBookmarks then
				// reloads and refills to 200.
				if (bookmark.IDMR != 0 || bookmark.IDIR != 0) {
					DB.Delete (bookmark);
				}
			}
			AdjustBookmarks ();
		}

		static public void DeleteObsoleteBookmarks () {
			// delete from database
			for (var index = 0; index < BookmarkList.Count; index++) {
				var bookmark = BookmarkList [index];
				// Because of the else-if, a bookmark whose marriage still exists is kept without
				// checking its person.
				if (bookmark.IDMR != 0 && DB.GetMarriage (bookmark.IDMR) == null) {
					DB.Delete (bookmark);
				}
				else if (bookmark.IDIR != 0 && DB.GetPerson (bookmark.IDIR) == null) {
					DB.Delete (bookmark);
				}
			}
			AdjustBookmarks ();
		}

		/// <summary>
		/// Reloads bookmarks and pads with blank bookmarks up to 200, numbering IDHB upward from
		/// the last entry's: 195 entries ending at 10 get blanks 11 to 15, and an empty list gets 1
		/// to 200.
		/// </summary>
		static void AdjustBookmarks () {
			BookmarkList = DB.GetBookmarks ();
			// add back if fewer than 200 items
			int index = 1;
			if (BookmarkList.Count > 0)
				index = BookmarkList [BookmarkList.Count - 1].IDHB + 1;
			while (BookmarkList.Count < 200) {
				Bookmark bookmark = new Bookmark ();
				bookmark.IDHB = index++;
				DB.Insert (bookmark);
				BookmarkList.Add (bookmark);
			}
		}
	}
}
