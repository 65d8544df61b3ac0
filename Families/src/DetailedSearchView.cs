/*
 * Builds a page for choosing up to three search conditions on people, turns them into one SQL
 * select, runs it and stores the matches as the search list. SetupSearchDataList fills a table of
 * searchable fields, each with its SQL test column, joins and comparison kind, sorted by
 * translated name. The static FieldNames list mirrors that order, so an index in one finds the
 * same field in the other. Every edit changes the searchConditions array and calls Layout, which
 * rebuilds all cells through AddSearchCondition. CreateList calls GetJoinWhere per condition, then
 * joins the pieces into one query. LoadSearch and SaveSearch keep conditions as XML .search files.
 */
namespace Families
{
	using Acr.UserDialogs;

	using Families.Data;

	using MR.Gestures;

	using Rg.Plugins.Popup.Extensions;
	using Rg.Plugins.Popup.Pages;

	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;
	using System.Xml;
	using System.Xml.Serialization;

	using Xamarin.Essentials;
	using Xamarin.Forms;

	/// <summary>
	/// Page state lives in searchConditions, expanded and searchListAction. Tap handlers change
	/// these and call Layout, which throws away the whole table view and builds a new one from that
	/// state.
	/// </summary>
	public class DetailedSearchView : FamiliesContentPage
	{
		#region Enums

		/// <summary>
		/// The names of these members are translated and shown as choices, and the chosen position
		/// is cast back to the enum, so member order is the order in the popup.
		/// </summary>
		private enum SearchListActions
		{
			/// <summary>
			/// CreateList passes true to WriteSearchList for this mode, so the stored list is
			/// replaced by the new matches.
			/// </summary>
			ClearBeforeSearch,
			/// <summary>
			/// The only mode that passes false to WriteSearchList; afterwards the whole stored list
			/// is read back and shown.
			/// </summary>
			AddToList,
			/// <summary>
			/// The query reads names from the SearchList table instead of tblNX, so only people
			/// already on the list can match.
			/// </summary>
			OnlySearchList
		}
		#endregion

		#region Classes

		/// <summary>
		/// Describes one searchable field. A leaf carries Test, Comparison and its Joins; a group
		/// built with the two-argument constructor carries only a Name and SubData, and the test
		/// comes from the chosen subfield.
		/// </summary>
		private class SearchData
		{
			#region Enums

			/// <summary>
			/// Chooses which list of condition names GetConditionValues returns and which branch
			/// GetJoinWhere uses to write the SQL test.
			/// </summary>
			public enum ComparisonType
			{
				DateComparison,
				TextComparison,
				NumberComparison,
				EqualNotEqualComparison,
				EqualToComparison,
				EqualToChildStatusComparison
			};

			public enum DisplayType
			{
				Date,
				Number,
				Text,
				Boolean
			};
			#endregion

			#region Properties
			public string Name { get; set; }

			/// <summary>
			/// Passed to the value entry cell as its length limit; stays 0 for fields that do not
			/// set it.
			/// </summary>
			public int MaximumLength { get; set; }

			public ComparisonType Comparison { get; set; }

			/// <summary>
			/// Fixed choices shown in a selection popup. For EqualToComparison the position of the
			/// chosen text is the number written into the SQL.
			/// </summary>
			public string[] Values { get; set; }

			/// <summary>
			/// Join clauses appended after the base select when this field is used. Several fields
			/// share one list object, so adding to it changes all of them.
			/// </summary>
			public List<string> Joins { get; set; }

			/// <summary>
			/// Used instead of Joins for an EqualTo test with an empty value, so people with no
			/// linked row are not dropped by an inner join.
			/// </summary>
			public List<string> NullJoins { get; set; }

			/// <summary>
			/// Text beginning with " or " that GetJoinWhere appends inside brackets when an EqualTo
			/// test has an empty value.
			/// </summary>
			public string NullTest { get; set; }

			/// <summary>
			/// Column expression placed on the left of the comparison, for example tblIR.Surname.
			/// </summary>
			public string Test { get; set; }

			/// <summary>
			/// Subfields of a group; null for a leaf, which AddSearchCondition and GetJoinWhere use
			/// to tell the two apart.
			/// </summary>
			public List<SearchData> SubData { get; set; }
			#endregion

			#region Constructors

			/// <summary>
			/// Starts Joins as an empty list so a leaf that sets no joins can still be enumerated
			/// in GetJoinWhere.
			/// </summary>
			public SearchData()
			{
				this.Joins = new List<string>();
			}

			/// <summary>
			/// Leaves Joins null; the group's own joins are never read, because GetJoinWhere moves
			/// to the chosen subfield first.
			/// </summary>
			public SearchData(string name, List<SearchData> subData)
			{
				this.Name = name;
				this.SubData = subData;
			}
			#endregion
		}

		/// <summary>
		/// Serialized as an array by XmlSerializer into the last-search setting and into .search
		/// files. The static lists are not part of the XML, because XmlSerializer writes only
		/// instance members.
		/// </summary>
		[Serializable]
		public class SearchCondition
		{
			#region Enums

			/// <summary>
			/// None marks a condition as off. The first condition has no action cell, so its action
			/// is only an on flag and its SQL always starts with "where".
			/// </summary>
			public enum ActionType { None, And, Or }
			#endregion

			#region Properties

			/// <summary>
			/// Untranslated field names in searchDataList order. The list is static, so it is
			/// shared by every instance of the page and rebuilt by each constructor.
			/// </summary>
			public static List<string> FieldNames;
			/// <summary>
			/// Subfield names of whichever field was processed last. AddSearchCondition and
			/// GetJoinWhere refill it per condition, so it only fits the condition just handled.
			/// </summary>
			public static List<string> SubfieldNames;
			/// <summary>
			/// Set to 1 by the full constructor and left at 0 by the parameterless one. LoadSearch
			/// deletes files whose first condition is below 1.
			/// </summary>
			public int Version { get; set; }
			public ActionType Action { get; set; }
			public string FieldName { get; set; }
			public string SubfieldName { get; set; }	
			/// <summary>
			/// Position in the condition-name array for this field's comparison kind; for date and
			/// number fields the same position selects the SQL operator.
			/// </summary>
			public int ComparisonIndex { get; set; }
			/// <summary>
			/// For fixed-choice fields this holds the translated choice text, which GetJoinWhere
			/// maps back to a position or id.
			/// </summary>
			public string ValueText { get; set; }
			/// <summary>
			/// Date text as typed or defaulted with the settings date format; GetJoinWhere reads it
			/// through Date.ParseDate.
			/// </summary>
			public string SelectedDate { get; set; }
			/// <summary>
			/// Rebuilt by GetJoinWhere on every CreateList run, so values read back from XML are
			/// replaced before use.
			/// </summary>
			public List<string> Joins { get; set; }
			/// <summary>
			/// SQL text for this condition without the leading "where", "and" or "or". A condition
			/// that is off keeps its previous value, which CreateList does not read.
			/// </summary>
			public string Where { get; set; }
			#endregion

			#region Constructors

			/// <summary>
			/// Used by XmlSerializer when reading; Joins stays null until GetJoinWhere sets it.
			/// </summary>
			public SearchCondition()
			{
				this.Action = ActionType.None;
			}

			public SearchCondition(
				ActionType action,
				string fieldName,
				string subfieldName,
				int comparisonIndex,
				string valueText,
				string selectedDate)
			{
				this.Version = 1;
				this.Action = action;
				this.FieldName = fieldName;
				this.SubfieldName = subfieldName;
				this.ComparisonIndex = comparisonIndex;
				this.ValueText = valueText;
				this.SelectedDate = selectedDate;
				this.Joins = new List<string>();
			}
			#endregion
		}
		#endregion

