using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Linq;

namespace Families
{
    public class ToDoView : FamiliesContentPage
	{
		private Database db = AppContext.DB;
        private List<ToDo> toDoList;
        private int index;
        private string helpTitle = "ToDoView";
        /// <summary>
        /// Called with UpdateType.Refresh after edits that change list-visible fields, and with
        /// UpdateType.Delete after a deletion.
        /// </summary>
        private UpdateDelegate update;
        /// <summary>
        /// The record currently shown, reassigned by every Layout; the edit delegates read this
        /// field when they run, not a copy taken when they were built.
        /// </summary>
        private ToDo toDo;
        /// <summary>
        /// Used as the section header, in the delete prompt and as the heading passed to the media
        /// and source sub-pages.
        /// </summary>
        private string title;
        private TableView tableView;

        public ToDoView (List<ToDo> toDoList, int index, UpdateDelegate update)
		{
            this.toDoList = toDoList;
            this.index = index;
            this.update = update;
            Title = SR.Get ("ToDo");
            AddTopToolbarAndMenu();
            Layout();
		}

        void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Builds a new TableView and replaces Content, so it is called again after any change of
        /// index rather than patching the existing cells.
        /// </summary>
        override public void Layout()
        {
            bool enabled = !db.ReadOnly;
            toDo = toDoList[index];
            // An IDIR of 0 means the record is not tied to a person and gets the "General"
            // heading; otherwise the person's name is used.
            title = toDo.IDIR == 0 ? SR.Get("General") : db.GetPerson(toDo.IDIR).ToString(false);
            tableView = new TableView
            {
                Intent = TableIntent.Form,
                BackgroundColor = Color.White,
                HasUnevenRows = true,
                Margin = Util.GetOuterLayoutMargin(),
            };
            tableView.Root = new TableRoot();
            TableSection section = new TableSection(title);
            tableView.Root.Add(section);
            LabelValueCell categoryCell = new LabelValueCell(this, SR.Get("Category"), toDo.Category.Category, 0, enabled);
            if (enabled)
            {
                categoryCell.Tapped += async (a, c) =>
                {
                    // The picker shows names in the dictionary's sorted key order, and the current
                    // id is mapped to its position in that order so the popup opens with it
                    // selected.
                    SortedDictionary<string, int> categories = db.GetToDoCategories();
                    string[] categoryNames = categories.Keys.ToArray();
                    int i = Util.GetDictionaryNameIndex(categories, toDo.IDTC);
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("ToDoCategory"), categoryNames, i,
                        delegate (int s)
                        {
                            // s is the position chosen in categoryNames, which is mapped back to
                            // the category id that gets stored.
                            toDo.IDTC = categories[categoryNames[s]];
                            db.Update(toDo);
                            categoryCell.SetText(toDo.Category.Category);
                            UpdateList();
                        })
                    );
                };
            }
            section.Add(categoryCell);
            AddLabelValueEditor(section, SR.Get("Task"), toDo.ToDoName, false, 0, 0, CapitalizationType.Sentences, enabled,
                delegate (object text, int extra)
                {
                    toDo.ToDoName = (string)text;
                    db.Update(toDo);
                    UpdateList();
                });
            LabelValueCell typeCell = new LabelValueCell(this, SR.Get("Type"), SR.Get(((ToDo.Types)toDo.ToDoType).ToString()), 0, enabled);
            if (enabled)
            {
                typeCell.Tapped += async (a, c) =>
                {
                    SortedDictionary<string, int> types = db.GetToDoTypes();
                    string[] typeNames = types.Keys.ToArray();
                    int i = Util.GetDictionaryNameIndex(types, toDo.ToDoType);
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("ToDoType"), typeNames, i,
                        delegate (int s)
                        {
                            toDo.ToDoType = (byte)types[typeNames[s]];
                            db.Update(toDo);
                            typeCell.SetText(SR.Get(((Families.Data.ToDo.Types)toDo.ToDoType).ToString()));
                            UpdateList();
                        })
                    );
                };
            }
            section.Add(typeCell);
            // Priority is displayed the same way as type: the byte is cast to the enum, and the
            // member name is looked up in SR.
            LabelValueCell priorityCell = new LabelValueCell(this, SR.Get("Priority"), SR.Get(((ToDo.Priorities)toDo.Priority).ToString()), 0, enabled);
            if (enabled)
            {
                priorityCell.Tapped += async (a, c) =>
                {
                    SortedDictionary<string, int> priorities = db.GetToDoPriorities();
                    string[] priorityNames = priorities.Keys.ToArray();
                    int i = Util.GetDictionaryNameIndex(priorities, toDo.Priority);
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("ToDoPriority"), priorityNames, i,
                        delegate (int s)
                        {
                            toDo.Priority = (byte)priorities[priorityNames[s]];
                            db.Update(toDo);
                            priorityCell.SetText(SR.Get(((Families.Data.ToDo.Priorities)toDo.Priority).ToString()));
                            UpdateList();
                        })
                    );
                };
            }
            section.Add(priorityCell);
            LabelValueCell localityCell = new LabelValueCell(this, SR.Get("Locality"), toDo.Locality.Locality, 0, enabled);
            if (enabled)
            {
                localityCell.Tapped += async (a, c) =>
                {
                    SortedDictionary<string, int> localities = db.GetToDoLocalities();
                    string[] localityNames = localities.Keys.ToArray();
                    int i = Util.GetDictionaryNameIndex(localities, toDo.IDTL);
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("ToDoLocality"), localityNames, i,
                        delegate (int s)
                        {
                            toDo.IDTL = localities[localityNames[s]];
                            db.Update(toDo);
                            localityCell.SetText(toDo.Locality.Locality);
                            UpdateList();
                        })
                    );
                };
            }
            section.Add(localityCell);
            // The date callback passes the entered text and an integer, and both are stored in the
            // record.
            AddLabelValueDateEntry(section, SR.Get("OpenDate"), toDo.OpenedD, 0, 100, enabled,
                delegate (object dateD, int dateSD)
                {
                    toDo.OpenedD = (string)dateD;
                    toDo.OpenedSD = dateSD;
                    db.Update(toDo);
                    UpdateList();
                });
            // The reminder row is only built while the status is Open. Changing the status below
            // does not rebuild the page, so the row stays or stays absent until the next Layout.
            if (toDo.Status == (byte)ToDo.Statuses.Open)
            {
                // A reminder change is saved without calling UpdateList, so the owner is not asked
                // to refresh.
                AddLabelValueDateEntry(section, SR.Get("ReminderDate"), toDo.ReminderD, 0, 100, enabled,
                    delegate (object dateD, int dateSD)
                    {
                        toDo.ReminderD = (string)dateD;
                        toDo.ReminderSD = dateSD;
                        db.Update(toDo);
                    });
            }
            // For the close date only the text is written back, and the owner is not refreshed.
            AddLabelValueDateEntry(section, SR.Get("CloseDate"), toDo.ClosedD, 0, 100, enabled,
                delegate (object dateD, int dateSD)
                {
                    toDo.ClosedD = (string)dateD;
                    db.Update(toDo);
                });
            LabelValueCell statusCell = new LabelValueCell(this, SR.Get("Status"), SR.Get(((ToDo.Statuses)toDo.Status).ToString()), 0, enabled);
            if (enabled)
            {
                statusCell.Tapped += async (a, c) =>
                {
                    SortedDictionary<string, int> statuses = db.GetToDoStatuses();
                    string[] statusNames = statuses.Keys.ToArray();
                    // The status picker maps the current status to its index the same way as the
                    // category picker.
                    int i = Util.GetDictionaryNameIndex(statuses, toDo.Status);
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("ToDoStatus"), statusNames, i,
                        delegate (int s)
                        {
                            toDo.Status = (byte)statuses[statusNames[s]];
                            db.Update(toDo);
                            statusCell.SetText(SR.Get(((Families.Data.ToDo.Statuses)toDo.Status).ToString()));
                            UpdateList();
                        })
                    );
                };
            }
            section.Add(statusCell);
            // The description stays enabled in read-only mode when it has text; only an empty
            // description in read-only mode is disabled.
            bool e = enabled || !string.IsNullOrEmpty(toDo.Desc);
            AddLabelValueEditor(section, SR.Get("Description"), toDo.Desc, false, 0, 0, CapitalizationType.Sentences, e,
                delegate (object text, int extra)
                {
                    toDo.Desc = (string)text;
                    db.Update(toDo);
                });
            // The results field follows the same rule as the description: it is enabled when
            // editable or when it already has text.
            bool r = enabled || !string.IsNullOrEmpty(toDo.Results);
            AddLabelValueEditor(section, SR.Get("Results"), toDo.Results, false, 0, 0, CapitalizationType.Sentences, r,
                delegate (object text, int extra)
                {
                    toDo.Results = (string)text;
                    db.Update(toDo);
                });
            AddLabelValueEntry(section, SR.Get("FileId"), toDo.FilingRef, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Sentences, enabled,
                delegate (string text)
                {
                    toDo.FilingRef = text;
                    db.Update(toDo);
                    UpdateList();
                });
            Address address = db.GetAddress(toDo.IDAR);
            // The repository row is enabled when editable or when an address is already linked
            // (IDAR > 0).
            bool ar = enabled || toDo.IDAR > 0;
            AddLabelAddressEditor(section, SR.Get("Repository"), toDo.IDAR, Address.AddressKind.Repository, 0, ar,
                delegate (object idar, int a)
                {
                    toDo.IDAR = (int)idar;
                    db.Update(toDo);
                    UpdateList();
                });
            // The pictures row is shown when the database is writable or when the record already
            // has pictures; read-only records with none get no row.
            List<ImageInfo> toDoImageInfoList = db.GetImages(toDo.IDTD, Database.MediaIdType.ToDo);
            if (enabled || (toDoImageInfoList.Count > 0))
            {
                AddLabelPicturesEditor(section, title, toDo.IDTD, Database.MediaIdType.ToDo, toDoImageInfoList, null);
            }
            // The document, audio and video rows are added only when media of that kind exists,
            // and are always tappable, even in read-only mode.
            List<ImageInfo> documentInfoList = db.GetMedia((int)Database.MediaType.Document, toDo.IDTD, Database.MediaIdType.ToDo);
            if (documentInfoList.Count > 0)
            {
                LabelValueCell docCell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);
                docCell.Tapped += async (a, c) =>
                {
                    // The media list page gets the list that was loaded here together with the
                    // record id.
                    await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), title, toDo.IDTD, Database.MediaIdType.ToDo, documentInfoList, null));
                };
                section.Add(docCell);
            }
            List<ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, toDo.IDTD, Database.MediaIdType.ToDo);
            if (audioInfoList.Count > 0)
            {
                LabelValueCell audioCell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
                audioCell.Tapped += async (a, c) =>
                {
                    await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), title, toDo.IDTD, Database.MediaIdType.ToDo, audioInfoList, null));
                };
                section.Add(audioCell);
            }
            List<ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, toDo.IDTD, Database.MediaIdType.ToDo);
            if (videoInfoList.Count > 0)
            {
                LabelValueCell videoCell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
                videoCell.Tapped += async (a, c) =>
                {
                    await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), title, toDo.IDTD, Database.MediaIdType.ToDo, videoInfoList, null));
                };
                section.Add(videoCell);
            }
            // The sources row shows the number of linked sources. It is tappable when editable or
            // when at least one source exists.
            List<DetailSource> sources = db.GetDetailSources(toDo.IDTD, Database.IdType.ToDo);
            bool o = enabled || (sources.Count > 0);
            LabelValueCell sourcesCell = new LabelValueCell(this, SR.Get("Sources"), "", sources.Count, o);
            if (o)
            {
                sourcesCell.Tapped += async (a, c) =>
                {
                    // The delegate runs when the source list page reports a change. It queries the
                    // sources again and updates the count in this cell.
                    DetailSourceListView sourceListView = new DetailSourceListView(title, toDo.IDTD, 40, false,
                        delegate
                        {
                            sources = db.GetDetailSources(toDo.IDTD, Database.IdType.ToDo);
                            sourcesCell.Update(SR.Get("Sources"), "", Color.Black, sources.Count, "forward");
                        });
                    await PushPageAsync(sourceListView);
                };
            }
            section.Add(sourcesCell);
            // The tag is kept as a byte: 1 means on and 0 means off; any other stored value shows
            // as off.
            LabelSwitchCell tagCell = new LabelSwitchCell(SR.Get("Tag"), (toDo.Tag1 == 1), false,
                delegate (object cell, bool on)
                {
                    toDo.Tag1 = on ? (byte)1 : (byte)0;
                    db.Update(toDo);
                });
            tagCell.Enable(enabled);
            section.Add(tagCell);
            // The table sits above the navigation toolbar, which is rebuilt on each Layout so its
            // position text and button opacity match the new index.
            StackLayout layout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Children = { tableView },
            };
            layout.Children.Add(AddBottomToolbar(this));
            Content = layout;
        }

        /// <summary>
        /// Refreshes the owner first, then scans for the current record's IDTD, so index keeps
        /// pointing at this record even if the owner's list order has changed. If the record is not
        /// found, index is left unchanged.
        /// </summary>
        private void UpdateList()
        {
            update(null, UpdateType.Refresh);
            for (int i = 0; i < toDoList.Count; i++)
            {
                if (toDoList[i].IDTD == toDo.IDTD)
                {
                    index = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Assigns the inherited toolbar field and returns it. The arrows move index and call
        /// Layout, which replaces the whole page including this toolbar.
        /// </summary>
        public StackLayout AddBottomToolbar(ContentPage page)
        {
            ToolbarImageButton backButton = new ToolbarImageButton("backward")
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            backButton.Up += (s, a) =>
            {
                if (index > 0)
                {
                    index--;
                    Layout();
                }
                // A faded button (opacity 0.5) shows that there is no earlier record.
                backButton.Opacity = index > 0 ? 1.0 : 0.5;
            };
            backButton.Opacity = index > 0 ? 1.0 : 0.5;
            // The label shows a 1-based position; for example, index 2 in a list of 5 reads "3 of
            // 5".
            Label posLabel = new Label
            {
                Text = (index + 1).ToString() + " " + SR.Get("of") + " " + toDoList.Count.ToString(),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };
            ToolbarImageButton forwardButton = new ToolbarImageButton("forward")
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            forwardButton.Up += (s, a) =>
            {
                // The forward arrow moves only while a later record exists; at the last position
                // (Count - 1) it does nothing.
                if (index < toDoList.Count - 1)
                {
                    index++;
                    Layout();
                }
                forwardButton.Opacity = index < toDoList.Count - 1 ? 1.0 : 0.5;
            };
            forwardButton.Opacity = index < toDoList.Count - 1 ? 1.0 : 0.5;
            toolbar = Util.BottomToolbar(this);
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
            toolbar.Children.Add(backButton);
            toolbar.Children.Add(new Label());
            toolbar.Children.Add(posLabel);
            toolbar.Children.Add(new Label());
            toolbar.Children.Add(forwardButton);
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
            // Deletion is offered only when the database is writable.
            if (!db.ReadOnly)
            {
                ToolbarImageButton trashButton = new ToolbarImageButton("trash");
                trashButton.Up += async (sender, e) =>
                {
                    await DeleteToDo();
                };
                toolbar.Children.Add(trashButton);
                toolbar.Children.Add(new Label());
            }
            return toolbar;
        }

        /// <summary>
        /// Asks for confirmation, then deletes the record from the database and from the shared
        /// list before notifying the owner, and shows a neighbouring record or leaves the page.
        /// </summary>
        private async Task DeleteToDo()
        {
            if (!await DisplayAlert(title + ": " + toDo.ToDoName, SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No"))) return;
            db.Delete(toDo);
            // The record is removed from the list before update is called, so the list no longer
            // holds it by the time the owner is notified.
            toDoList.RemoveAt(index);
            update(null, UpdateType.Delete);
            // When the last record was deleted, index steps back one. For example, deleting index
            // 2 of 3 leaves Count 2, and because 2 > 1 the record at index 1 is shown.
            if (index > toDoList.Count - 1)
            {
                index--;
            }
            // Deleting the only record leaves Count 0, so index goes from 0 to -1 and the page is
            // popped instead of being rebuilt.
            if (index < 0)
            {
                await Navigation.PopAsync();
            }
            else
            {
                Layout();
            }
        }
    }
}
