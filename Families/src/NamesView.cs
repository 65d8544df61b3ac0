/*
 * Shows and edits a person's alternate names. The list passed in holds the primary name at index
 * 0, used only for the title and the person id, and the alternates from index 1 on. Those
 * alternates are shown as strings in displayNames, so display index i always refers to names[i +
 * 1]. Tapping a row or the Add toolbar item opens PersonEditView, whose callback writes the change
 * to the database and to names and reports it through the update delegate. NameCell draws each row
 * and routes its Delete context action back to DeleteName.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Families.Data;
using System.Linq;

namespace Families
{
	public class NamesView : FamiliesContentPage
	{
		private ListView listView;
		private Database db = AppContext.DB;
		private List<NameRecord> names;
		private UpdateDelegate update;
		private ObservableCollection<string> displayNames;
		private int idir;
		private string helpTitle = "NamesView";

		public NamesView(List<NameRecord> names, UpdateDelegate update)
		{
			this.names = names;
			this.update = update;

			// Reads names[0], so the list must hold at least the primary name.
			Title = SR.Get("AlternateNamesFor") + " " + names[0].ToString();
			idir = names[0].IDIR;

			// The Add item is offered only when the database is writable.
			if (!db.ReadOnly)
			{
            ToolbarItem ti1 = new ToolbarItem(string.Format(SR.Get("Add"), ""), "add", delegate
            { AddName(); }
            );
            ToolbarItems.Add(ti1);
			}
         AddHelp(helpTitle);
      }

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The list is rebuilt each time the page appears, which is how a name added by AddName
			// reaches the screen after the edit page closes.
			Layout();
		}

		public override void Layout()
		{
			displayNames = new ObservableCollection<string>();
			// Starts at 1 to skip the primary name.
			for (int i = 1; i < names.Count; i++)
			{
				displayNames.Add(names[i].ToString());
			}

			listView = new ListView();
			listView.ItemsSource = displayNames;
			listView.ItemTemplate = new DataTemplate(typeof(NameCell));
			listView.Margin = Util.GetOuterLayoutMargin();

			listView.ItemTapped += async (object sender, ItemTappedEventArgs e) =>
			{
				// Maps the tapped string back to its record through the +1 offset. IndexOf finds
				// the first match, so two alternates with the same text both resolve to the
				// earlier one.
				int index = displayNames.IndexOf((string)listView.SelectedItem) + 1;
				NameRecord nr = names[index];
				Person p = new Person { IDIR = nr.IDIR, Surname = nr.Surname, GivenName = nr.GivenName, Prefix = nr.Prefix, Title = nr.Title };
				await PushPageAsync(new PersonEditView(p, Person.Action.Edit, delegate (object o, int a)
				{
					p = (Person)o;
               // Copy back the updated fields to the alternate name record
					names[index].Surname = p.Surname;
					names[index].GivenName = p.GivenName;
					names[index].Prefix = p.Prefix;
					names[index].Title = p.Title;

					// An alternate edited down to empty text is deleted instead of saved, and the
					// list is rebuilt to drop its row.
					if (names[index].ToString().Length == 0) 
					{
						db.Delete(names[index]);
						names.RemoveAt(index);
						Layout();
						if (update != null) { update(null, UpdateType.Delete); }
					}
					else
					{
						// AddSurname supplies the surname's id, which the record stores in IDNR
						// before being saved.
						int idnr = db.AddSurname(p.Surname);
						names[index].IDNR = idnr;
						db.Update(names[index]);
						if (update != null) { update(null, 0); }
					}
				})
				);
			};
			StackLayout mainLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, BackgroundColor = Color.Transparent };
			mainLayout.Children.Add(listView);

			Content = mainLayout;
		}

		private async void AddName()
		{
         Person p = new Person { IDIR = idir, Surname = "", GivenName = "", Prefix = "", Title = "" };
			await PushPageAsync(new PersonEditView(p, Person.Action.Edit, delegate (object o, int a)
         {
            p = (Person)o;
            // Nothing is created when both the surname and the given name are left empty.
            if (p.Surname.Length == 0 && p.GivenName.Length == 0)
            {
               return;
            }
            // A case-insensitive match in tblNR swaps the typed surname for the spelling already
            // stored.
            IEnumerable<SurnameRecord> surnames = db.Query<SurnameRecord>("SELECT * FROM tblNR WHERE upper(Surname) = ? LIMIT 1", p.Surname.ToUpper());
            if (surnames.Count() > 0)
            {
               p.Surname = surnames.First().Surname;
            }
            NameRecord nr = db.NewNameRecord();
            nr.IDIR = p.IDIR;
            nr.Surname = p.Surname;
            nr.GivenName = p.GivenName;
            nr.Prefix = p.Prefix;
            nr.Title = p.Title;
            // OrderX takes the count before the add, which is the new record's index in names.
            nr.OrderX = names.Count;
            nr.IDNR = db.AddSurname(p.Surname);
            // The record goes into names only; displayNames gets it the next time Layout runs.
            this.names.Add(nr);
            db.Update(nr);

            if (update != null) { update(null, 0); }
         })
			);
		}

		public async void DeleteName(string name)
		{
			bool confirmed = await DisplayAlert(name, SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No"));

			if (! confirmed)
				return;
			
			// The row's string is found in displayNames and shifted by one to reach names; when
			// strings repeat, the first match is the one removed.
			int index = displayNames.IndexOf(name);
			if (index >= 0)
			{
				displayNames.Remove(name);
				int idnx = names[index + 1].IDNX;
				db.Delete<NameRecord>(idnx);
				names.RemoveAt(index + 1);
				if (update != null) { update(null, UpdateType.Delete); }
				listView.ItemsSource = displayNames;
			}
		}
	}


	public class NameCell : ViewCell
	{
		public NameCell()
		{
			Label label = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Color.Black,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};
			// Binds to the item itself, because the list's items are plain strings.
			label.SetBinding(Label.TextProperty, ".");

			Image image = new Image
			{
				Source = ImageSource.FromFile("forward.png"),
				HeightRequest = 12,
				HorizontalOptions = LayoutOptions.End
			};
			image.SetBinding(VisualElement.IsVisibleProperty, "Done");

			StackLayout layout = new StackLayout { Spacing = 0, Padding = new Thickness(10, 0, 10, 0), Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
			layout.Children.Add(label);
			layout.Children.Add(image);
			View = layout;

			MenuItem deleteAction = new MenuItem { Text = SR.Get("Delete"), IsDestructive = true };

			// The command parameter is the row's string, which DeleteName uses to find the record.
			deleteAction.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			deleteAction.Clicked += (sender, e) =>
			{
				var mi = ((MenuItem)sender);
				string name = (string)mi.CommandParameter;
				// The cast needs the cell to sit on a NamesView page.
				NamesView cp = (NamesView)Util.GetContentPage(this);
				cp.DeleteName(name);
			};
			ContextActions.Add(deleteAction);
		}
	}
}