		/// <summary>
		/// previousSearch is the XML of a SearchCondition array. SetupSearchDataList runs first
		/// because FieldNames is built from its result, and Layout runs last because it reads both
		/// the conditions and FieldNames.
		/// </summary>
		public DetailedSearchView(string previousSearch, PersonSelected selected)
		{
			this.SetupSearchDataList();

			string dateFormatString = AppContext.AppSettings.DateFormatString;
			this.searchConditions = null;
			// A previous search that fails to deserialize is discarded, and the default conditions
			// are used instead.
			if (!string.IsNullOrEmpty(previousSearch))
			{
				try
				{
					XmlSerializer xs =
						new XmlSerializer(typeof(SearchCondition[]));
					using (var stringReader = new StringReader(previousSearch))
					{
						this.searchConditions = (SearchCondition[])xs.Deserialize(stringReader);
					}
				}
				catch
				{
					this.searchConditions = null;
				}
			}

			if (this.searchConditions == null)
			{
				// The defaults turn on only the first condition, Added date. The other two start
				// with action None.
				this.searchConditions = new SearchCondition[3];
				// Index 0 is the first entry of dateConditions, EqualTo, so the default search is
				// people added on today's date.
				this.searchConditions[0] = new SearchCondition(
					SearchCondition.ActionType.And,
					"AddedDate",
					string.Empty,
					0,
					string.Empty,
					DateTime.Now.ToString(dateFormatString));
				this.searchConditions[1] = new SearchCondition(
					SearchCondition.ActionType.None,
					"Surname",
					string.Empty,
					0,
					string.Empty,
					DateTime.Now.ToString(dateFormatString));
				this.searchConditions[2] = new SearchCondition(
					SearchCondition.ActionType.None,
					"Birth",
					"Date",
					0,
					string.Empty,
					DateTime.Now.ToString(dateFormatString));
			}

			this.selected = selected;
			this.Title = SR.Get("DetailedSearch");

			// FieldNames must follow the sorted searchDataList order, since indices in one are
			// used to index the other.
			DetailedSearchView.SearchCondition.FieldNames = new List<string>();
			for (int i = 0; i < this.searchDataList.Length; i++)
			{
				// With the fields sorted by translated name, FieldNames[3] is the untranslated
				// name of searchDataList[3], whatever the language.
				DetailedSearchView.SearchCondition.FieldNames.Add(this.searchDataList[i].Name);
			}

			// Passes the page's help key, a fixed string kept in a field.
			this.AddHelp(this.helpTitle);

			this.Layout();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// The layout is rebuilt only when the reported orientation disagrees with the new
			// width and height.
			if ((DeviceInfo.IsOrientationPortrait() && (width > height)) ||
				(!DeviceInfo.IsOrientationPortrait() && (width < height)))
			{
				DeviceInfo.SetSize(width, height);
				this.Layout();
			}
		}
		#region Setup

