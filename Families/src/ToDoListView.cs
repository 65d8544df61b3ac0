/*
 * Lists research tasks for one person (idIR of 0 or more), or for all persons when idIR is
 * negative. The list is filtered and sorted by the user's saved settings. ReloadFilteredList
 * rereads the tasks, applies each saved filter, sorts with CompareToDo and then calls Layout to
 * rebuild the table. The page reloads each time it appears, so changes made in the filter page or
 * a task page show up on return. Adding a task goes through a category popup and inserts the row
 * straight away with today's opening date.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CustomExtensions;
using MR.Gestures;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using StackLayout = Xamarin.Forms.StackLayout;

namespace Families
{
    public class ToDoListView : FamiliesContentPage
    {
        private Database db = AppContext.DB;
        private string title;
        private int idIR;
        private CallbackDelegate update;

        private List<Data.ToDo> toDoList;
        private List<Data.ToDo> filteredToDoList = new List<Data.ToDo>();
        private TableView tableView;
        private string helpTitle = "ToDoListView";

        public ToDoListView(string title, int idIR, CallbackDelegate update)
        {
            this.title = title;
            this.idIR = idIR;
            this.update = update;
            Title = SR.Get("ToDoList");

            AddTopToolbarAndMenu();
        }

        private void AddTopToolbarAndMenu()
        {
            // Adding is offered only for a single person's list, because a new task takes idIR as
            // its owner.
            if (!db.ReadOnly && idIR >= 0)
            {
                var add = new ToolbarItem(String.Format(SR.Get("Add"), ""), "add", Add);
                ToolbarItems.Add(add);
            }
            AddHelp(helpTitle);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ReloadFilteredList();
        }

        public override void Layout()
        {
            tableView = new TableView
            {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
            };
            tableView.Root = new TableRoot();
            TableSection tableSection = new TableSection(title);
            tableView.Root.Add(tableSection);

            for (int i = 0; i < filteredToDoList.Count; i++)
            {
                Data.ToDo todo = filteredToDoList[i];
                StringBuilder sb = new StringBuilder();
                // In the all-persons list each row also names its owner, and tasks with IDIR 0 are
                // labelled General.
                if (idIR < 0)
                {
                    string name = (todo.IDIR == 0) ? SR.Get("General") : db.GetPerson(todo.IDIR).ToString(false);
                    sb.Append(SR.Get("For") + ": " + name + "\n");
                }
                sb.Append(todo.ToDoName);
                var todoCell = new LabelValueCell(this, todo.Category.Category, sb.ToString(), 0, true);

                int iCopy = i;
                todoCell.Tapped += new EventHandler<TapEventArgs>(async (object a, TapEventArgs c) =>
                {
                    ToDoView tdv = new ToDoView(filteredToDoList, iCopy, new UpdateDelegate((object item, int action) =>
                    {
                        // A removal drops the row and rebuilds from the current filtered list. A
                        // finish rereads the database, since the task may no longer pass the
                        // status filter.
                        if (action == (int)Update.Action.Remove)
                        {
                            tableSection.Remove(todoCell);
                            if (update != null)
                            {
                                update.Invoke();
                            }
                            Layout();
                        }
                        else if (action == (int)Update.Action.Finish)
                        {
                            ReloadFilteredList();
                        }
                    }));
                    await PushPageAsync(tdv);
                });
                tableSection.Add(todoCell);
            }
            StackLayout stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
            stack.Children.Add(tableView);
            stack.Children.Add(AddBottomToolbar(this));
            Content = stack;
        }

        private async void Add()
        {
            var toDoCategories = db.GetToDoCategories();
            string[] categoryNames = new string[toDoCategories.Keys.Count];
            toDoCategories.Keys.CopyTo(categoryNames, 0);
            await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("ToDoCategory"), categoryNames, 0, new SelectionChanged((int s) =>
            {
                var todo = db.InsertDefault<Data.ToDo>();
                // The popup returns an index into categoryNames, which then maps through the
                // dictionary to the category id.
                todo.IDTC = toDoCategories[categoryNames[s]];
                todo.IDIR = idIR;
                DateTime today = DateTime.Today;
                // Two forms of today's date are stored. Day 5 of month 3 gives "000503", followed
                // by the four-digit year and eight zeros. OpenedSD is year*10000 + 305, an integer
                // that sorts by date and is used by the OpenDate sort.
                todo.OpenedD = String.Format("00{0:d2}{1:d2}{2:d4}00000000", today.Day, today.Month, today.Year);
                todo.OpenedSD = today.Year * 10000 + today.Month * 100 + today.Day;
                db.Update(todo);
                ReloadFilteredList();
                if (update != null)
                {
                    update.Invoke();
                }
            })));    
        }

        private StackLayout AddBottomToolbar(ContentPage page)
        {
            var textButton = new ToolbarTextButton(SR.Get("FilterAndSort")) { HorizontalOptions = LayoutOptions.CenterAndExpand };
            // The filter page only changes the saved settings; this list applies them when it
            // reappears.
            textButton.Clicked += async (object sender, EventArgs e) =>
            {
                ToDoFilterView tdfv = new ToDoFilterView();
                await PushPageAsync(tdfv);
            };
            toolbar = Util.BottomToolbar(this);
            toolbar.Children.Add(textButton);
            return toolbar;
        }

        private void ReloadFilteredList()
        {
            toDoList = db.GetToDos(idIR);
            filteredToDoList.Clear();
            var statuses = db.GetToDoStatuses();
            var types = db.GetToDoTypes();
            var priorities = db.GetToDoPriorities();
            // Tag1 is matched as 0 for Untagged and 1 for Tagged, so the tag filter uses the same
            // name-to-code lookup as the others.
            var taggeds = new SortedDictionary<string, int>
            {
                { SR.Get("Untagged"), 0 },
                { SR.Get("Tagged"), 1 }
            };
            foreach (var todo in toDoList)
            {
                // Each filter restricts only when its setting list is non-empty, and an empty list
                // lets every task through. Category and locality compare by name; status, type,
                // priority and tag first map the selected names to numeric codes.
                if (AppContext.AppSettings.ToDoCategories.Count > 0 && !AppContext.AppSettings.ToDoCategories.Contains(todo.Category.Category))
                {
                    continue;
                }
                if (AppContext.AppSettings.ToDoLocalities.Count > 0 && !AppContext.AppSettings.ToDoLocalities.Contains(todo.Locality.Locality))
                {
                    continue;
                }
                if (AppContext.AppSettings.ToDoStatuses.Count > 0 && !MatchValue(AppContext.AppSettings.ToDoStatuses, statuses, todo.Status))
                {
                    continue;
                }
                if (AppContext.AppSettings.ToDoTypes.Count > 0 && !MatchValue(AppContext.AppSettings.ToDoTypes, types, todo.ToDoType))
                {
                    continue;
                }
                if (AppContext.AppSettings.ToDoPriorities.Count > 0 && !MatchValue(AppContext.AppSettings.ToDoPriorities, priorities, todo.Priority))
                {
                    continue;
                }
                if (AppContext.AppSettings.ToDoTagged.Count > 0 && !MatchValue(AppContext.AppSettings.ToDoTagged, taggeds, todo.Tag1))
                {
                    continue;
                }
                filteredToDoList.Add(todo);
            }
            filteredToDoList.Sort(CompareToDo);
            Layout();
        }

        /// <summary>
        /// Returns true when any selected name maps to value. Selected names missing from the
        /// dictionary are ignored, and an empty selection gives false.
        /// </summary>
        private bool MatchValue(List<string> selection, SortedDictionary<string, int> dictionary, int value)
        {
            foreach (string sel in selection)
            {
                if (dictionary.ContainsKey(sel) && dictionary[sel] == value)
                {
                    return true;
                }
            }
            return false;
        }

        public int CompareToDo(Data.ToDo x, Data.ToDo y)
        {
            int result = Compare(x, y, AppContext.AppSettings.ToDoSortOrder[0]);
            if (result != 0)
            {
                return result;
            }
            result = Compare(x, y, AppContext.AppSettings.ToDoSortOrder[1]);
            if (result != 0)
            {
                return result;
            }
            return Compare(x, y, AppContext.AppSettings.ToDoSortOrder[2]);
        }

        private int Compare(Data.ToDo x, Data.ToDo y, string field)
        {
            // Each key is accepted both as its fixed English name and as its localized label. An
            // unrecognized key returns 0, so it leaves the order to the other keys.
            if (field == "Status" || field == SR.Get("Status"))
            {
                // Status, type and priority compare by the text of their enum names, not by
                // numeric value, so they sort alphabetically.
                return String.Compare(((Data.ToDo.Statuses)x.Status).ToString(), ((Data.ToDo.Statuses)y.Status).ToString());
            }
            else if (field == "TaskName" || field == SR.Get("TaskName"))
            {
                return String.Compare(x.ToDoName, y.ToDoName);
            }
            else if (field == "Category" || field == SR.Get("Category"))
            {
                return String.Compare(x.Category.Category, y.Category.Category);
            }
            else if (field == "Locality" || field == SR.Get("Locality"))
            {
                return String.Compare(x.Locality.Locality, y.Locality.Locality);
            }
            else if (field == "OpenDate" || field == SR.Get("OpenDate"))
            {
                // OpenedSD values are yyyymmdd integers, so their difference has the sign of the
                // date order.
                return x.OpenedSD - y.OpenedSD;
            }
            else if (field == "TaskType" || field == SR.Get("TaskType"))
            {
                return String.Compare(((Data.ToDo.Types)x.ToDoType).ToString(), ((Data.ToDo.Types)y.ToDoType).ToString());
            }
            else if (field == "Repository" || field == SR.Get("Repository"))
            {
                // Repositories are looked up for each comparison and compared by their text form.
                var xr = db.GetAddress(x.IDAR);
                var yr = db.GetAddress(y.IDAR);
                return String.Compare(xr.ToString(), yr.ToString());
            }
            else if (field == "Priority" || field == SR.Get("Priority"))
            {
                return String.Compare(((Data.ToDo.Priorities)x.Priority).ToString(), ((Data.ToDo.Priorities)y.Priority).ToString());
            }
            else if (field == "FileId" || field == SR.Get("FileId"))
            {
                return String.Compare(x.FilingRef, y.FilingRef);
            }
            return 0;
        }
    }
}
