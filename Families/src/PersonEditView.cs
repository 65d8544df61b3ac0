/*
 * A page for editing a person's name fields, and their gender when adding an unlinked person.
 * Edits go to a clone used as the binding context, so the caller's Person changes only if the
 * update delegate copies them back. Save trims the name fields, registers the surname with the
 * database, passes the clone and the action to the delegate, and closes the page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;

using Families.Data;

using Rg.Plugins.Popup.Extensions;

namespace Families
{
	public class PersonEditView : FamiliesContentPage
	{
		Database db = AppContext.DB;

		Person personEditing;
		Person.Action action;
		UpdateDelegate update;
		/// <summary>
		/// Set by the first Save and never cleared, since the page is popped right after.
		/// </summary>
		bool saving = false;

		public PersonEditView(Person person, Person.Action action, UpdateDelegate update)
		{
			// Working on a clone means leaving without saving discards every change.
			this.personEditing = (Person)Util.Clone(person);
			this.action = action;
			this.update = update;

			this.BindingContext = personEditing;

			Title = SR.Get("Name");

			ToolbarItems.Add(new ToolbarItem(SR.Get("Save"), null, Save));
			
			Layout();
		}

		/// <summary>
		/// Rebuilds the whole table, so it can be called again when the page is resized.
		/// </summary>
		public override void Layout()
		{
			TableView tableView = new TableView()
			{
				RowHeight = 70,
				Intent = TableIntent.Settings,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin()
			};
			tableView.Root = new TableRoot();
			var section1 = new TableSection();
			tableView.Root.Add(section1);
			section1.Add(new LabelEntryCell(this,
				SR.Get("GivenName"), "", 120, CapitalizationType.Words, "GivenName"));
			section1.Add(new LabelEntryCell(this,
				SR.Get("Surname"), "", 120, CapitalizationType.Words, "Surname"));
			section1.Add(new LabelEntryCell(this,
				SR.Get("Prefix"), "", 120, CapitalizationType.Words, "Prefix"));
			// The Suffix row passes "Title", the same field Save trims last.
			section1.Add(new LabelEntryCell(this,
				SR.Get("Suffix"), "", 120, CapitalizationType.Words, "Title"));
			
			// Gender can only be chosen for this action; other actions keep the clone's existing
			// gender.
			if (action == Person.Action.AddUnlinked)
			{
				LabelValueCell genderCell = new LabelValueCell(this,
					SR.Get("Gender"), SR.Get(((Person.GenderType)personEditing.Gender).ToString()).ToString(), 0, true);
				genderCell.Tapped += async (a, c) =>
				{
					string[] genders = {
						SR.Get("Male"),
						SR.Get("Female"),
						SR.Get("Unknown")
					};
					// The popup reports an index into genders (0 Male, 1 Female, 2 Unknown), which
					// is stored as the byte Gender and shown through the matching GenderType name.
					await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Gender"), genders, personEditing.Gender,
						(int selection) =>
						{
							byte s = (byte)selection;
							personEditing.Gender = s;
							genderCell.SetText(SR.Get(((Person.GenderType)personEditing.Gender).ToString()));
						}));
				};
				section1.Add(genderCell);
			}

			StackLayout stack = new StackLayout()
			{
				Children = { tableView }
			};
			
			this.Content = stack;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Rebuilds only when the recorded orientation disagrees with the new size, for example
			// recorded as portrait but given 800 by 400, and stores the new size before
			// rebuilding.
			if ((DeviceInfo.IsOrientationPortrait() && width > height) ||
				(!DeviceInfo.IsOrientationPortrait() && width < height))
			{
				DeviceInfo.SetSize(width, height);
				Layout();
			}
		}

		void Save()
		{
			if (saving == true)  // multiple taps on save are not good
			{
				return;
			}
			saving = true;

			personEditing.GivenName = personEditing.GivenName.Trim();
			personEditing.Surname = personEditing.Surname.Trim();
			personEditing.Prefix = personEditing.Prefix.Trim();
			personEditing.Title = personEditing.Title.Trim();
			db.AddSurname(personEditing.Surname);
			
			if (update != null)
			{
				// The action is passed as its integer value so the delegate can tell which edit
				// this was.
				update(personEditing, (int)action);
			}

			Navigation.PopAsync();
		}
	}
}