		/// <summary>
		/// Fills searchDataList with every searchable field. Which fields and which event joins are
		/// used depends on the database LegacyVersion, so the list can differ between databases.
		/// </summary>
		private void SetupSearchDataList()
		{
			List<string> joinsAll;

			// Events are reached through tblER directly below legacy version 8, and through the
			// tblEX link table from version 8.
			if (this.db.LegacyVersion < 8)
			{
				joinsAll = new List<string>() { "join tblER on tblER.IDIR = tblIR.IDIR" };
			}
			else
			{
				joinsAll = new List<string>() { "join tblEX on tblEX.IDIR = tblIR.IDIR and tblEX.IDERType = 0", "join tblER on tblER.IDER = tblEX.IDER" };
			}

			// A copy is taken so that adding the event-type join does not change joinsAll, which
			// other event fields still use.
			var joinsET = new List<string>(joinsAll);
			joinsET.Add("join tblET on tblET.IDET = tblER.IDET");
			// Also a copy of joinsAll; the alias tblLREvent lets this location join sit next to
			// the birth, death and other location joins without a name clash.
			var joinsTblLREvent = new List<string>(joinsAll);
			joinsTblLREvent.Add("join tblLR as tblLREvent on tblLREvent.IDLR = tblER.IDLREvent");

			List<SearchData> searchDataListGeneralEvent = new List<SearchData>();
			searchDataListGeneralEvent.Add(new SearchData() { Name = "Date", Joins = joinsAll, Comparison = SearchData.ComparisonType.DateComparison, Test = "tblER.EventSD" });
			searchDataListGeneralEvent.Add(new SearchData() { Name = "Description", Joins = joinsAll, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblER.Description" });
			searchDataListGeneralEvent.Add(new SearchData() { Name = "Name", Joins = joinsET, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblET.EventType" });
			searchDataListGeneralEvent.Add(new SearchData() { Name = "Notes", Joins = joinsAll, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblER.Desc" });
			// With an empty EqualTo value this also matches events whose location id is 0.
			searchDataListGeneralEvent.Add(new SearchData() { Name = "Place", Joins = joinsTblLREvent, NullTest = " or tblER.IDLREvent = 0", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLREvent.Location" });

			List<SearchData> searchDataListBirth = new List<SearchData>();
			searchDataListBirth.Add(new SearchData() { Name = "Date", Comparison = SearchData.ComparisonType.DateComparison, Test = "tblIR.BirthSD" });
			// Each place field joins tblLR under its own alias, so two conditions on different
			// place fields do not clash.
			searchDataListBirth.Add(new SearchData() { Name = "Place", Joins = new List<string>() { "join tblLR as tblLRBirth on tblLRBirth.IDLR = tblIR.IDLRBirth" }, NullTest = " or tblIR.IDLRBirth = 0", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLRBirth.Location" });

			List<SearchData> searchDataListBurial = new List<SearchData>();
			searchDataListBurial.Add(new SearchData() { Name = "Cremated", Comparison = SearchData.ComparisonType.EqualToComparison, Test = "tblIR.Cremated", Values = GetStrings(NoYesValues) });
			searchDataListBurial.Add(new SearchData() { Name = "Date", Comparison = SearchData.ComparisonType.DateComparison, Test = "tblIR.BuriedSD" });
			searchDataListBurial.Add(new SearchData() { Name = "Place",Joins = new List<string>() { "join tblLR as tblLRBuried on tblLRBuried.IDLR = tblIR.IDLRBuried" }, NullTest = " or tblIR.IDLRBuried = 0", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLRBuried.Location" });

			List<SearchData> searchDataListChris = new List<SearchData>();
			searchDataListChris.Add(new SearchData() { Name = "Date", Comparison = SearchData.ComparisonType.DateComparison, Test = "tblIR.ChrisSD" });
			// Has no NullTest, so an empty EqualTo value only matches a location row with empty
			// text.
			searchDataListChris.Add(new SearchData() { Name = "Place", Joins = new List<string>() { "join tblLR as tblLRChris on tblLRChris.IDLR = tblIR.IDLRChris" }, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLRChris.Location" });

			List<SearchData> searchDataListDeath = new List<SearchData>();
			searchDataListDeath.Add(new SearchData() { Name = "Cause", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblIR.DeathCause" });
			searchDataListDeath.Add(new SearchData() { Name = "Date", Comparison = SearchData.ComparisonType.DateComparison, Test = "tblIR.DeathSD" });
			searchDataListDeath.Add(new SearchData() { Name = "Place", Joins = new List<string>() { "join tblLR as tblLRDeath on tblLRDeath.IDLR = tblIR.IDLRDeath" }, NullTest = " or tblIR.IDLRDeath = 0", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLRDeath.Location" });

			List<SearchData> searchDataListMarriage = new List<SearchData>();
			// The join takes marriages in which the person is either the husband or the wife.
			searchDataListMarriage.Add(new SearchData() { Name = "Date", Joins = new List<string>() { "join tblMR on tblIR.IDIR = tblMR.IDIRHusb or tblIR.IDIR = tblMR.IDIRWife" }, Comparison = SearchData.ComparisonType.DateComparison, Test = "tblMR.MarSD" });
			searchDataListMarriage.Add(new SearchData() { Name = "Place", Joins = new List<string>() { "join tblMR on tblIR.IDIR = tblMR.IDIRHusb or tblIR.IDIR = tblMR.IDIRWife", "join tblLR as tblLRMarriage on tblLRMarriage.IDLR = tblMR.IDLRMar" }, NullTest = " or tblMR.IDLRMar = 0", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLRMarriage.Location" });

			List<SearchData> searchDataListStory = new List<SearchData>();
			List<string> joinsStory = new List<string>() { "join tblWX on tblWX.IndiID = tblIR.ID", "join tblWS on tblWS.IDWS = tblWX.IDWS" };
			// joinsTblLRStory is the same list object as joinsStory. The added location join is
			// therefore part of every Story field's joins.
			var joinsTblLRStory = joinsStory;
			joinsTblLRStory.Add("join tblLR as tblLRStory on tblLRStory.IDLR = tblWS.IDLRStory");
			searchDataListStory.Add(new SearchData() { Name = "Date", Joins = joinsStory, Comparison = SearchData.ComparisonType.DateComparison, Test = "tblWS.StorySD" });
			searchDataListStory.Add(new SearchData() { Name = "Place", Joins = joinsTblLRStory, NullTest = " or tblWS.IDLRStory = 0", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblLRStory.Location" });
			searchDataListStory.Add(new SearchData() { Name = "Text", Joins = joinsStory, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblWS.Story" });
			searchDataListStory.Add(new SearchData() { Name = "Title", Joins = joinsStory, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblWS.StoryTitle" });

			List<SearchData> searchDataListTag = new List<SearchData>();
			// Builds nine tag fields named "1" to "9", testing tblIR.Tag1 to tblIR.Tag9; with
			// TaggedValues, Untagged gives 0 and Tagged gives 1.
			for (int i = 1; i <= 9; i++)
			{
				searchDataListTag.Add(new SearchData() { Name = i.ToString(), Comparison = SearchData.ComparisonType.EqualToComparison, Test = string.Format("tblIR.Tag{0}", i), Values = TaggedValues });
			}

			var searchDataList = new List<SearchData>();
			// Fields without SubData sit directly in the top list with their own test column.
			searchDataList.Add(new SearchData() { Name = "AddedDate", Comparison = SearchData.ComparisonType.DateComparison, Test = "tblIR.Added" });
			searchDataList.Add(new SearchData("Birth", searchDataListBirth));
			searchDataList.Add(new SearchData("Burial", searchDataListBurial));
			searchDataList.Add(new SearchData("Chris", searchDataListChris));
			searchDataList.Add(new SearchData("Death", searchDataListDeath));
			searchDataList.Add(new SearchData("Marriage", searchDataListMarriage));
			searchDataList.Add(new SearchData("Event", searchDataListGeneralEvent));
			// The chosen position is the stored value: Male gives 0, Female 1 and Unknown 2.
			searchDataList.Add(new SearchData() { Name = "Gender", Comparison = SearchData.ComparisonType.EqualToComparison, Test = "tblIR.Gender", Values = GetStrings(GenderValues) });
			searchDataList.Add(new SearchData() { Name = "GivenName", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblIR.GivenName", MaximumLength = 120 });
			// YesNoValues puts Yes first, so Yes gives "= 0" and No "= 1"; Cremated uses
			// NoYesValues, where No gives 0.
			searchDataList.Add(new SearchData() { Name = "Living", Comparison = SearchData.ComparisonType.EqualToComparison, Test = "tblIR.Living", Values = GetStrings(YesNoValues) });
			searchDataList.Add(new SearchData() { Name = "ModifiedDate", Comparison = SearchData.ComparisonType.DateComparison, Test = "tblIR.Updated" });
			searchDataList.Add(new SearchData() { Name = "Surname", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblIR.Surname", MaximumLength = 120 });
			// These alternate-name tests narrow the existing tblNX join with a condition instead
			// of adding a table.
			searchDataList.Add(new SearchData() { Name = "AltGivenName", Joins = new List<string>() { "and tblNX.OrderX > 0" }, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblNX.GivenName", MaximumLength = 120 });
			searchDataList.Add(new SearchData() { Name = "AltSurname", Joins = new List<string>() { "and tblNX.OrderX > 0" }, Comparison = SearchData.ComparisonType.TextComparison, Test = "tblNX.Surname", MaximumLength = 120 });
			// Values are the child-status names from the database; GetJoinWhere turns the chosen
			// name into its id instead of a position.
			searchDataList.Add(new SearchData() { Name = "ChildStatus", Joins = new List<string> { "join tblCR on tblCR.IDIR = tblIR.IDIR" }, Comparison = SearchData.ComparisonType.EqualToChildStatusComparison, Test = "tblCR.IDCS", Values = AppContext.DB.GetChildStatusNames().ToArray() });
			// FamilySearchID is offered only from legacy version 7, since its query uses tblFS.
			if (this.db.LegacyVersion >= 7)
			{
				// The NullJoins left join and the NullTest let an empty EqualTo value match people
				// with an empty id or no tblFS row.
				searchDataList.Add(new SearchData() { Name = "FamilySearchID", Joins = new List<string>() { "join tblFS on tblFS.IDIR = tblIR.IDIR" }, NullJoins = new List<string>() { "left join tblFS on (tblFS.IDIR = tblIR.IDIR and tblFS.FSID = '' or not exists (select tblFS.IDIR from tblFS where tblIR.IDIR = tblFS.IDIR))" }, NullTest = " or not exists (select tblFS.IDIR from tblFS where tblIR.IDIR = tblFS.IDIR)", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblFS.FSID", MaximumLength = 8 });
			}
			// FindAGraveID and Hashtag are offered only from legacy version 9; both read tables
			// joined by tblIR.ID.
			if (this.db.LegacyVersion >= 9)
			{
				// Only tblIV rows with Kind 1 are used, in the join, the left join and the
				// not-exists test alike.
				searchDataList.Add(new SearchData() { Name = "FindAGraveID", Joins = new List<string>() { "join tblIV on tblIV.ID = tblIR.ID and tblIV.Kind = 1" }, NullJoins = new List<string>() { "left join tblIV on (tblIV.ID = tblIR.ID and tblIV.Kind = 1 and tblIV.Value = '' or not exists (select tblIV.ID from tblIV where tblIR.ID = tblIV.ID and tblIV.Kind = 1))" }, NullTest = " or not exists (select tblIV.ID from tblIV where tblIR.ID = tblIV.ID and tblIV.Kind = 1)", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblIV.Value", MaximumLength = 255 });
				// Uses EqualNotEqualComparison, so it gets EqualTo and NotEqualTo; NotEqualTo is
				// turned into an except query by CreateList.
				searchDataList.Add(new SearchData() { Name = "Hashtag", Joins = new List<string>() { "join tblGX on tblGX.IndiID = tblIR.ID", "join tblGP on tblGP.IDGP = tblGX.IDGP" }, Comparison = SearchData.ComparisonType.EqualNotEqualComparison, Test = "tblGP.GroupName", MaximumLength = 50, Values = AppContext.DB.GetHashTagNames().ToArray() });
			}
			// Unchecked gives 0 and Checked gives 1.
			searchDataList.Add(new SearchData() { Name = "NeverMarried", Comparison = SearchData.ComparisonType.EqualToComparison, Test = "tblIR.NeverMarried", Values = CheckedValues });
			// NotPrivate gives 0, Private 1 and Invisible 2.
			searchDataList.Add(new SearchData() { Name = "Privacy", Comparison = SearchData.ComparisonType.EqualToComparison, Test = "tblIR.Private", Values = GetStrings(PrivacyValues) });
			// Compared as a number against tblIR.IDIR, with the operator taken from
			// numberConditionsSql.
			searchDataList.Add(new SearchData() { Name = "RIN", Comparison = SearchData.ComparisonType.NumberComparison, Test = "tblIR.IDIR" });
			if (this.db.LegacyVersion >= 9)
			{
				searchDataList.Add(new SearchData("Story", searchDataListStory));
			}
			searchDataList.Add(new SearchData("Tag", searchDataListTag));
			searchDataList.Add(new SearchData() { Name = "UserID", Comparison = SearchData.ComparisonType.TextComparison, Test = "tblIR.UserRef", MaximumLength = 50 });

			// Fields are sorted by their translated name, so FieldNames order depends on the
			// current language.
			searchDataList.Sort(delegate (SearchData x, SearchData y)
			{
				return SR.Get(x.Name).CompareTo(SR.Get(y.Name));
			});

			// Stored as an array; the constructor copies its names into FieldNames in this order.
			this.searchDataList = searchDataList.ToArray();
		}

		/// <summary>
		/// Builds a new table view on every call: the search-list mode cell, one section per
		/// condition and the bottom toolbar. Because everything is rebuilt, handlers only need to
		/// update state and call Layout.
		/// </summary>
		public override void Layout()
		{
			this.tableView = new CustomScrollToTableView
			{
				Intent = TableIntent.Data,
				HasUnevenRows = true,
			};

			this.tableView.Root = new TableRoot();
			this.tableSection = new TableSection();
			this.tableView.Root.Add(this.tableSection);

			// Translated mode names; the array position equals the enum value, so the current mode
			// is shown by casting it to int.
			string[] actions = GetStrings(Enum.GetNames(typeof(SearchListActions)));
			this.searchListCell = new LabelValueCell(this, SR.Get("SearchList"), actions[(int)this.searchListAction]);
			this.searchListCell.Tapped += async delegate (Object sender, TapEventArgs e)
			{
				// The popup reports a position, which is cast back to SearchListActions before the
				// page is rebuilt.
				await this.Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SearchList"), actions, (int)this.searchListAction, delegate (int selection)
				{
					this.searchListAction = (SearchListActions)selection;
					this.Layout();
				}));
			};

			this.tableSection.Add((Cell)this.searchListCell);
			// All three sections are added even when a condition is hidden, since
			// AddSearchCondition then returns an empty section.
			for (int i = 0; i < 3; i++)
			{
				TableSection tableSection = this.AddSearchCondition(i);
				this.tableSection.Add(tableSection);
			}
			var mainLayout = new Xamarin.Forms.StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
			mainLayout.Children.Add(this.tableView);
			var pageLayout = mainLayout;
			// The toolbar is added below the table inside the same vertical stack.
			pageLayout.Children.Add(this.AddBottomToolbar(this));
			this.Content = pageLayout;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Builds the cells for one condition: nothing when hidden, a one-line summary when
		/// collapsed, or action, field, condition and value cells when expanded. It also refills
		/// the static SubfieldNames and conditionValues. An exception leaves the section with only
		/// the cells added before it.
		/// </summary>
		private TableSection AddSearchCondition(int index)
		{
			// The tap handlers capture this copy to know which condition's expanded flag to
			// toggle.
			int cellIndex = index;

			TableSection tableSection = new TableSection();

			try
			{
				// A condition is hidden while the previous one has action None, so the third
				// condition only shows once the second is active.
				if ((index > 0) && (this.searchConditions[index - 1].Action == SearchCondition.ActionType.None))
				{
					return tableSection;
				}

				// Header keys by condition position; index is 0 to 2, matching the three-element
				// arrays.
				string[] headers = { "PrimaryCondition", "SecondCondition", "ThirdCondition" };

				// At most one condition is expanded at a time. Tapping a header toggles that
				// condition and collapses the others.
				if (this.expanded[index])
				{
					// In expanded mode the header is its own tappable cell placed above the
					// editing cells.
					var cell = new LabelIconCell(this, SR.Get(headers[index]), "backward");
					cell.Tapped += delegate (Object sender, TapEventArgs e)
					{
						for (var i = 0; i < this.expanded.Length; i++)
						{
							if (i == cellIndex)
							{
								this.expanded[i] = !this.expanded[i];
							}
							else
							{
								this.expanded[i] = false;
							}
						}

						this.Layout();
					};

					tableSection.Add(cell);
				}

				// FieldName and SubfieldName are looked up by their untranslated names. A field that
				// this file lacks (a search saved with a newer file) starts again as the first
				// field, as choosing another field does.
				if (DetailedSearchView.SearchCondition.FieldNames.IndexOf(this.searchConditions[index].FieldName) < 0)
				{
					this.searchConditions[index].FieldName = DetailedSearchView.SearchCondition.FieldNames[0];
					// The null-conditional gives null as the subfield when the first field is a
					// leaf.
					this.searchConditions[index].SubfieldName = this.searchDataList[0].SubData?[0].Name;
					this.searchConditions[index].ComparisonIndex = 0;
					this.searchConditions[index].ValueText = string.Empty;
				}

				string fieldName = this.searchConditions[index].FieldName;
				string subfieldName = this.searchConditions[index].SubfieldName;
				int fieldIndex = DetailedSearchView.SearchCondition.FieldNames.IndexOf(fieldName);
				// Rebuilt for this condition's field and left empty for a leaf, so the IndexOf
				// calls below find nothing.
				DetailedSearchView.SearchCondition.SubfieldNames = new List<string>();
				var subdata = this.searchDataList[fieldIndex].SubData;
				if (subdata != null)
				{
					for (int i = 0; i < subdata.Count; i++)
					{
						DetailedSearchView.SearchCondition.SubfieldNames.Add(subdata[i].Name);
					}
				}

				int subfieldIndex;
				SearchData.ComparisonType comparison;
				string[] values;
				int maximumLength;
				if(subdata != null)
				{ 
					subfieldIndex = DetailedSearchView.SearchCondition.SubfieldNames.IndexOf(subfieldName);
					comparison = subdata[subfieldIndex].Comparison;
					values = subdata[subfieldIndex].Values;
					maximumLength = subdata[subfieldIndex].MaximumLength;
				}
				else
				{ 
					comparison = this.searchDataList[fieldIndex].Comparison;
					values = this.searchDataList[fieldIndex].Values;
					maximumLength = this.searchDataList[fieldIndex].MaximumLength;
				}

				// Kept in a field because the summary below indexes it with ComparisonIndex.
				this.conditionValues = this.GetConditionValues(comparison);

				// The collapsed summary reads, for a second condition, like "And Birth Date
				// EqualTo '<date>'" with each word translated and the value in quotes.
				if (!this.expanded[index])
				{
					StringBuilder sBuilder = new StringBuilder();
					if ((index > 0) && (this.searchConditions[index].Action == SearchCondition.ActionType.None))
					{
						sBuilder.Append(SR.Get("None"));
					}
					else
					{
						if (index > 0)
						{
							sBuilder.Append(SR.Get(this.searchConditions[index].Action.ToString()));
							sBuilder.Append(" ");
						}

						sBuilder.Append(SR.Get(this.searchConditions[index].FieldName));
						sBuilder.Append(" ");
						if (subdata != null)
						{
							sBuilder.Append(SR.Get(subfieldName));
							sBuilder.Append(" ");
						}

						sBuilder.Append(SR.Get(this.conditionValues[this.searchConditions[index].ComparisonIndex]));
						sBuilder.Append(" '");
						if (values != null)
						{
							// Quotes in the value are doubled here the same way GetJoinWhere
							// doubles them for SQL.
							string valueText = this.searchConditions[index].ValueText.Replace("'", "''");
							sBuilder.Append(valueText);
						}
						else
						{
							if (comparison == SearchData.ComparisonType.DateComparison)
							{
								// Date fields show the stored date text, not ValueText.
								sBuilder.Append(this.searchConditions[index].SelectedDate);
							}
							else
							{
								// A number field with non-numeric text is reset to "0", so the
								// summary and the generated SQL both show a valid integer.
								if ((comparison == SearchData.ComparisonType.NumberComparison) && !int.TryParse(this.searchConditions[index].ValueText, out _))
								{
									this.searchConditions[index].ValueText = "0";
								}

								sBuilder.Append(this.searchConditions[index].ValueText);
							}
						}

						sBuilder.Append("'");
					}

					var collapsedCell = new LabelValueCell(this, SR.Get(headers[index]), sBuilder.ToString());
					collapsedCell.Tapped += delegate (Object sender, TapEventArgs e)
					{
						for (var i = 0; i < this.expanded.Length; i++)
						{
							if (i == cellIndex)
							{
								this.expanded[i] = !this.expanded[i];
							}
							else
							{
								this.expanded[i] = false;
							}
						}

						this.Layout();
					};

					tableSection.Add(collapsedCell);
					return tableSection;
				}

				// The first condition has no action cell; its action is set when the conditions
				// are created.
				if (index > 0)
				{
					LabelValueCell actionCell = new LabelValueCell(this, SR.Get("Action"), SR.Get(this.searchConditions[index].Action.ToString()), inset: 10);
					actionCell.Tapped += async delegate (Object sender, TapEventArgs e)
					{
						// The choices are the ActionType names, so the popup position casts
						// straight back: 0 None, 1 And, 2 Or.
						await this.Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Action"), GetStrings(Enum.GetNames(typeof(SearchCondition.ActionType))), (int)this.searchConditions[index].Action, delegate (int s)
						{
							this.searchConditions[index].Action = (SearchCondition.ActionType)s;
							if (this.searchConditions[index].Action == SearchCondition.ActionType.None)
							{
								// A condition turned off is collapsed, since the rebuilt section
								// only shows its action cell.
								this.expanded[index] = false;
							}

							this.Layout();
						}));
					};

					tableSection.Add(actionCell);
				}

				// Turning off the second condition also turns off the third, so a gap can never
				// leave the third condition active.
				if (this.searchConditions[index].Action == SearchCondition.ActionType.None)
				{
					if (index == 1)
					{
						this.searchConditions[2].Action = SearchCondition.ActionType.None;
					}

					return tableSection;
				}

				// Translated names in FieldNames order, so a position found in this list is also
				// the position in FieldNames and searchDataList.
				List<string> displayFieldnames = GetStrings(DetailedSearchView.SearchCondition.FieldNames);
				// Gives -1 for a leaf field, since SubfieldNames was left empty above, so no
				// subfield name is added to the label.
				subfieldIndex = DetailedSearchView.SearchCondition.SubfieldNames.IndexOf(subfieldName);
				var fieldnameText = SR.Get(fieldName);
				if (subfieldIndex >= 0)
				{
					fieldnameText += " " + SR.Get(subfieldName);
				}

				var fieldCell = new LabelValueCell(this, SR.Get("Field"), fieldnameText, inset: 10);
				fieldCell.Tapped += async delegate (Object sender, TapEventArgs e)
				{
					// The first delegate returns the translated subfield names of the tapped
					// field, or null when it is a leaf. The second receives the chosen field
					// position and subfield position.
					await this.Navigation.PushPopupAsync(new SelectionListPopup2(SR.Get("Field"), displayFieldnames.ToArray(), fieldIndex, subfieldIndex, delegate (string name)
					{
						// name is a translated display name, so it is looked up in
						// displayFieldnames rather than FieldNames.
						fieldIndex = displayFieldnames.IndexOf(name);
						subdata = this.searchDataList[fieldIndex].SubData;
						if (subdata == null)
						{
							return null;
						}

						var fieldnames = new List<string>();
						for (int i = 0; i < subdata.Count; i++)
						{
							fieldnames.Add(SR.Get(subdata[i].Name));
						}

						return fieldnames.ToArray();
					}, delegate (int itemSelection, int subitemSelection)
					{
						// A negative subfield position is taken as a leaf choice; the subfield
						// name is cleared.
						if (subitemSelection < 0)
						{
							this.searchConditions[index].FieldName = DetailedSearchView.SearchCondition.FieldNames[itemSelection];
							this.searchConditions[index].SubfieldName = null;
							fieldIndex = DetailedSearchView.SearchCondition.FieldNames.IndexOf(this.searchConditions[index].FieldName);
							DetailedSearchView.SearchCondition.SubfieldNames.Clear();
						}
						else
						{
							this.searchConditions[index].FieldName = DetailedSearchView.SearchCondition.FieldNames[itemSelection];
							// displayFieldnames holds translated names in the same order as
							// FieldNames, so the translated name finds the same index.
							fieldIndex = displayFieldnames.IndexOf(SR.Get(this.searchConditions[index].FieldName));
							subdata = this.searchDataList[fieldIndex].SubData;
							DetailedSearchView.SearchCondition.SubfieldNames = new List<string>();
							for (int i = 0; i < subdata.Count; i++)
							{
								DetailedSearchView.SearchCondition.SubfieldNames.Add(subdata[i].Name);
							}

							// The subfield is stored by its untranslated name, like the field, so
							// a saved search still loads after a change of language.
							this.searchConditions[index].SubfieldName = DetailedSearchView.SearchCondition.SubfieldNames[subitemSelection];
						}

						// Changing the field resets the comparison and value, because the old
						// indices may be out of range for the new field's lists.
						this.searchConditions[index].ComparisonIndex = 0;
						this.searchConditions[index].ValueText = string.Empty;
						this.Layout();
					}));
				};

				tableSection.Add(fieldCell);
				this.conditionValues = this.GetConditionValues(comparison);
				var conditionValues = GetStrings(this.conditionValues);
				// Fields with a single condition, the EqualTo-only kinds, show no arrow and get no
				// tap handler.
				var comparisonCell = new LabelValueCell(this, SR.Get("Condition"), conditionValues[this.searchConditions[index].ComparisonIndex], Color.Black, 0, conditionValues.Length > 1 ? "forward" : null, inset: 10);
				if (conditionValues.Length > 1)
				{
					comparisonCell.Tapped += async delegate (Object sender, TapEventArgs e)
					{
						await this.Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Condition"), conditionValues, this.searchConditions[index].ComparisonIndex, delegate (int s)
						{
							this.searchConditions[index].ComparisonIndex = s;
							this.Layout();
						}));
					};
				}

				tableSection.Add(comparisonCell);
				if (values != null)
				{
					// A stored value missing from the choices is replaced by the first choice, so
					// the value cell always shows a valid entry.
					int valueIndex = values.ToList().IndexOf(this.searchConditions[index].ValueText);
					if (valueIndex < 0)
					{
						valueIndex = 0;
					}

					// The value shown is written back to ValueText so GetJoinWhere reads the same
					// choice the user sees.
					this.searchConditions[index].ValueText = values[valueIndex];
					var valueCell = new LabelValueCell(this, SR.Get("Value"), values[valueIndex], inset: 10);
					valueCell.Tapped += async delegate (Object sender, TapEventArgs e)
					{
						// valueIndex is captured so the popup opens with the current choice
						// selected.
						await this.Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Value"), values, valueIndex, delegate (int s)
						{
							this.searchConditions[index].ValueText = values[s];
							this.Layout();
						}));
					};

					tableSection.Add(valueCell);
				}
				else if (comparison == SearchData.ComparisonType.DateComparison)
				{
					// The date cell edits SelectedDate; the value is only stored when the cell's
					// Selected delegate runs.
					LabelEntryCell3 dateCell = new LabelEntryCell3(this, SR.Get("Date"), this.searchConditions[index].SelectedDate, 120, CapitalizationType.Words, LabelEntryCell3.EditType.Date, inset: 10);
					dateCell.Selected = delegate
					{
						this.searchConditions[index].SelectedDate = dateCell.CellValue.Trim();
					};
					tableSection.Add(dateCell);
				}
				else
				{
					// The same non-numeric reset as in the summary, so the entry opens showing a
					// valid integer.
					if ((comparison == SearchData.ComparisonType.NumberComparison) && !int.TryParse(this.searchConditions[index].ValueText, out _))
					{
						this.searchConditions[index].ValueText = "0";
					}

					// Number fields get a numeric edit type; other fields keep the default
					// keyboard and their field's length limit.
					LabelEntryCell3 valueCell = new LabelEntryCell3(this, SR.Get("Value"), this.searchConditions[index].ValueText, maximumLength, CapitalizationType.Words, comparison == SearchData.ComparisonType.NumberComparison ? LabelEntryCell3.EditType.Numeric : LabelEntryCell3.EditType.Default, inset: 10);
					valueCell.Selected = delegate
					{
						this.searchConditions[index].ValueText = valueCell.CellValue.Trim();
						// An empty number entry is stored as "0".
						if ((comparison == SearchData.ComparisonType.NumberComparison) && string.IsNullOrEmpty(this.searchConditions[index].ValueText))
						{
							this.searchConditions[index].ValueText = "0";
						}
					};

					tableSection.Add(valueCell);
				}
			}
			catch (Exception)
			{
			}

			return tableSection;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Maps a comparison kind to its list of untranslated condition names. The returned array
		/// is shared static data, and any kind not listed gives null.
		/// </summary>
		private string[] GetConditionValues(SearchData.ComparisonType comparison)
		{
			switch (comparison)
			{
				case SearchData.ComparisonType.DateComparison:
					return dateConditions;

				case SearchData.ComparisonType.TextComparison:
					return textConditions;

				case SearchData.ComparisonType.NumberComparison:
					return numberConditions;

				case SearchData.ComparisonType.EqualNotEqualComparison:
					return equalNotEqualConditions;

				case SearchData.ComparisonType.EqualToComparison:
				// Both EqualTo-only kinds share the single "EqualTo" entry, so their
				// ComparisonIndex is 0.
				case SearchData.ComparisonType.EqualToChildStatusComparison:
					return EqualConditions;
			}

			return null;
		}

		/// <summary>
		/// Translates each string into a new array of the same length and order, so positions still
		/// match the source.
		/// </summary>
		private static string[] GetStrings(string[] strings)
		{
			string[] locStrings = new string[strings.Length];
			for (int i = 0; i < locStrings.Length; i++)
			{
				locStrings[i] = SR.Get(strings[i]);
			}

			return locStrings;
		}

		/// <summary>
		/// List form of the same translation, keeping positions aligned with the source list.
		/// </summary>
		private static List<string> GetStrings(List<string> strings)
		{
			List<string> locStrings = new List<string>();
			for (int i = 0; i < strings.Count(); i++)
			{
				locStrings.Add(SR.Get(strings[i]));
			}

			return locStrings;
		}

		/// <summary>
		/// Builds the bottom bar with Create List on the left and Load and Save on the right; the
		/// expanding blank label pushes the last two to the right, and the 40-wide label separates
		/// them.
		/// </summary>
		private Xamarin.Forms.StackLayout AddBottomToolbar(Xamarin.Forms.ContentPage page)
		{
			var createButton = new ToolbarTextButton(SR.Get("CreateList"));
			createButton.HorizontalOptions = LayoutOptions.StartAndExpand;
			createButton.VerticalOptions = LayoutOptions.Center;
			createButton.Clicked += async delegate (System.Object sender, System.EventArgs e)
			{
				await this.CreateList();
			};

			var loadButton = new ToolbarTextButton(SR.Get("Load"));
			loadButton.HorizontalOptions = LayoutOptions.End;
			loadButton.VerticalOptions = LayoutOptions.Center;
			loadButton.Clicked += delegate (System.Object sender, System.EventArgs e)
			{
				this.LoadSearch();
			};

			var saveButton = new ToolbarTextButton(SR.Get("Save"));
			saveButton.HorizontalOptions = LayoutOptions.End;
			saveButton.VerticalOptions = LayoutOptions.Center;
			saveButton.Clicked += delegate (System.Object sender, System.EventArgs e)
			{
				this.SaveSearch();
			};

			this.toolbar = Util.BottomToolbar(this);

			this.toolbar.Children.Add(createButton);
			this.toolbar.Children.Add(new Xamarin.Forms.Label { HorizontalOptions = LayoutOptions.FillAndExpand });
			this.toolbar.Children.Add(loadButton);
			this.toolbar.Children.Add(new Xamarin.Forms.Label { WidthRequest = 40 });
			this.toolbar.Children.Add(saveButton);

			return this.toolbar;
		}

		/// <summary>
		/// Saves the conditions as the last search, builds one SQL select from all active
		/// conditions, runs it, writes the result to the search list and opens the list view.
		/// Errors in the query or the write are shown in an alert and no page is opened.
		/// </summary>
		private async Task CreateList()
		{
			List<PersonIndexRecord> personList;

			// Cleared so a hashtag value from an earlier run does not add an except clause;
			// GetJoinWhere sets it again if needed.
			this.hashtagNotEqualValue = null;
			try
			{
				// The current conditions are saved as the last search before the query runs. A
				// serialization failure is ignored and the search still runs.
				var xs = new XmlSerializer(typeof(SearchCondition[]));
				using (var stringWriter = new System.IO.StringWriter())
				{
					xs.Serialize(stringWriter, this.searchConditions);
					this.db.SetSetting("FAMILIES_LastSearch", stringWriter.ToString());
					this.db.SetSetting("FAMILIES_LastSearchType", AppContext.SearchType.DetailedSearch.ToString());
				}
			}
			catch (Exception)
			{
			}

			// In the default modes the text starts as "select distinct
			// tblIR.IDIR,tblNX.Surname,... from tblIR join tblNX on tblIR.IDIR = tblNX.IDIR ".
			StringBuilder sbSelect = new StringBuilder();
			// In OnlySearchList mode the existing SearchList table replaces tblNX as the name
			// source. The query is then limited to people already on the list.
			sbSelect.Append("select distinct tblIR.IDIR," + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + ".Surname," + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + ".GivenName," + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + ".Prefix," + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + ".Title,tblIR.Gender,tblIR.BirthD,tblIR.DeathD," + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + ".OrderX from tblIR join " + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + " on tblIR.IDIR = " + (this.searchListAction == SearchListActions.OnlySearchList ? "SearchList" : "tblNX") + ".IDIR ");
			// Ordered list of distinct join strings from all active conditions, written in
			// first-seen order.
			List<string> joins = new List<string>();

			// Matches the fixed size of searchConditions.
			int numberOfConditions = 3;
			for (int i = 0; i < numberOfConditions; i++)
			{
				// GetJoinWhere runs before the None check. This rebuilds Joins and Where for every
				// condition up to and including the first one that is off.
				this.GetJoinWhere(i, sbSelect);
				SearchCondition condition = this.searchConditions[i];
				if (condition.Action == SearchCondition.ActionType.None)
				{
					break;
				}

				// Duplicate join strings are emitted only once, because two conditions on the same
				// table would otherwise join it twice under the same alias.
				foreach (string join in condition.Joins)
				{
					if (!joins.Contains(join))
					{
						joins.Add(join);
					}
				}
			}

			// Joins follow the base join in the order first seen. A join string beginning with
			// "and", as for the alternate names, continues the on clause of the join text just
			// before it.
			foreach (string join in joins)
			{
				sbSelect.Append(join);
				sbSelect.Append(" ");
			}

			// Set when any active condition tests an alternate name, so extra index records are
			// added after the query.
			bool alt = false;
			// -99 keeps openParen + 1 away from every index 0 to 2, so no bracket is written until
			// a case below sets it.
			int openParen = -99;
			for (int i = 0; i < numberOfConditions; i++)
			{
				SearchCondition condition = this.searchConditions[i];

				if (condition.Action == SearchCondition.ActionType.None)
				{
					break;
				}

				string fieldname = condition.FieldName;
				int fieldIndex = DetailedSearchView.SearchCondition.FieldNames.IndexOf(fieldname);
				SearchData data = this.searchDataList[fieldIndex];
				if ((data.Name == "AltGivenName") || (data.Name == "AltSurname"))
				{
					alt = true;
				}

				string where = this.searchConditions[i].Where;
				// The Hashtag NotEqualTo condition has no where text. It is skipped here, but it
				// still closes a bracket that the previous condition opened.
				if ((fieldname == "Hashtag") && (equalNotEqualConditions[condition.ComparisonIndex] == "NotEqualTo"))
				{
					if (i == (openParen + 1))
					{
						sbSelect.Append(")");
					}

					sbSelect.Append(" ");
				}
				else if (!string.IsNullOrEmpty(where))
				{
					// The first active condition opens the where clause; later ones are joined by
					// their own And or Or.
					if (i == 0)
					{
						sbSelect.Append("where ");
					}
					else
					{
						sbSelect.Append(condition.Action == SearchCondition.ActionType.And ? "and " : "or ");
					}

					// Parentheses group two adjacent "and" conditions when the third is joined by
					// "or". With And/Or, conditions 0 and 1 are bracketed. With Or/And, conditions
					// 1 and 2 are bracketed. openParen stays at -99 when no bracket is needed.
					if ((i == 0) && (this.searchConditions[1].Action == SearchCondition.ActionType.And) && (this.searchConditions[2].Action != SearchCondition.ActionType.And))
					{
						openParen = 0;
					}
					else if ((i == 1) && (this.searchConditions[2].Action == SearchCondition.ActionType.And))
					{
						openParen = 1;
					}
					else if ((i == 2) && (this.searchConditions[2].Action == SearchCondition.ActionType.None))
					{
						openParen = -99;
					}

					if (i == openParen)
					{
						sbSelect.Append("(");
					}

					sbSelect.Append(where);
					if (i == (openParen + 1))
					{
						sbSelect.Append(")");
					}

					sbSelect.Append(" ");
				}
			}

			// Removes from the result everyone who has the chosen hashtag. The second select lists
			// the same columns as the first, which except requires.
			if (this.hashtagNotEqualValue != null)
			{
				sbSelect.AppendLine("except select distinct tblIR.IDIR,tblNX.Surname,tblNX.GivenName,tblNX.Prefix,tblNX.Title,tblIR.Gender,tblIR.BirthD,tblIR.DeathD,tblNX.OrderX from tblIR ");
				sbSelect.Append("join tblNX on tblIR.IDIR = tblNX.IDIR ");
				sbSelect.Append("join tblGX on tblGX.IndiID = tblIR.ID ");
				sbSelect.Append("join tblGP on tblGP.IDGP = tblGX.IDGP ");
				sbSelect.Append("where tblGP.GroupName = ");
				string hashtagNotEqualValue = this.hashtagNotEqualValue.Replace("'", "''");
				sbSelect.Append("'" + hashtagNotEqualValue + "'");
			}

			// The sort setting picks surname first or given name first; any other setting adds no
			// order by.
			if (AppContext.SearchListSortBy == Database.SortBy.Surname)
			{
				if (this.searchListAction == SearchListActions.OnlySearchList)
				{
					sbSelect.Append(" order by SearchList.Surname, SearchList.GivenName collate nocase");
				}
				else
				{
					sbSelect.Append(" order by tblNX.Surname, tblNX.GivenName collate nocase");
				}
			}
			else if (AppContext.SearchListSortBy == Database.SortBy.GivenName)
			{
				if (this.searchListAction == SearchListActions.OnlySearchList)
				{
					sbSelect.Append(" order by SearchList.GivenName, SearchList.Surname collate nocase");
				}
				else
				{
					sbSelect.Append(" order by tblNX.GivenName, tblNX.Surname collate nocase");
				}
			}

			if (this.searchListAction == SearchListActions.OnlySearchList)
			{
				// Joins and where text taken from the tables above may still mention tblNX. In
				// OnlySearchList mode every remaining occurrence is rewritten to SearchList.
				sbSelect.Replace("tblNX", "SearchList");
			}

			personList = new List<PersonIndexRecord>();
			try
			{
				// The full SQL text is written to the trace log before it runs.
				TraceIt.WriteLine("Detailed Search: " + sbSelect.ToString());
				personList = new List<PersonIndexRecord>();
				// When ShowProgress is on, the query runs on a background task behind an
				// indeterminate dialog, which is disposed in finally even when the query throws.
				if (this.db.ShowProgress())
				{
					var progressConfig = new ProgressDialogConfig()
						.SetIsDeterministic(false)
						.SetTitle(SR.Get("Searching"));
					IProgressDialog dlg = UserDialogs.Instance.Progress(progressConfig);
					try
					{
						// The lambda assigns personList, so the awaited result is the list the
						// rest of the method uses.
						await Task.Run(() => personList = this.db.Query<PersonIndexRecord>(sbSelect.ToString()).ToList());
					}
					finally
					{
						if (dlg != null)
						{
							dlg.Dispose();
						}
					}
				}
				else
				{
					personList = this.db.Query<PersonIndexRecord>(sbSelect.ToString()).ToList();
				}

				// Alternate-name searches return rows from the alternate name. Each matching IDIR
				// then has its primary index record appended, so the person also appears under the
				// main name.
				if (alt)
				{
					// The ids are copied first because personList grows in the loop below, and
					// adding to a List while enumerating it throws.
					var idirs = new List<int>();
					foreach (PersonIndexRecord p in personList)
					{
						idirs.Add(p.IDIR);
					}

					foreach (int idir in idirs)
					{
						personList.Add(this.db.GetPersonIndexRecord(idir));
					}
				}

				// Lists of 50000 or more are written on a background task behind a progress
				// dialog. Smaller lists are written on the calling thread.
				if (personList.Count < 50000)
				{
					// Any mode other than AddToList replaces the stored search list.
					this.db.WriteSearchList(personList, this.searchListAction != SearchListActions.AddToList);
				}
				else
				{
					var progressConfig = new ProgressDialogConfig()
						.SetIsDeterministic(false)
						.SetTitle(string.Format(SR.Get("Saving"), SR.Get("SearchList")));
					IProgressDialog dlg = UserDialogs.Instance.Progress(progressConfig);
					try
					{
						await Task.Run(() => this.db.WriteSearchList(personList, this.searchListAction != SearchListActions.AddToList));
					}
					finally
					{
						if (dlg != null)
						{
							dlg.Dispose();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceIt.WriteException(e);
				await this.DisplayAlert(SR.Get("Error"), e.Message, SR.Get("OK"));
				return;
			}

			// In AddToList mode the view is shown the whole stored list, sorted by surname, rather
			// than only the new matches.
			if (this.searchListAction == SearchListActions.AddToList)
			{
				personList = this.db.GetSearchList(Database.SortBy.Surname);
			}

			// Opens the result list, passing the chosen person delegate on and TopView as a type
			// argument.
			await this.PushPageAsync(new SearchListView(string.Empty, personList, typeof(TopView), this.selected));
		}

		/// <summary>
		/// Fills one condition's Joins and Where from its field's SearchData. It returns early for
		/// a condition that is off, for Hashtag NotEqualTo and for EqualTo on an empty value with
		/// NullJoins. It also refills SubfieldNames and conditionValues and may set
		/// hashtagNotEqualValue.
		/// </summary>
		private void GetJoinWhere(int index, StringBuilder sbSelect)
		{
			// Joins is replaced on every call so joins from an earlier run or from the XML do not
			// pile up.
			this.searchConditions[index].Joins = new List<string>();
			SearchCondition condition = this.searchConditions[index];
			if (condition.Action == SearchCondition.ActionType.None)
			{
				return;
			}

			string fieldName = condition.FieldName;
			int fieldIndex = DetailedSearchView.SearchCondition.FieldNames.IndexOf(fieldName);
			SearchData data = this.searchDataList[fieldIndex];
			string test = data.Test;
			List<SearchData> subfields = data.SubData;
			// For a group, the chosen subfield's SearchData replaces the group, and its test and
			// joins are used.
			if (subfields != null)
			{
				DetailedSearchView.SearchCondition.SubfieldNames = new List<string>();
				for (int i = 0; i < subfields.Count; i++)
				{
					DetailedSearchView.SearchCondition.SubfieldNames.Add(subfields[i].Name);
				}

				string subfieldName = condition.SubfieldName;
				int subfieldIndex = DetailedSearchView.SearchCondition.SubfieldNames.IndexOf(subfieldName);
				data = subfields[subfieldIndex];
				test = data.Test;
			}

			SearchData.ComparisonType comparison = data.Comparison;
			this.conditionValues = this.GetConditionValues(comparison);
			// conditionValue is the untranslated condition name, for example "Contains", which the
			// branches below compare against.
			string conditionValue = this.conditionValues[condition.ComparisonIndex];
			// A Hashtag "NotEqualTo" condition adds no join or where clause. Its value is kept in
			// hashtagNotEqualValue and turned into an "except" query in CreateList.
			if ((condition.FieldName == "Hashtag") && (conditionValue == "NotEqualTo"))
			{
				this.hashtagNotEqualValue = condition.ValueText;
				return;
			}

			// An "EqualTo" test on an empty value uses NullJoins where the field has them. The left
			// join filters nothing, so the where clause keeps people with an empty value or, by
			// the field's NullTest, no row.
			if ((conditionValue == "EqualTo") && string.IsNullOrEmpty(condition.ValueText))
			{
				if (data.NullJoins != null)
				{
					foreach (string join in data.NullJoins)
					{
						condition.Joins.Add(join);
					}

					// For FamilySearchID this gives "(tblFS.FSID = '' or not exists (select
					// tblFS.IDIR from tblFS where tblIR.IDIR = tblFS.IDIR)) ".
					condition.Where = "(" + test + " = ''" + data.NullTest + ") ";
					return;
				}
			}

			// A leaf without its own joins has the empty list from the SearchData constructor, so
			// this adds nothing.
			foreach (string join in data.Joins)
			{
				condition.Joins.Add(join);
			}

			comparison = data.Comparison;
			this.conditionValues = this.GetConditionValues(comparison);
			StringBuilder sb = new StringBuilder();
			if (comparison == SearchData.ComparisonType.DateComparison)
			{
				// Date columns below 10000 are excluded before the chosen comparison, so only
				// stored dates with a full year, month and day take part.
				sb.Append(test + " > " + 10000.ToString() + " and ");
			}

			sb.Append(test);

			string junction = string.Empty;
			// Text tests ignore case. Contains "smi" gives "tblIR.Surname like '%smi%' collate
			// nocase", StartsWith gives "like 'smi%'", and Like uses the typed text as the
			// pattern; O'Brien is written as 'O''Brien'.
			if (comparison == SearchData.ComparisonType.TextComparison)
			{
				if (conditionValue == "EqualTo")
				{
					junction = " = ";
				}
				else if (conditionValue == "NotEqualTo")
				{
					junction = " <> ";
				}
				else
				{
					junction = " like ";
				}

				sb.Append(junction);
				sb.Append("'");
				if (conditionValue == "Contains")
				{
					sb.Append("%");
				}

				string valueText = condition.ValueText.Replace("'", "''");
				sb.Append(valueText);
				if ((conditionValue == "StartsWith") || (conditionValue == "Contains"))
				{
					sb.Append("%");
				}

				sb.Append("'");
				sb.Append(" collate nocase");
			}
			else if (comparison == SearchData.ComparisonType.NumberComparison)
			{
				// ComparisonIndex selects the operator; GreaterThan is position 2, so "42" gives
				// "tblIR.IDIR > 42". Text that is not a number compares against 0.
				sb.Append(numberConditionsSql[condition.ComparisonIndex]);
				sb.Append(int.TryParse(condition.ValueText, out int number) ? number.ToString() : "0");
			}
			else if (comparison == SearchData.ComparisonType.DateComparison)
			{
				// A Birth Date Before test gives "tblIR.BirthSD > 10000 and tblIR.BirthSD <
				// 19001225 " for the example below.
				sb.Append(dateConditionsSql[condition.ComparisonIndex]);
				string d = Date.ParseDate(condition.SelectedDate);
				if ((d != null) && (d.Length == 8))
				{
					// Date.ParseDate is read as eight characters, day, month, year (ddMMyyyy), and
					// reordered to yyyyMMdd for comparison with the stored column. For example
					// "25121900" becomes 19001225. Any other result compares against 0.
					sb.Append((d.Substring(4, 4) + d.Substring(2, 2) + d.Substring(0, 2)));
				}
				else
				{
					sb.Append("0");
				}
			}
			else if (comparison == SearchData.ComparisonType.EqualToComparison)
			{
				sb.Append(" = ");
				// An EqualTo value is stored as its position in Values, for example the second
				// entry of GenderValues gives "= 1". Text not in the list falls back to index 0.
				int valueIndex = data.Values.ToList().IndexOf(condition.ValueText);
				if (valueIndex < 0)
				{
					valueIndex = 0;
				}

				sb.Append(valueIndex.ToString());
			}
			else if (comparison == SearchData.ComparisonType.EqualToChildStatusComparison)
			{
				sb.Append(" = ");
				AppContext.DB.GetChildStatusNames();
				var childStatusName = condition.ValueText;
				// The child-status name shown to the user maps back to its stored id. A name not
				// present in that lookup throws here.
				var childStatus = AppContext.DB.GetChildStatuses()[childStatusName];
				sb.Append(childStatus.ToString());
			}
			else if (comparison == SearchData.ComparisonType.EqualNotEqualComparison)
			{
				// Only reached for EqualTo here, since NotEqualTo returned earlier; it gives
				// "tblGP.GroupName = 'name'".
				sb.Append(equalNotEqualConditionsSql[condition.ComparisonIndex]);
				sb.Append("'");
				string valueText = condition.ValueText.Replace("'", "''");
				sb.Append(valueText);
				sb.Append("'");
			}

			// The trailing space keeps this test apart from whatever CreateList appends next.
			sb.Append(" ");
			// For fields with a NullTest, an empty "EqualTo" value also matches rows whose
			// location id is 0. The whole test is wrapped in parentheses so the added "or" stays
			// inside this condition.
			if ((conditionValue == "EqualTo") && string.IsNullOrEmpty(condition.ValueText))
			{
				if (!string.IsNullOrEmpty(data.NullTest))
				{
					sb.Insert(0, "(");
					sb.Append(data.NullTest);
					sb.Append(") ");
				}
			}

			// Rewritten here as well, so the stored Where matches the OnlySearchList select even
			// before CreateList's final replace.
			if (this.searchListAction == SearchListActions.OnlySearchList)
			{
				sb.Replace("tblNX", "SearchList");
			}

			condition.Where = sb.ToString();
		}

		/// <summary>
		/// Lists the .search files, deletes any that fail to load or have Version below 1, and
		/// shows the rest sorted by name. Choosing one reads it again, replaces all three
		/// conditions and rebuilds the page.
		/// </summary>
		private async void LoadSearch()
		{
			var files = new List<string>(Directory.GetFiles(AppContext.DocumentsRoot, "*.search"));
			// The index advances only when the file is kept, because RemoveAt shifts the next file
			// into the same position.
			for (int i = 0; i < files.Count; )
			{
				var error = false;
				try
				{
					using (XmlTextReader reader = new XmlTextReader(files[i]))
					{
						// Prohibit makes a file with a document type declaration throw, so it
						// counts as failed and is deleted.
						reader.DtdProcessing = DtdProcessing.Prohibit;
						XmlSerializer xs =
							new XmlSerializer(typeof(SearchCondition[]));
						var conditions = (SearchCondition[])xs.Deserialize(reader);
						// A file whose first condition has Version below 1, or which fails to
						// load, is deleted and dropped from the list.
						if (conditions[0].Version < 1)
						{
							error = true;
						}
					}
				}
				catch
				{
					error = true;
				}

				if (error)
				{
					try
					{
						File.Delete(files[i]);
					}
					catch
					{
					}

					files.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}

			// Sorted without regard to case, so the names list is in the same order the user sees.
			files.Sort(delegate (string x, string y)
			{
				return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
			});

			List<string> names = new List<string>();
			foreach (string file in files)
			{
				names.Add(Path.GetFileNameWithoutExtension(file));
			}

			await this.PushPageAsync(new SavedSearchesView(SR.Get("SavedSearches"), names, delegate (int selection)
			{
				// The chosen position indexes the sorted names, and the full path is rebuilt from
				// that name.
				using (XmlTextReader reader = new XmlTextReader(Path.Combine(AppContext.DocumentsRoot, names[selection] + ".search")))
				{
					reader.DtdProcessing = DtdProcessing.Prohibit;
					XmlSerializer xs = new XmlSerializer(typeof(SearchCondition[]));
					this.searchConditions = (SearchCondition[])xs.Deserialize(reader);
				}

				this.Layout();
			}));
		}

		/// <summary>
		/// Asks for a name in a popup and writes the conditions as XML to DocumentsRoot under that
		/// name with the .search extension. An empty name ends without saving, and a write error is
		/// ignored without a message.
		/// </summary>
		private async void SaveSearch()
		{
			await this.Navigation.PushPopupAsync(new EntryPopup(SR.Get("EnterSearchName"), string.Empty, EntryPopup.EditType.Default, 1, 50, CapitalizationType.Words, new UpdateDelegate(async delegate (object text, int action)
			{
				string name = (string)text;
				if (string.IsNullOrEmpty(name))
				{
					return;
				}

				// The name becomes the file name inside DocumentsRoot, with .search added.
				string filename = Path.Combine(AppContext.DocumentsRoot, name + ".search");
				// The name is checked for invalid path characters only after it has been combined
				// into a full path.
				if (filename.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				{
					await this.DisplayAlert(SR.Get("InvalidFilename"), SR.Get("FilenameHasInvalidCharacters"), SR.Get("OK"));
					return;
				}

				var searches = new List<string>(Directory.GetFiles(AppContext.DocumentsRoot, "*.search"));
				foreach (string search in searches)
				{
					// Existing names are compared without regard to case, so "Smith" and "smith"
					// count as the same saved search.
					if (search.Equals(filename, StringComparison.InvariantCultureIgnoreCase))
					{
						// Cancelling stops the save; OK goes on and the existing file is
						// overwritten.
						if (!await this.DisplayAlert(string.Empty, SR.Get("ConfirmOverwrite"), SR.Get("OK"), SR.Get("Cancel")))
						{
							return;
						}
					}
				}

				try
				{
					// Writes UTF-8 XML, readable by the XmlSerializer calls in LoadSearch and the
					// constructor.
					using (XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8))
					{
						XmlSerializer ser = new XmlSerializer(typeof(SearchCondition[]));

						ser.Serialize(writer, this.searchConditions);
						return;
					}
				}
				catch (Exception)
				{
				}
			})));
		}
		#endregion

		#region Constants and Fields

		/// <summary>
		/// The position of each condition name matches its SQL operator in the matching "Sql"
		/// array. ComparisonIndex indexes both, so the two arrays must stay the same length and in
		/// the same order.
		/// </summary>
		private static string[] dateConditions = new string[] { "EqualTo", "Before", "OnOrAfter", "NotEqualTo" },
			dateConditionsSql = new string[] { " = ", " < ", " >= ", " <> " },
			textConditions = new string[] { "EqualTo", "NotEqualTo", "Contains", "StartsWith", "Like" },
			numberConditions = new string[] { "EqualTo", "NotEqualTo", "GreaterThan", "GreaterThanOrEqualTo", "LessThan", "LessThanOrEqualTo" },
			numberConditionsSql = new string[] { " = ", " != ", " > ", " >= ", " < ", " <= " },
			equalNotEqualConditions = new string[] { "EqualTo", "NotEqualTo" },
			equalNotEqualConditionsSql = new string[] { " = ", " != " },
			EqualConditions = new string[] { "EqualTo" },
			CheckedValues = new string[] { SR.Get("Unchecked"), SR.Get("Checked") },
			TaggedValues = new string[] { SR.Get("Untagged"), SR.Get("Tagged") },
			PrivacyValues = new string[] { SR.Get("NotPrivate"), SR.Get("Private"), SR.Get("Invisible") },
			YesNoValues = new string[] { SR.Get("Yes"), SR.Get("No") },
			NoYesValues = new string[] { SR.Get("No"), SR.Get("Yes") },
			GenderValues = new string[] { SR.Get("Male"), SR.Get("Female"), SR.Get("Unknown") };

		/// <summary>
		/// Taken from AppContext.DB when the page is created and used for settings, queries and the
		/// search list.
		/// </summary>
		private Database db = AppContext.DB;

		/// <summary>
		/// Holds exactly three conditions; the constructor replaces this array with the loaded or
		/// default one.
		/// </summary>
		private SearchCondition[] searchConditions = new SearchCondition[3];
		/// <summary>
		/// All false at start, so every condition opens collapsed; at most one is set by the tap
		/// handlers.
		/// </summary>
		private bool[] expanded = new bool[3];
		private PersonSelected selected;
		/// <summary>
		/// Starts as ClearBeforeSearch, the first enum member, for each new page.
		/// </summary>
		private SearchListActions searchListAction;
		private SearchData[] searchDataList;
		private SettingDatePickerCell[] datePickerCells = new SettingDatePickerCell[3];
		/// <summary>
		/// Overwritten by each call to AddSearchCondition and GetJoinWhere, so it only holds the
		/// list for the condition handled last.
		/// </summary>
		private string[] conditionValues;
		private LabelEntryCell2[] labelEntryCell2s = new LabelEntryCell2[3];

		private CustomScrollToTableView tableView;
		private TableSection tableSection;
		/// <summary>
		/// Set by GetJoinWhere for a Hashtag NotEqualTo condition; when not null, CreateList
		/// appends the except query.
		/// </summary>
		private string hashtagNotEqualValue;
		private LabelValueCell searchListCell;

		/// <summary>
		/// Help key passed to AddHelp by the constructor.
		/// </summary>
		private string helpTitle = "DetailedSearchView";
		#endregion
	}
}
