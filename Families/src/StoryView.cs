/*
 * Shows a page with one of two layouts, chosen by the constructor used. In story mode, one story
 * from a list is shown as an editable form with media, sources and sharers, and back/forward
 * buttons step through the list. In sharer mode, the people a single story is shared with are
 * listed, and sharers can be added or removed. Layout rebuilds the whole page on every appearance
 * and after navigation or deletion. Edits write straight into the StoryInfo object and report it
 * through the update delegate.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;

using Plugin.Messaging;

using CustomExtensions;

using Families.Data;

namespace Families
{
    public class StoryView : FamiliesContentPage
    {
        string title;
        List<StoryInfo> stories;
        int index;
        int id;
        UpdateDelegate update;
        StoryInfo story;

        TableView tableView;

		Database db = AppContext.DB;

		bool sharedWith;
		List<StoryLink> storyLinks;

        string helpTitle;

		/// <summary>
		/// Story-mode constructor: index selects the story in stories that is shown first. id is
		/// the person whose stories are being browsed and is left out of the sharer names.
		/// </summary>
		public StoryView(string title, List<StoryInfo> stories, int index, int id, UpdateDelegate update)
        {
            this.title = title;
            this.stories = stories;
            this.index = index;
            this.id = id;
            this.update = update;

			Title = SR.Get("Stories");

			sharedWith = false;
            helpTitle = "StoryView";

            AddTopToolbarAndMenu();
        }

        /// <summary>
        /// Sharer-mode constructor: stories, index and update stay unset here, which is why Layout
        /// skips the bottom toolbar in this mode.
        /// </summary>
        public StoryView(int id, StoryInfo story)
        {
            this.id = id;
            this.story = story;

            sharedWith = true;

            Title = SR.Get("SharedStory");

            helpTitle = "SharedStoryView";
            AddTopToolbarAndMenu();
        }

        private void AddTopToolbarAndMenu()
        {
            // Only a writable database in sharer mode gets an Add button. A person picked in the
            // surname index is passed to AddSharer.
            if (sharedWith && !db.ReadOnly)
            {
                ToolbarItem sourceButton = new ToolbarItem(string.Format(SR.Get("Add"), ""), "add", async () =>
                {
                    await PushPageAsync(new SurnameIndexView(Database.PersonFilter.All, null, this.GetType(), (Person person) =>
                    {
                        AddSharer(person);
                    }));
                });
                ToolbarItems.Add(sourceButton);
            }

            AddHelp(helpTitle);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Layout();
        }

		/// <summary>
		/// Every call builds a new table and a new content layout, so changes to index or data show
		/// up after calling this.
		/// </summary>
		public override void Layout()
		{
			if (sharedWith)
				LayoutSharerList();
			else
				LayoutStory();

			StackLayout mainLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				Children = { tableView }
			};

			if (!sharedWith)
				mainLayout.Children.Add(AddBottomToolbar(this));

			Content = mainLayout;
        }

        /// <summary>
        /// A navigation button is drawn at half opacity when it cannot move further. For example,
        /// with 3 stories at index 0 the label reads "1 of 3" and back is dimmed. A successful move
        /// calls Layout, which rebuilds this toolbar with opacities taken from the new index.
        /// </summary>
        public StackLayout AddBottomToolbar(ContentPage page)
        {
            ToolbarImageButton backButton = new ToolbarImageButton("backward");
            backButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
            {
                if (index > 0)
                {
                    index--;
                    Layout();
                }
                backButton.Opacity = index > 0 ? 1 : 0.5;
			};
            backButton.Opacity = index > 0 ? 1 : 0.5;
            backButton.HorizontalOptions = LayoutOptions.CenterAndExpand;

			Label pageNoLabel = new Label
			{
				Text = string.Format("{0} {1} {2}", index + 1, SR.Get("of"), stories.Count),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};

			ToolbarImageButton forwardButton = new ToolbarImageButton("forward");
            forwardButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
            {
                if (index < stories.Count - 1)
                {
                    index++;
                    Layout();
                }
                forwardButton.Opacity = index < stories.Count - 1 ? 1 : 0.5;
            };
            forwardButton.Opacity = index < stories.Count - 1 ? 1 : 0.5;
            forwardButton.HorizontalOptions = LayoutOptions.CenterAndExpand;

            toolbar = Util.BottomToolbar(this);

            // The expanding labels at both ends center the navigation group, and the empty labels
            // act as gaps between buttons.
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
            toolbar.Children.Add(backButton);
            toolbar.Children.Add(new Label());
            toolbar.Children.Add(pageNoLabel);
            toolbar.Children.Add(new Label());
            toolbar.Children.Add(forwardButton);
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

            // The trash button is added only when the database is writable.
            if (!db.ReadOnly)
            {
                ToolbarImageButton deleteButton = new ToolbarImageButton("trash");
                deleteButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
                {
                    DeleteStory();
                };

                toolbar.Children.Add(deleteButton);
                toolbar.Children.Add(new Label());
            }

            return toolbar;
        }

		/// <summary>
		/// Compact summary of the story's title, date and place. It uses a fixed 70-unit caption
		/// column and three 15-unit rows.
		/// </summary>
		public class ShareInfoCell : MR.Gestures.ViewCell
		{
			public ShareInfoCell(string storyTitle, string date, string place)
			{
				Grid grid = new Grid
				{
					BackgroundColor = Color.FromHex("#F0F0F0"),
					RowSpacing = 2,
					ColumnSpacing = 2
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Absolute) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				grid.RowDefinitions.Add(new RowDefinition { Height = 15 });
				grid.RowDefinitions.Add(new RowDefinition { Height = 15 });
				grid.RowDefinitions.Add(new RowDefinition { Height = 15 });

				int fontSize = 10;

				Label label = new Label { Text = "   " + SR.Get("Title") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 0);

				label = new Label { Text = storyTitle, FontSize = fontSize };
				grid.Children.Add(label, 1, 0);

				label = new Label { Text = "   " + SR.Get("Date") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 1);

				label = new Label { Text = date, FontSize = fontSize };
				grid.Children.Add(label, 1, 1);

				label = new Label { Text = "   " + SR.Get("Place") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 2);

				label = new Label { Text = place, FontSize = fontSize };
				grid.Children.Add(label, 1, 2);

				View = grid;
			}
		}

		private void LayoutStory()
        {
            bool addAllowed = !db.ReadOnly;

            // The current story is fetched again on each layout, so it follows index after
            // navigation or deletion.
            story = stories[index];

			tableView = new TableView
			{
				Intent = TableIntent.Form,
				HasUnevenRows = true,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin(),
			};

			tableView.Root = new TableRoot();

            TableSection section = new TableSection(title);
            tableView.Root.Add(section);

	        // Each editor below writes the new value into story and reports it with
	        // UpdateType.Rename, so the caller can refresh its list.
	        AddLabelValueEntry(section, SR.Get("Title"), story.StoryTitle, EntryPopup.EditType.Default, 1, 255, CapitalizationType.Sentences, addAllowed, new UpdateTextDelegate((string text) =>
			{
				story.StoryTitle = text;
                update.Invoke(story, UpdateType.Rename);
            }));

            AddLabelValueDateEntry(section, SR.Get("Date"), story.StoryD, 0, 100, true, new UpdateDelegate((object dateD, int dateSD) =>
            {
                story.StoryD = (string)dateD;
                story.StorySD = dateSD;
                update.Invoke(story, UpdateType.Rename);
            }));

			// The place editor stays enabled on a read-only database if the story's IDLRStory is
			// above 1.
			bool entryAllowed = addAllowed || story.IDLRStory > 1;

			AddLabelLocationEditor(section, SR.Get("Place"), story.IDLRStory, entryAllowed, new UpdateDelegate((object idlr, int a) =>
			{
				story.IDLRStory = (int)idlr;
                update.Invoke(story, UpdateType.Rename);
            }));

			LabelValueCell storyCell = new LabelValueCell(this, SR.Get("Text"), story.Story, 0, true);
			storyCell.Tapped += async (object a, MR.Gestures.TapEventArgs c) =>
			{
				await PushPageAsync(new EditorView(SR.Get("Text"), story.Story, true, CapitalizationType.Sentences, 0, 0, (string text) =>
				{
					story.Story = text;
                    update.Invoke(story, UpdateType.Rename);
					// The cell text is refreshed directly, because the story text is edited on a
					// separate page.
					storyCell.SetText(text);
				}));
			};

			section.Add(storyCell);

			ImageIdInfo imageIdInfo = new ImageIdInfo(story.IDWS, Database.MediaIdType.Story);

			List<ImageInfo> imageInfoList = db.GetImages(imageIdInfo.ID, imageIdInfo.IDType);

            // The pictures row is shown when adding is allowed or pictures already exist. The
            // document, audio and video rows below appear only when they have items.
            if (addAllowed || imageInfoList.Count > 0)
                AddLabelPicturesEditor(section, title, imageIdInfo.ID, imageIdInfo.IDType, imageInfoList, null);

			List<ImageInfo> documentInfoList = db.GetMedia((int)Database.MediaType.Document, imageIdInfo.ID, imageIdInfo.IDType);
			if (documentInfoList.Count > 0)
			{
				LabelValueCell cell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);
				cell.Tapped += async (object a, MR.Gestures.TapEventArgs c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), title, imageIdInfo.ID, imageIdInfo.IDType, documentInfoList, null));
				};

				section.Add(cell);
			}

			List<ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, imageIdInfo.ID, imageIdInfo.IDType);
			if (audioInfoList.Count > 0)
			{
				LabelValueCell cell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
				cell.Tapped += async (object a, MR.Gestures.TapEventArgs c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), title, imageIdInfo.ID, imageIdInfo.IDType, audioInfoList, null));
				};

				section.Add(cell);
			}

			List<ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, imageIdInfo.ID, imageIdInfo.IDType);
			if (videoInfoList.Count > 0)
			{
				LabelValueCell cell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
				cell.Tapped += async (object a, MR.Gestures.TapEventArgs c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), title, imageIdInfo.ID, imageIdInfo.IDType, videoInfoList, null));
				};

				section.Add(cell);
			}

			LabelSwitchCell privateCell = 
				new LabelSwitchCell(SR.Get("Private"), story.Private == 1, false, 
					new UpdateSwitchDelegate((object cell, bool on) =>
			{
				story.Private = on ? (byte)1 : (byte)0;
                update.Invoke(story, UpdateType.Rename);
            }));
            // The switch is built and then disabled on a read-only database.
            privateCell.Enable(addAllowed);
			section.Add(privateCell);

			List<DetailSource> sources = db.GetDetailSources(story.IDWS, Database.IdType.Story);
			LabelValueCell sourcesCell = new LabelValueCell(this, SR.Get("Sources"), "", sources.Count, true);
			sourcesCell.Tapped += async (object a, MR.Gestures.TapEventArgs c) =>
			{
				// The callback reloads the sources after the source list page closes, so the count
				// on the cell stays current.
				await PushPageAsync(new DetailSourceListView(title, story.IDWS, 28, false, () =>
				{
					sources = db.GetDetailSources(story.IDWS, Database.IdType.Story);
					sourcesCell.Update(SR.Get("Sources"), "", Color.Black, sources.Count, "forward");
				}));
			};

			section.Add(sourcesCell);

			// The sharers row is shown only when the database's LegacyVersion is 9 or higher.
			if (db.LegacyVersion >= 9)
			{
				StringBuilder sb = new StringBuilder();

				// This local list hides the storyLinks field, which is left unchanged here.
				List<StoryLink> storyLinks = db.GetStorySharerLinks(story);
				foreach (StoryLink storyLink in storyLinks)
				{
					if (storyLink.IndiID != 0)
					{
						Person person = db.GetPersonById(storyLink.IndiID);
						if (person != null)
						{
							storyLink.Surname = person.Surname;
							storyLink.Given = person.GivenName;
						}
					}
				}
				// Names are copied from the linked persons before sorting. Links whose IndiID is 0
				// keep their stored names.
				storyLinks.Sort(CompareNames);

				foreach (StoryLink storyLink in storyLinks)
				{
					if (storyLink.IndiID != id) // exclude me
					{
						Person person = db.GetPersonById(storyLink.IndiID);
						// Links whose person no longer exists are left out of the joined name
						// list.
						if (person == null)
							continue;
						if (sb.Length > 0)
							sb.Append(", ");
						sb.Append(person.ToString(true));
					}
				}

				LabelValueCell sharersCell = new LabelValueCell(this, SR.Get("SharedWith"), sb.ToString(), 0, true);
				sharersCell.Tapped += async (object a, MR.Gestures.TapEventArgs c) =>
				{
					// Tapping opens the same story in sharer mode for the current person.
					await PushPageAsync(new StoryView(id, story));

				};

				section.Add(sharersCell);
			}
		}

		/// <summary>
		/// Compares names case-insensitively, first by surname and then by given name. For example,
		/// "smith, Anna" sorts before "Smith, bob" because the surnames tie.
		/// </summary>
		private int CompareNames(StoryLink x, StoryLink y)
		{
			int result = String.Compare(x.Surname, y.Surname, true);
			if (result != 0)
				return result;

			return String.Compare(x.Given, y.Given, true);
		}

		private void LayoutSharerList()
		{
			tableView = new TableView
			{
				Intent = TableIntent.Form,
				HasUnevenRows = true,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin(),
			};

            string s = SR.Get("StorySharers") + " " + db.GetPersonById(id).ToString(true);
            TableSection tableSection = new TableSection(s);
			tableView.Root.Add(tableSection);

            ShareInfoCell storyInfoCell = new ShareInfoCell(story.StoryTitle, Date.FormatDate(story.StoryD, false), story.Location);
            storyInfoCell.Height = 50;
            tableSection.Add(storyInfoCell);

			// get sharer names sorted
			storyLinks = db.GetStorySharerLinks(story);
			foreach (StoryLink storyLink in storyLinks)
			{
				if (storyLink.IndiID != 0)
				{
					Person person = db.GetPersonById(storyLink.IndiID);
					if (person != null)
					{
						storyLink.Surname = person.Surname;
						storyLink.Given = person.GivenName;
					}
				}
			}
			storyLinks.Sort(CompareNames);

			// display names with linked person colors
			foreach (StoryLink storyLink in storyLinks)
			{
                if (storyLink.IndiID != id) // exclude me
                {
                    Person person = db.GetPersonById(storyLink.IndiID);
                    StringBuilder sbName = new StringBuilder();
                    sbName.Append(storyLink.Surname);
                    sbName.Append(", ");
                    sbName.Append(storyLink.Given);
                    // The bracketed ID is added only when the setting is on, the link has a
                    // person, and GetPersonId returns a non-empty value.
                    if (AppContext.AppSettings.ShowIdAfterName && storyLink.IndiID != 0 && person != null)
                    {
                        string id = GetPersonId(person.IDIR);
                        if (id.Length > 0)
                            sbName.Append(string.Format(" [{0}]", id));
                    }
                    // Sharers with no matching person are shown in black. Other sharers are
                    // colored by gender.
                    Color color = Color.Black;
                    if (person != null)
                        color = Util.GetPersonColor(person.Gender);
                    ValueCell sharerCell = new ValueCell(sbName.ToString(), color, false);
                    sharerCell.LongPressing += async (object a, MR.Gestures.LongPressEventArgs c) =>
                       {
                                // Confirming Delete removes the link from the database and its
                                // cell from the section without rebuilding the table.
                                string action = await DisplayActionSheet(sbName.ToString(), SR.Get("Cancel"), SR.Get("Delete"));
                                if (action == SR.Get("Delete"))
                                {
                                    db.Delete(storyLink);
                                    tableSection.Remove(sharerCell);
                                }
                           };

                    tableSection.Add(sharerCell);
                }
			}
        }

		/// <summary>
		/// Needs storyLinks filled by an earlier LayoutSharerList, which runs when the page
		/// appears. A null person or one who already shares the story is ignored.
		/// </summary>
		private void AddSharer(Person person)
		{
			if (person == null)
				return;

			foreach (StoryLink storyLink in storyLinks)
			{
				if (storyLink.IndiID == person.ID)
					return; // already a sharer
			}

			StoryLink link = db.InsertDefault<StoryLink>();
			link.IDWS = story.IDWS;
			link.IndiID = person.ID;
			// The new link takes the next order value for this story.
			link.OrderX = db.GetNextStoryOrder(story);

			db.Update(link);

			// Rebuilds the sharer table so that it and storyLinks include the new link.
			LayoutSharerList();
		}

		async void DeleteStory()
        {
            if (!await DisplayAlert(story.StoryTitle, SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No")))
                return;

            db.Delete(story);
            // The story is removed from the shared list before update is invoked, so the caller
            // sees the list without it.
            stories.RemoveAt(index);

            update.Invoke(story, UpdateType.Delete);

            // The index is clamped to the shortened list. With 3 stories, deleting index 2 moves
            // to index 1. Deleting the only story leaves index at -1, and the page closes.
            if (index > stories.Count - 1)
                index--;

            if (index < 0)
                await Navigation.PopAsync();
            else
                Layout();
        }
    }
}
