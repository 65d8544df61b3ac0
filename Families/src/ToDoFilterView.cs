/*
 * Builds the to-do options page: six multi-value filters (categories, localities, statuses, types,
 * tagged, priorities) and three sort fields, all read from and written to AppContext.AppSettings.
 * Layout builds the whole table from the current settings; every edit callback changes one
 * setting, writes the settings with Families.Data.Settings.Write, then calls Layout again so the
 * cell texts are recomputed. Filter lists open a MultipleSelectionView; sort fields open a
 * SelectionListPopup over the database's sort field names. An empty filter list in settings is
 * treated as selecting every value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using TapEventArgs = MR.Gestures.TapEventArgs;
namespace Families
{
	public class ToDoFilterView: FamiliesContentPage
	{
		TableView tableView;

		/// <summary>
		/// Shared database from AppContext, used to fetch the full value set for each filter and
		/// the sort field names.
		/// </summary>
		Database db = AppContext.DB;

		string helpTitle = "ToDoOptions";

		public ToDoFilterView ()
		{
			Title = SR.Get ("ToDoOptions");

			AddHelp (helpTitle);

			Layout ();
		}

		/// <summary>
		/// Recreates the table and assigns Content on every call, so calling it again after a
		/// settings change is enough to refresh the page.
		/// </summary>
		public override void Layout ()
		{
			tableView = new TableView {
				Intent = TableIntent.Form,
				HasUnevenRows = true,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin ()
			};

			tableView.Root = new TableRoot ();
			TableSection moreSection = new TableSection (SR.Get ("FilterOptions"));
			tableView.Root.Add (moreSection);

			// Category filter

			var allCategories = db.GetToDoCategories ();
			var filterCategories = AppContext.AppSettings.ToDoCategories;
			// An empty stored list stands for all categories, so the selection page opens with
			// every switch on instead of all off.
			if (filterCategories.Count == 0) {
				filterCategories = allCategories.Keys.ToList ();
			}

			string filterCategoriesString;
			// The label is "All" when the counts match; e.g. with 4 categories and ["A","B"]
			// stored, it shows "A, B".
			if (filterCategories.Count == allCategories.Count) {
				filterCategoriesString = SR.Get ("All");
			} else {
				filterCategoriesString = String.Join (", ", filterCategories);
			}
			LabelValueCell categoriesCell = new LabelValueCell (this, SR.Get ("Categories"), filterCategoriesString, 0, true);
			categoriesCell.Tapped += async (object sender, TapEventArgs e) =>
			{
				// The stored list (or the all-keys list) is handed over as the preselection;
				// MultipleSelectionView never empties it, and its Save refuses an empty choice, so
				// this callback always stores at least one value.
				MultipleSelectionView selectionView = new MultipleSelectionView (SR.Get ("ToDoCategories"), allCategories, filterCategories, (List<string> selections) => {
					AppContext.AppSettings.ToDoCategories = selections;
					Families.Data.Settings.Write (AppContext.AppSettings);
					// Layout rebuilds the table so this cell shows the new summary text.
					Layout ();
				});
				await PushPageAsync (selectionView);
			};
			moreSection.Add (categoriesCell);

			// Locality filter

			var allLocalities = db.GetToDoLocalities();
			var filterLocalities = AppContext.AppSettings.ToDoLocalities;
			if (filterLocalities.Count == 0) {
				filterLocalities = allLocalities.Keys.ToList ();
			}

			string filterLocalitiesString;
			if (filterLocalities.Count == allLocalities.Count) {
				filterLocalitiesString = SR.Get ("All");
			} else {
				filterLocalitiesString = String.Join (", ", filterLocalities);
			}
			LabelValueCell localitiesCell = new LabelValueCell (this, SR.Get ("Localities"), filterLocalitiesString, 0, true);
			localitiesCell.Tapped += async (object sender, TapEventArgs e) =>
			{
				MultipleSelectionView selectionView = new MultipleSelectionView (SR.Get ("ToDoLocalities"), allLocalities, filterLocalities, (List<string> selections) => {
					AppContext.AppSettings.ToDoLocalities = selections;
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout ();
				});
				await PushPageAsync (selectionView);
			};
			moreSection.Add (localitiesCell);

			// Status filter

			var allStatuses = db.GetToDoStatuses ();
			var filterStatuses = AppContext.AppSettings.ToDoStatuses;
			if (filterStatuses.Count == 0) {
				filterStatuses = allStatuses.Keys.ToList ();
			}

			string filterStatusesString;
			if (filterStatuses.Count == allStatuses.Count) {
				filterStatusesString = SR.Get ("All");
			} else {
				filterStatusesString = String.Join (", ", filterStatuses);
			}
			LabelValueCell statusesCell = new LabelValueCell (this, SR.Get ("Status"), filterStatusesString, 0, true);
			statusesCell.Tapped += async (object sender, TapEventArgs e) =>
			{
				MultipleSelectionView selectionView = new MultipleSelectionView (SR.Get ("ToDoStatuses"), allStatuses, filterStatuses, (List<string> selections) => {
					AppContext.AppSettings.ToDoStatuses = selections;
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout ();
				});
				await PushPageAsync (selectionView);
			};
			moreSection.Add (statusesCell);

			// Type filter

			var allTypes = db.GetToDoTypes ();
			var filterTypes = AppContext.AppSettings.ToDoTypes;
			if (filterTypes.Count == 0) {
				filterTypes = allTypes.Keys.ToList ();
			}

			string filterTypesString;
			if (filterTypes.Count == allTypes.Count) {
				filterTypesString = SR.Get ("All");
			} else {
				filterTypesString = String.Join (", ", filterTypes);
			}
			LabelValueCell typesCell = new LabelValueCell (this, SR.Get ("Types"), filterTypesString, 0, true);
			typesCell.Tapped += async (object sender, TapEventArgs e) =>
			{
				MultipleSelectionView selectionView = new MultipleSelectionView (SR.Get ("ToDoTypes"), allTypes, filterTypes, (List<string> selections) => {
					AppContext.AppSettings.ToDoTypes = selections;
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout ();
				});
				await PushPageAsync (selectionView);
			};
			moreSection.Add (typesCell);

			// Tagged filter

			var allTagged = new SortedDictionary<string, int> ();
			allTagged.Add (SR.Get ("Untagged"), 0);
			allTagged.Add (SR.Get ("Tagged"), 1);
			var filterTagged = AppContext.AppSettings.ToDoTagged;
			if (filterTagged.Count == 0) {
				filterTagged = allTagged.Keys.ToList ();
			}

			string filterTaggedString;
			if (filterTagged.Count == allTagged.Count) {
				filterTaggedString = SR.Get ("All");
			} else {
				filterTaggedString = String.Join (", ", filterTagged);
			}
			LabelValueCell taggedCell = new LabelValueCell (this, SR.Get ("Tagged"), filterTaggedString, 0, true);
			taggedCell.Tapped += async (object sender, TapEventArgs e) =>
			{
				MultipleSelectionView selectionView = new MultipleSelectionView (SR.Get ("ToDoTagged"), allTagged, filterTagged, (List<string> selections) => {
					AppContext.AppSettings.ToDoTagged = selections;
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout ();
				});
				await PushPageAsync (selectionView);
			};
			moreSection.Add (taggedCell);

			// Priority filter

			var allPriorities = db.GetToDoPriorities();
			var filterPriorities = AppContext.AppSettings.ToDoPriorities;
			if (filterPriorities.Count == 0) {
				filterPriorities = allPriorities.Keys.ToList ();
			}

			string filterPrioritiesString;
			if (filterPriorities.Count == allPriorities.Count) {
				filterPrioritiesString = SR.Get ("All");
			} else {
				filterPrioritiesString = String.Join (", ", filterPriorities);
			}
			LabelValueCell prioritiesCell = new LabelValueCell (this, SR.Get ("Priorities"), filterPrioritiesString, 0, true);
			prioritiesCell.Tapped += async (object sender, TapEventArgs e) =>
			{
				MultipleSelectionView selectionView = new MultipleSelectionView (SR.Get ("ToDoPriorities"), allPriorities, filterPriorities, (List<string> selections) => {
					AppContext.AppSettings.ToDoPriorities = selections;
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout ();
				});
				await PushPageAsync (selectionView);
			};
			moreSection.Add (prioritiesCell);

			// Sort order

			moreSection = new TableSection (SR.Get ("SortOrder"));
			tableView.Root.Add (moreSection);

			// Missing entries fall back to TaskName, OpenDate and TaskType in that order, e.g. a
			// stored list ["Priority"] yields Priority, OpenDate, TaskType.
			var sortField1 = AppContext.AppSettings.ToDoSortOrder.Count > 0 ? AppContext.AppSettings.ToDoSortOrder [0] : "TaskName";
			var sortField2 = AppContext.AppSettings.ToDoSortOrder.Count > 1 ? AppContext.AppSettings.ToDoSortOrder [1] : "OpenDate";
			var sortField3 = AppContext.AppSettings.ToDoSortOrder.Count > 2 ? AppContext.AppSettings.ToDoSortOrder [2] : "TaskType";

			// The list is rebuilt with exactly three entries so the popup callbacks can index
			// positions 0 to 2; this change stays in memory until one of those callbacks or the
			// default button writes the settings.
			AppContext.AppSettings.ToDoSortOrder = new List<string> ();
			AppContext.AppSettings.ToDoSortOrder.Add (sortField1);
			AppContext.AppSettings.ToDoSortOrder.Add (sortField2);
			AppContext.AppSettings.ToDoSortOrder.Add (sortField3);

			// Sort fields are stored by untranslated name; translatedList holds the display text
			// at the same index, so a popup selection index maps straight back into sortFields.
			var sortFields = db.GetToDoSortFields ();
			var translatedList = new string[sortFields.Count];
			for (var i = 0; i < translatedList.Length; ++i) {
				translatedList [i] = SR.Get (sortFields [i]);
			}

			LabelValueCell primarySortCell = new LabelValueCell (this, SR.Get ("PrimarySortField"), SR.Get (sortField1), 0, true);
			primarySortCell.Tapped += async delegate {
				// The current field's index in sortFields preselects the popup row; the chosen
				// index is turned back into the untranslated name before it is stored.
				await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync (Navigation, new SelectionListPopup (SR.Get ("PrimarySortField"), translatedList, sortFields.IndexOf (sortField1), (int selection) => {
					AppContext.AppSettings.ToDoSortOrder [0] = sortFields [selection];
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout();
				}));
			};
			moreSection.Add (primarySortCell);

			LabelValueCell secondSortCell = new LabelValueCell (this, SR.Get ("SecondSortField"), SR.Get (sortField2), 0, true);
			secondSortCell.Tapped += async delegate {
				await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync (Navigation, new SelectionListPopup (SR.Get ("SecondSortField"), translatedList, sortFields.IndexOf (sortField2), (int selection) => {
					AppContext.AppSettings.ToDoSortOrder [1] = sortFields [selection];
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout();
				}));
			};
			moreSection.Add (secondSortCell);

			LabelValueCell thirdSortCell = new LabelValueCell (this, SR.Get ("ThirdSortField"), SR.Get (sortField3), 0, true);
			thirdSortCell.Tapped += async delegate {
				await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync (Navigation, new SelectionListPopup (SR.Get ("ThirdSortField"), translatedList, sortFields.IndexOf (sortField3), (int selection) => {
					AppContext.AppSettings.ToDoSortOrder [2] = sortFields [selection];
					Families.Data.Settings.Write (AppContext.AppSettings);
					Layout();
				}));
			};
			moreSection.Add (thirdSortCell);

			StackLayout topLayout = new StackLayout {
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				Children = { tableView, }
			};

			// The bottom toolbar is rebuilt along with the table on each Layout, so its button
			// handler is also reattached each time.
			topLayout.Children.Add (AddBottomToolbar (this));
			Content = topLayout;
		}

		StackLayout AddBottomToolbar (ContentPage page)
		{
			var defaultSettingsButton = new ToolbarTextButton (SR.Get ("DefaultSettings")) { HorizontalOptions = LayoutOptions.CenterAndExpand };
			// Clearing every list resets the filters to all values and the sort order to the three
			// fallback fields, because Layout reads empty lists that way.
			defaultSettingsButton.Clicked += (object sender, EventArgs e) => {
				AppContext.AppSettings.ToDoCategories = new List<string> ();
				AppContext.AppSettings.ToDoLocalities = new List<string> ();
				AppContext.AppSettings.ToDoStatuses = new List<string> ();
				AppContext.AppSettings.ToDoTypes = new List<string> ();
				AppContext.AppSettings.ToDoTagged = new List<string> ();
				AppContext.AppSettings.ToDoPriorities = new List<string> ();
				AppContext.AppSettings.ToDoSortOrder = new List<string> ();
				Families.Data.Settings.Write (AppContext.AppSettings);
				Layout ();
			};

			// Util.BottomToolbar supplies the base bar; the default settings button is appended
			// after whatever it already contains.
			toolbar = Util.BottomToolbar (this);
			toolbar.Children.Add (defaultSettingsButton);

			return toolbar;
		}
	}
}
