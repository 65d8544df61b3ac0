/*
 * Lists saved search names and, after closing the page, reports the tapped name's index to the
 * caller through the update delegate. Each row offers a destructive Delete context action. It
 * removes the matching .search file from the documents folder and drops the name from the shared
 * list. The list view is rebuilt after each deletion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace Families
{
	public class SavedSearchesView : FamiliesContentPage
	{
		List<string> values;
		SelectionChanged update;

        string helpTitle = "SavedSearchesView";

        public SavedSearchesView(string title, List<string> values, SelectionChanged update)
		{
			this.values = values;
			this.update = update;
			this.Title = SR.Get("SavedSearches");

            AddHelp(helpTitle);

			Layout();
        }

		public override void Layout()
		{
			ListView listView = new ListView {
				BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin(),
				ItemsSource = values,
				ItemTemplate = new DataTemplate(typeof(ListCell))
			};

			listView.ItemTapped += ((object sender, ItemTappedEventArgs e) => 
			{
				string item = (string)listView.SelectedItem;
				// The index comes from looking up the selected string in values; with duplicate
				// names the first match wins, and a missing name gives -1.
				int i = values.IndexOf(item);
				Navigation.PopAsync();
				if (update != null)
					update(i);
			});


			Content = listView;
		}

		internal void DeleteSearch(string name)
		{
			// The name leaves the list only if deleting the file does not throw; a failed delete
			// leaves both the file and the list unchanged.
			string f = Path.Combine(AppContext.DocumentsRoot, name + ".search");
			try
			{
				File.Delete(f);
				values.Remove(name);
			}
			catch
			{
			}

			// Rebuilt because a List<string> raises no change notifications, so the existing list
			// view would not drop the row.
			Layout();
		}

		internal class ListCell : ViewCell
		{
			public ListCell()
			{
			    var name = new Label {
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.Center,
					TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation
			    };
			    name.SetBinding (Label.TextProperty, ".");

				StackLayout b = new StackLayout { 
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(10,0,10,0),
					Children = { name }
				};

				View = b;


	           	var delete = new MenuItem { Text = SR.Get("Delete"), IsDestructive = true};
            	delete.Clicked += (sender, e) => {
					// The cell finds its owning page and deletes by its bound name, so ListCell
					// works only inside a SavedSearchesView.
					SavedSearchesView p = (SavedSearchesView)Util.GetContentPage (this);
					string s = (string)BindingContext;
					p.DeleteSearch (s);
            	};

            	ContextActions.Add(delete);
			}
		}
	}

}
