/*
 * Shows the source citations attached to one record, or to one category of a person's, marriage's
 * or child's records, and lets the user open, cite or create them. Layout reloads the citations
 * from the database and rebuilds the whole table on each call, and it runs again after each change
 * and each orientation change. AddSource picks the citing record and its type into the newId and
 * newType fields before AddDetailSource runs, so those fields must be set first. New citations
 * take the nextOrder value, which only the last Layout call computed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using CustomExtensions;
using MR.Gestures;
using Xamarin.Forms;
using StackLayout = Xamarin.Forms.StackLayout;


namespace Families
{
    public class DetailSourceListView : FamiliesContentPage
    {
        private string title;
        /// <summary>
        /// Owner id for the loaded citations; with byCategory it selects a category of that owner,
        /// otherwise a single record of type idType.
        /// </summary>
        private int ID;
        /// <summary>
        /// Set by the constructor only when byCategory is false; in category mode AddSource
        /// overwrites it from the category before listing event types.
        /// </summary>
        private Database.IdType idType;
        private Database.SourceCategory category;
        private bool byCategory;
        /// <summary>
        /// Record id and type that the next new citation will point at; AddSource fills them before
        /// any insert happens.
        /// </summary>
        private int newId;
        private Database.IdType newType;
        private CallbackDelegate update;

        private List<Data.DetailSource> sourceList;
        /// <summary>
        /// One more than the highest OrderX in the current list, so new citations sort after the
        /// existing ones.
        /// </summary>
        private int nextOrder;
        private Database db = AppContext.DB;
        private TableView tableView;
        private Data.DetailSource detailSource;
        private string helpTitle = "DetailSourceListView";

        /// <summary>
        /// The idType argument is cast to SourceCategory when byCategory is true and to IdType
        /// otherwise, so its meaning depends on that flag.
        /// </summary>
        public DetailSourceListView(string title, int ID, int idType, bool byCategory, CallbackDelegate update)
        {
            this.title = title;
            this.ID = ID;
            this.byCategory = byCategory;
            if (byCategory)
            {
                category = (Database.SourceCategory)idType;
            }
            else
            {
                this.idType = (Database.IdType)idType;
            }
            this.update = update;
            Title = SR.Get("Sources");

            AddTopToolbarAndMenu();
            Layout();
        }

        private void AddTopToolbarAndMenu()
        {
            if (!db.ReadOnly)
            {
                var add = new ToolbarItem(String.Format(SR.Get("Add"), ""), "add.png", async () => { await AddSource(); });
                add.Order = ToolbarItemOrder.Primary;
                ToolbarItems.Add(add);
            }
            AddHelp(helpTitle);
        }

        /// <summary>
        /// The handler subscribes on each appearance and is removed in OnDisappearing, so only the
        /// visible page rebuilds on rotation.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage>(this, DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage.MessageId, (message) => { Layout(); });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage>(this, DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage.MessageId);
        }

        public override void Layout()
        {
            GetDetailSources();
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

            // Starts from 0, so an empty list gives the first new citation order 0. For OrderX
            // values 0, 3 and 1, the result is 4.
            nextOrder = 0;
            for (int i = 0; i < sourceList.Count; i++)
            {
                Data.DetailSource ds = sourceList[i];
                if (ds.OrderX >= nextOrder)
                {
                    nextOrder = ds.OrderX + 1;
                }
                Data.MasterSource ms = db.GetMasterSource(ds.IDSR);
                var sb = new StringBuilder();
                // Rows default to the localized record type; name rows add the name in brackets,
                // and event rows show the event type instead.
                string type = SR.Get(((Database.IdType)ds.Type).ToString());
                if (ds.Type == (byte)Database.IdType.Name)
                {
                    var name = db.GetName(ds.IDIME);
                    if (name != null)
                    {
                        type += string.Format(" ({0})", name.ToString());
                    }
                }
                else if (ds.Type == (byte)Database.IdType.IndividualEvent || ds.Type == (byte)Database.IdType.MarriageEvent)
                {
                    type = db.GetEvent(ds.IDIME).EventType.EventType;
                }
                sb.AppendLine(ms.SrcName);
                sb.AppendLine(ds.SrcDetail);
                // "\i0" has to go before "\i". Otherwise removing "\i" would leave a stray "0"
                // wherever "\i0" appeared.
                sb.Replace(@"\i0", "");
                sb.Replace(@"\i", "");
                var sourceCell = new LabelValueCell(this, type, sb.ToString(), 0, true);

                // Each lambda needs its own copy of the loop index; capturing i itself would give
                // every row the final loop value.
                int iCopy = i;
                sourceCell.Tapped += new EventHandler<TapEventArgs>(async (object a, TapEventArgs c) =>
                {
                    DetailSourceView dsv = new DetailSourceView(title, sourceList, iCopy, new UpdateDelegate((object item, int action) => 
                    {
                        if (action == (int)Update.Action.Remove)
                        {
                            // On removal the row leaves the table and the owner's callback runs;
                            // the Layout call that follows then reloads the list from the
                            // database.
                            tableSection.Remove(sourceCell);
                            update();
                        }
                        Layout();
                    }));
                    await PushPageAsync(dsv);
                });
                tableSection.Add(sourceCell);
            }
            StackLayout stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
            stack.Children.Add(tableView);
            this.Content = stack;
        }

        private void GetDetailSources()
        {
            if (byCategory)
            {
                sourceList = db.GetDetailSources(ID, category);
                // Person sources also include those cited for the person's alternate names (AKAs),
                // which sit under different record ids.
                if (category == Database.SourceCategory.Person)
                {
                    sourceList.AddRange(db.GetDetailSourcesForAKAs(ID));
                }
            }
            else
            {
                sourceList = db.GetDetailSources(ID, idType);
            }
        }

        private async Task AddSource()
        {
            string[] addActions = { SR.Get("CiteMasterSource"), SR.Get("AddNewSource") };
            string addAction = await DisplayActionSheet(SR.Get("AddSource"), SR.Get("Cancel"), null, addActions);
            if (addAction == SR.Get("Cancel"))
            {
                return;
            }

            // In category mode the user also picks which kind of record to cite. Person maps to
            // Unspecified, Marriage to Marriage and Child to Status; any other category keeps the
            // previous idType.
            if (byCategory)
            {
                if (category == Database.SourceCategory.Person)
                {
                    idType = Database.IdType.Unspecified;
                }
                else if (category == Database.SourceCategory.Marriage)
                {
                    idType = Database.IdType.Marriage;
                }
                else if (category == Database.SourceCategory.Child)
                {
                    idType = Database.IdType.Status;
                }
                var eventTypes = db.GetSourceEventTypes((int)idType);
                if (category == Database.SourceCategory.Person)
                {
                    var names = db.GetNames(ID, false);
                    if (names.Count > 0)
                    {
                        // The first name returned is skipped, so only the later names are offered
                        // as alternate-name targets.
                        names.RemoveAt(0);
                    }
                    foreach (var name in names)
                    {
                        // Alternate names share the event-type dictionary, so each is stored as
                        // its negated name id. IDNX 12 becomes -12, and that is told apart from
                        // event type ids by its sign.
                        eventTypes[string.Format("AltName ({0})", name.ToString())] = name.IDNX * -1;
                    }
                }
                string[] eventTypeNames = new string[eventTypes.Keys.Count];
                eventTypes.Keys.CopyTo(eventTypeNames, 0);
                string type = await DisplayActionSheet(SR.Get("SourceEventType"), SR.Get("Cancel"), null, eventTypeNames);
                if (type == SR.Get("Cancel"))
                {
                    return;
                }
                int typeId = eventTypes[type];
                // A negative choice is an alternate name: -12 gives newId 12 and type AltName.
                // Other choices cite the page's own record with the chosen event type.
                if (typeId < 0)
                {
                    newId = -typeId;
                    newType = Database.IdType.AltName;
                }
                else
                {
                    newId = ID;
                    newType = (Database.IdType)typeId;
                }
                await AddDetailSource(addAction);
            }
            else
            {
                newId = ID;
                newType = idType;
                await AddDetailSource(addAction);
            }
        }

        /// <summary>
        /// The update callback runs as soon as the pushed page is shown, not when it is closed.
        /// The pages' own callbacks update again once the source is saved.
        /// </summary>
        private async Task AddDetailSource(string addAction)
        {
            // The action-sheet text decides the path. "AddNewSource" creates a master source
            // together with its citation; any other non-cancel choice cites an existing master
            // source.
            if (addAction == SR.Get("AddNewSource"))
            {
                await AddMasterSource();
            }
            else
            {
                await CiteMasterSource(newId, newType);
            }
            if (update != null)
            {
                update.Invoke();
            }
        }

        private async Task CiteMasterSource(int newId, Database.IdType newType)
        {
            // The selection callback does the real insert, after the user picks a master source.
            // The update and Layout calls inside it refresh both the owner and this list once the
            // row exists.
            await PushPageAsync(new MasterSourceListView(new SelectionChanged(async (int idsr) =>
            {
                await AddSource(idsr);
                if (update != null)
                {
                    update.Invoke();
                }
                Layout();
            })));
        }

        /// <summary>
        /// Inserts a citation of master source idsr for the record chosen in AddSource, refreshes
        /// the list and opens the new citation's row.
        /// </summary>
        private async Task AddSource(int idsr)
        {
            // The row is inserted with defaults first and then filled and saved with Update, so it
            // already has its IDSX key when it is searched for below.
            detailSource = db.InsertDefault<Data.DetailSource>();
            detailSource.IDSR = idsr;
            detailSource.IDIME = newId;
            detailSource.Type = (byte)newType;
            detailSource.OrderX = nextOrder;
            db.Update(detailSource);
            // Layout reloads sourceList from the database, so the new row can be found by IDSX. If
            // it is not found, the view opens at index 0.
            Layout();
            int selected = 0;
            for (int i = 0; i < sourceList.Count; i++)
            {
                if (sourceList[i].IDSX == detailSource.IDSX)
                {
                    selected = i;
                    break;
                }
            }
            await PushPageAsync(new DetailSourceView(title, sourceList, selected, new UpdateDelegate((object item, int action) => 
            {
                if (action == (int)Update.Action.Remove)
                {
                    update();
                }
                Layout();
            })));
        }

        private async Task AddMasterSource()
        {
            // The citation is kept in memory and not inserted here; the single-item
            // DetailSourceView overload receives it, and its callback refreshes the owner and this
            // list.
            var ds = new Data.DetailSource();
            ds.IDIME = newId;
            ds.Type = (byte)newType;
            ds.OrderX = nextOrder;
            await PushPageAsync(new DetailSourceView(title, ds, new UpdateDelegate((object item, int action) => { if (update != null) { update.Invoke(); } Layout(); })));
        }
    }
}
