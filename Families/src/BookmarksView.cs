/*
 * Shows the saved bookmarks as a list of names and lets the user pick one, add one, or clear them
 * all. Layout walks AppContext.BookmarkList and resolves each bookmark to a couple or a person
 * through the database. It fills two parallel lists: the display strings bound to the ListView,
 * and the bookmark objects they stand for. Tapping a row passes the matching bookmark to the
 * update callback and closes the page. The add and delete-all buttons and each row's Delete action
 * change the stored bookmarks and then call Layout to rebuild the whole page.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace Families
{
  public class BookmarksView : FamiliesContentPage
  {

    UpdateDelegate update;
    private Database db = AppContext.DB;

    /// <summary>
    /// Display names, kept index-aligned with bookmarks so that a row's position in one list
    /// selects its bookmark in the other.
    /// </summary>
    List<string> bookmarkList;
    List<Families.Data.Bookmark> bookmarks;

    private string helpTitle = "BookmarksListView";

    public BookmarksView (UpdateDelegate update)
    {
      Title = SR.Get("Bookmarks");
      this.update = update;

      AddTopToolbarAndMenu();

      Layout ();
    }

		private void AddTopToolbarAndMenu()
		{

      AddHelp(helpTitle);
		}

    public override void Layout()
    {
      bookmarkList = new List<string>();
      bookmarks = new List<Families.Data.Bookmark>();
      // Holds the text of the bookmark being processed so the catch block can log which one
      // failed.
      string str = "";
		  try
      {
        foreach (Families.Data.Bookmark bookmark in AppContext.BookmarkList)
        {
				  str = bookmark.ToString();

				  // A bookmark with neither a marriage nor a person ends the scan, so any
				  // bookmarks after it are not shown.
				  if (bookmark.IDMR == 0 && bookmark.IDIR == 0)
					{
					  break;
					}
				
					System.Text.StringBuilder name = new System.Text.StringBuilder();

          // A bookmark naming a marriage is shown as the couple. For example, husband "A" and wife
          // "B" give "A & B", and a missing husband gives just "B".
          var marriage = db.GetMarriage(bookmark.IDMR);
          if (marriage != null)
          {
					  var p = db.GetPerson(marriage.IDIRHusb);
						if (p != null)
							name.Append(p.ToString(true));

						p = db.GetPerson(marriage.IDIRWife);
						if (p != null)
						{

							if (name.Length > 0)
								name.Append(" & ");
							name.Append(p.ToString(true));
						}
          }
          else
          {
				    // check that the person exists
            var p = db.GetPerson(bookmark.IDIR);
						// Bookmarks whose person can no longer be found are skipped, so they get
						// no row and no entry in either list.
						if (p == null)
							continue;
						
							name.Append(p.ToString(true));
          }
					bookmarkList.Add(name.ToString());
					bookmarks.Add(bookmark);
        }
      }
      catch (System.Exception ex)
      {
			  // Logs the list size and the failing bookmark, then rethrows so the failure still
			  // reaches the caller.
			  TraceIt.WriteLine("Bookmarks count = " + AppContext.BookmarkList.Count.ToString());
			  TraceIt.WriteLine(str);
			  TraceIt.WriteException(ex);
			  throw;
			}
			
      ListView listView = new ListView
      {
        ItemsSource = bookmarkList,
				ItemTemplate = new DataTemplate(typeof(BookmarkCell)),
				Margin = Util.GetOuterLayoutMargin()
			};
      
			listView.ItemTapped += async (sender, e) =>
			{
				// Rows are strings, so the tapped row is found by its text, and bookmarks[i] is
				// the entry at the same position in the parallel list.
				int i = bookmarkList.IndexOf(listView.SelectedItem as string);
        if (update != null)
					update(bookmarks[i], 0);
				await Navigation.PopAsync();
			};

		  StackLayout stackLayout = new StackLayout();

		  stackLayout.Children.Add (listView);
		  stackLayout.Children.Add (AddBottomToolbar (this));

      Content = stackLayout;
    }

    public StackLayout AddBottomToolbar(ContentPage page)
    {
      ToolbarImageButton add = new ToolbarImageButton("add.png")
      {
        HorizontalOptions = LayoutOptions.CenterAndExpand
      };

      add.Up += delegate {
				
        // With no current couple, the new bookmark carries marriage id 0, so it is listed by the
        // current person.
        int idmr = AppContext.CurrentCouple != null ? AppContext.CurrentCouple.IDMR : 0;
        AppContext.AddBookmark(new Families.Data.Bookmark(AppContext.CurrentPersonId, idmr));
				Layout();
			};

      ToolbarImageButton delete = new ToolbarImageButton("trash")
			{
        HorizontalOptions = LayoutOptions.CenterAndExpand
      };
      delete.Up += async (sender, e) =>
      {
				bool answer = await DisplayAlert(SR.Get("Delete"), SR.Get("DeleteAllBookmarks"), SR.Get("Yes"), SR.Get("No"));
				if (!answer)
					return;

				AppContext.DeleteAllBookmarks();
        Layout();
      };

      toolbar = Util.BottomToolbar(this);
			
			toolbar.Children.Add (add);
      toolbar.Children.Add(delete);

      return toolbar;
    }

    /// <summary>
    /// Called from a row's Delete action with that row's display text. It removes the bookmark at
    /// the same position and rebuilds the page.
    /// </summary>
    public void DeleteBookmark(string name)
    {
      int i = bookmarkList.IndexOf(name);
      AppContext.DeleteBookmark(bookmarks[i]);
      Layout();
    }

    private class BookmarkCell : ViewCell
    {
      public BookmarkCell()
      {

        Label name = new Label()
        {
          VerticalTextAlignment = TextAlignment.Center,
          HorizontalOptions = LayoutOptions.StartAndExpand,
          TextColor = Color.Black, 
          FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
        };
        // Binding to "." uses the whole item, the name string, as the label text.
        name.SetBinding(Label.TextProperty, ".");

				StackLayout cellWrapper = new StackLayout()
				{
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
        cellWrapper.Padding = new Thickness(10, 0, 10, 0);

				cellWrapper.Children.Add(name);
				View = cellWrapper;

				MenuItem deleteAction = new MenuItem { Text = SR.Get("Delete"), IsDestructive = true };
				// The menu item's parameter is also the row's string, which DeleteBookmark uses to
				// find the bookmark. The owning page is reached through the cell's parent chain.
				deleteAction.SetBinding(MenuItem.CommandParameterProperty, new Binding(".")); 
				deleteAction.Clicked += (sender, e) =>
				{
					string s = (string)((MenuItem)sender).CommandParameter;
          ((BookmarksView) Util.GetContentPage(this)).DeleteBookmark(s);
				};

				ContextActions.Add(deleteAction);
			}
    }
  }
}
