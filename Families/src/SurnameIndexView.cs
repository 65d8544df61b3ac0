/*
 * A searchable list of surnames; tapping one records it as the last search, writes the matching
 * people as the search list and opens SearchListView on them. Surnames load once through the
 * person filter, on a background task behind a progress dialog when the table is large, and each
 * change of the search text re-filters that cached list. OnAppearing scrolls to and selects the
 * surname passed in, once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using Acr.UserDialogs;

using Families.Data;

namespace Families
{
	public class SurnameIndexView : FamiliesContentPage
	{
		Database db = AppContext.DB;

		Database.PersonFilter filter;
		string surname;
		PersonSelected selected;
		Type returnToView;
		List<string> allSurnames;
		List<string> filteredSurnames;
		/// <summary>
		/// A copy of filteredSurnames with the same order, so an index found here picks the same
		/// name in filteredSurnames.
		/// </summary>
		List<string> listSurnames;
		SearchBar searchBar;
		ListView listView;
		string helpTitle = "SurnameListView";

		public SurnameIndexView(Database.PersonFilter filter, string surname, Type returnToView, PersonSelected selected)
		{
			Title = SR.Get("Surnames");

			this.filter = filter;
			this.surname = surname;
			this.returnToView = returnToView;
			this.selected = selected;

			AddTopToolbarAndMenu();
			Layout();
		}

		void AddTopToolbarAndMenu()
		{
			AddHelp(helpTitle);
		}

		/// <summary>
		/// The list view is created before the first await, so OnAppearing can use it even while
		/// surnames are still loading.
		/// </summary>
		public override async void Layout()
		{
			searchBar = new SearchBar()
			{
				Placeholder = SR.Get("Surname")
			};
			searchBar.TextChanged += async (a, c) =>
			{
				listView.ItemsSource = await SetupList();
			};

			listView = new ListView()
			{
				ItemTemplate = new DataTemplate(typeof(SurnameTextCell)),
				Margin = Util.GetOuterLayoutMargin()
			};
			listView.ItemsSource = await SetupList();
			listView.ItemTapped += async (sender, e) =>
			{
				// Tapped items come from listSurnames; their index picks the surname from
				// filteredSurnames.
				int index = listSurnames.IndexOf((string)e.Item);
				string selectedSurname = filteredSurnames[index];
				// Both settings are written before navigating, so the search can be identified
				// again later as a surname-list search for this name.
				db.SetSetting("FAMILIES_LastSearch", selectedSurname);
				db.SetSetting("FAMILIES_LastSearchType", AppContext.SearchType.SurnameList.ToString());
				List<PersonIndexRecord> references = db.GetPersonSurnameReferences(selectedSurname, filter);
				db.WriteSearchList(references, true);
				await PushPageAsync(new SearchListView("", references, returnToView, selected));
			};

			StackLayout stack = new StackLayout()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { searchBar, listView }
			};

			Content = stack;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (!string.IsNullOrEmpty(surname))
			{
				listView.ScrollTo(surname, ScrollToPosition.Center, false);
				listView.SelectedItem = surname;
				// Cleared so that returning to this page does not scroll back to the initial
				// surname.
				surname = null;
			}
		}

		/// <summary>
		/// Loads all surnames on the first call only; later calls just filter the cached list
		/// against the current search text.
		/// </summary>
		async Task<List<string>> SetupList()
		{
			if (allSurnames == null)
			{
				// Tables with fewer than 50,000 rows load on the calling thread; larger ones load
				// inside Task.Factory.StartNew while an indeterminate progress dialog is shown,
				// and the dialog closes when the using block ends.
				if (db.GetRowCount("tblNX") < 50000)
				{
					allSurnames = db.GetSurnames(filter);
				}
				else
				{
					ProgressDialogConfig config = new ProgressDialogConfig()
						.SetTitle(string.Format(SR.Get("Loading"), SR.Get("Surnames")))
						.SetIsDeterministic(false);
					using (UserDialogs.Instance.Progress(config))
					{
						await Task.Factory.StartNew(() =>
						{
							return allSurnames = db.GetSurnames(filter);
						});
					}
				}
			}

			if (string.IsNullOrEmpty(searchBar.Text))
			{
				filteredSurnames = allSurnames;
			}
			else
			{
				filteredSurnames = new List<string>();
				foreach (string name in allSurnames)
				{
					// A case-insensitive prefix match: "mc" keeps "McDonald" but not "Amcott".
					if (name.ToLower().StartsWith(searchBar.Text.ToLower()))
					{
						filteredSurnames.Add(name);
					}
				}
			}

			listSurnames = new List<string>();
			for (int i = 0; i < filteredSurnames.Count; i++)
			{
				listSurnames.Add(filteredSurnames[i]);
			}
			return listSurnames;
		}

		class SurnameTextCell : ViewCell
		{
			public SurnameTextCell()
			{
				Label surnameLabel = new Label()
				{
					VerticalOptions = LayoutOptions.Center,
					TextColor = Color.Black,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				};
				// Binding to "." shows the item itself, since each item is a plain surname string.
				surnameLabel.SetBinding(Label.TextProperty, ".");

				View = new StackLayout()
				{
					Padding = new Thickness(10, 0, 10, 0),
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Children = { surnameLabel }
				};
			}
		}
	}
}
