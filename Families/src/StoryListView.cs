/*
 * Lists the stories linked to one record id in a table section headed with the given title, and
 * lets the user open, add and edit them. LoadList reads the list from the database and rebuilds
 * the table on every appearance and after each edit or add. The update callback is called after
 * changes. Adding is offered only when the database is writable.
 */
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using SQLite;
using System.Net.Http;

using static Families.App;
using static Families.Util;
using DeviceOrientation.Forms.Plugin.Abstractions;
using Xamarin.Forms.Xaml;
using CustomExtensions;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;

namespace Families
{
	public class StoryListView : FamiliesContentPage
	{
		Database db = AppContext.DB;
		string title;
		int id;
		CallbackDelegate update;

		List<StoryInfo> storyList;

		TableView tableView;
		TableSection tableSection;

		const string helpTitle = "StoryListView";

		public StoryListView(string title, int id, CallbackDelegate update)
		{
			this.title = title;
			this.id = id;
			this.update = update;

			Title = SR.Get("Stories");

			AddTopToolbarAndMenu();
		}

		void AddTopToolbarAndMenu()
		{
			if (!db.ReadOnly)
			{
				var btnAdd = new ToolbarItem(
					string.Format(SR.Get("Add"), ""), "add",
					new Action(() => Add()));

				ToolbarItems.Add(btnAdd);
			}

			AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			LoadList();
		}


		public override void Layout()
		{
			tableView = new TableView
			{
				Intent = TableIntent.Form,
				HasUnevenRows = true,
				BackgroundColor = Xamarin.Forms.Color.White,
				Margin = Util.GetOuterLayoutMargin()
			};
			tableView.Root = new TableRoot();

			tableSection = new TableSection(SR.Get("For") + " " + title);
			tableView.Root.Add(tableSection);

			for (int i = 0; i < storyList.Count; i++)
			{
				// Copies the loop counter so each Tapped handler keeps its own row index. A
				// for-loop variable is shared by all iterations.
				int index = i;
				var item = storyList[i];

				var storyCell = new LabelValueCell(this, item.StoryTitle, item.Story);
				storyCell.Tapped += (sender, e) => EditStory(index, storyCell);

				tableSection.Add(storyCell);
			}

			var stackLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
			stackLayout.Children.Add(tableView);

			Content = stackLayout;
		}

		async void EditStory(int index, LabelValueCell storyCell)
		{
			await PushPageAsync(new StoryView(
				SR.Get("For") + " " + title, storyList, index, id, (object item, int action) =>
				{
					// Removing the cell shows the deletion at once, though the LoadList below
					// rebuilds the whole table from the database anyway.
					if (action == UpdateType.Delete)
					{
						tableSection.Remove(storyCell);
					}
					else if (action == UpdateType.Rename)
					{
						db.Update(item);
					}

					if (update != null)
						update();

					LoadList();
				}));
		}

		void Add()
		{
			// Creates the story and a link row that ties it to id with the next order value. It
			// then reloads the list and opens the editor on the last loaded story and its cell.
			var story = db.InsertDefault<StoryInfo>();
			story.StoryTitle = SR.Get("NewStory");
			db.Update(story);

			var link = db.InsertDefault<StoryLink>();
			link.IDWS = story.IDWS;
			link.IndiID = id;
			link.OrderX = db.GetNextStoryOrder(id);
			db.Update(link);

			LoadList();

			if (update != null)
				update();

			EditStory(storyList.Count() - 1, tableSection.Last() as LabelValueCell);
		}

		void LoadList()
		{
			storyList = db.GetStories(id);

			Layout();
		}
	}
}
