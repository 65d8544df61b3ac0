/*
 * Shows and edits one detail source record, which ties a name or event to a master source, as a
 * form whose editors write each change straight back to the database. The page runs in two modes.
 * Given a list and an index, it shows one entry and pages through the list with back, forward and
 * delete buttons in a bottom toolbar. Given a single record, it first opens MasterSourceView to
 * create a new master source and then links the record to it. Layout rebuilds the whole page from
 * the current record, and the update delegate tells the caller about changes.
 */
using System;
using System.Collections.Generic;
using TapEventArgs = MR.Gestures.TapEventArgs;

using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using Families.Data;
using CustomExtensions;
using static Families.Database;

namespace Families
{
    public class DetailSourceView : FamiliesContentPage
    {
        /// <summary>
        /// All reads and writes go through the shared application database; its ReadOnly flag
        /// decides whether cells are editable and its Gedcom flag hides some fields.
        /// </summary>
        Database db = AppContext.DB;

        string title;
        List<DetailSource> sourceList;
        /// <summary>
        /// Position of the shown record in sourceList, used only in list mode; Layout reads the
        /// record at this position, and the toolbar buttons and DeleteSource move it.
        /// </summary>
        int index;
        UpdateDelegate update;
        /// <summary>
        /// The record being shown. In list mode Layout overwrites it from sourceList[index] on
        /// every rebuild; in add mode it is the record passed to the second constructor.
        /// </summary>
        DetailSource detailSource;

        string helpTitle = "DetailSourceView";

        /// <summary>
        /// Set by Layout and reused in the title of the delete confirmation.
        /// </summary>
        string eventName;

        TableView tableView;

        /// <summary>
        /// True only from the add-mode constructor until the first OnAppearing, so the master
        /// source page is opened once.
        /// </summary>
        bool addingNewSource;

        /// <summary>
        /// List mode: the page shows sourceList[index] and gets the bottom toolbar. The list object
        /// is the caller's own, so the RemoveAt in DeleteSource also changes the caller's list.
        /// </summary>
        public DetailSourceView(string title, List<DetailSource> sourceList, int index, UpdateDelegate update)
        {
            var navstack = Navigation.NavigationStack;
            this.title = title;
            this.sourceList = sourceList;
            this.index = index;
            this.update = update;

            Title = SR.Get("Source");
            addingNewSource = false;

            AddTopToolbarAndMenu();
        }

        /// <summary>
        /// Add mode: no list is kept, so Layout uses detailSource directly and builds no bottom
        /// toolbar.
        /// </summary>
        public DetailSourceView(string title, DetailSource detailSource, UpdateDelegate update)
        {
            this.title = title;
            this.detailSource = detailSource;
            this.update = update;

            Title = SR.Get("Source");
            addingNewSource = true;

            AddTopToolbarAndMenu();
        }

        /// <summary>
        /// In add mode the first appearance opens MasterSourceView with id zero, which makes it
        /// create a new master source, and its callback links this record to that source. Every
        /// other appearance reports to the caller with code 1 and rebuilds the page, so edits made
        /// on pages pushed from here show on return.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (addingNewSource) // IDSR was zero so show the Master Source View to enter data
            {
                PushPageAsync(new MasterSourceView(0, SR.Get("MasterSource"), (newSource, action) =>

                {
                    MasterSource masterSource = (MasterSource)newSource;

                    detailSource.IDSR = masterSource.IDSR;
                    // A default row is inserted only to obtain a fresh IDSX, which is then copied
                    // onto the detail source before it is saved. The master source page reports
                    // each time it disappears; once the detail source has its row it keeps it.
                    if (detailSource.IDSX == 0)
                    {
                        DetailSource ds = db.InsertDefault<DetailSource>();
                        detailSource.IDSX = ds.IDSX;
                    }
                    db.Update(detailSource);
                    update(detailSource, UpdateType.Rename);
                    Layout();

                }));
                // Cleared as soon as the push starts, so that coming back from the master source
                // page takes the else branch instead of opening another one.
                addingNewSource = false;
            }            
            else
            {
                update(detailSource, 1);
                Layout();
            }
        }

        void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Builds a new TableView and replaces Content on every call. Navigation, deletion and
        /// returning to the page all rely on this to show the current record; nothing from the
        /// previous build is kept.
        /// </summary>
        public override void Layout()
        {
            var navstack = Navigation.NavigationStack;
            bool editable = !db.ReadOnly;

            if (sourceList != null)
            {
                detailSource = sourceList[index];
            }
            // Looked up by the record's IDSR; the master cell below shows its name and opens it.
            MasterSource masterSource = db.GetMasterSource(detailSource.IDSR);

            tableView = new TableView()
            {
                Intent = TableIntent.Form,
                HasUnevenRows = true,             
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
            };

            tableView.Root = new TableRoot();
            var section = new TableSection(title);
            tableView.Root.Add(section);
                      
            // The record's Type is an IdType value whose name serves as a localization key. For a
            // name source, the name itself is added in parentheses; for an individual or marriage
            // event, the text is replaced by that event's type name.
            eventName = ((IdType)detailSource.Type).ToString();
            eventName = SR.Get(eventName);
            if (detailSource.Type == (int)IdType.Name)
            {
                NameRecord name = db.GetName(detailSource.IDIME);
                if (name != null)
                    eventName = eventName + string.Format(" ({0})", name.ToString());
            }
            if (detailSource.Type == (int)IdType.IndividualEvent || detailSource.Type == (int)IdType.MarriageEvent)
            {
                Event evt = db.GetEvent(detailSource.IDIME);
                eventName = evt.EventType.EventType;
            }
            section.Add(new LabelValueCell(this, SR.Get("Event"), eventName, 0));

            var masterCell = new LabelValueCell(this, SR.Get("MasterSource"), masterSource.SrcName, 0, true); 
            // Copied into a local that the tap handler captures. MasterSourceView gets a null
            // delegate, so this page itself calls update after the awaited push.
            int idsr = masterSource.IDSR;
            masterCell.Tapped += async (a, b) =>   
            {
                await PushPageAsync(new MasterSourceView(idsr, masterSource.SrcName, null));                
                update(null, 1);                
            };
            section.Add(masterCell);

            // Detail is the only field here whose edit is also reported to the caller, as
            // UpdateType.Rename; the other editors only save.
            AddLabelValueEditor(section, SR.Get("Detail"), detailSource.SrcDetail, false, 0, 255, CapitalizationType.Sentences, editable, (text, ignore) => { detailSource.SrcDetail = (string)text; db.Update(detailSource); update(null, UpdateType.Rename);});

            // Five labels indexed by SrcSurety, so the stored value must be 0 to 4. The popup
            // returns the chosen index, which is stored as a byte; then only this cell's text is
            // refreshed, with no full rebuild.
            var suretyLevels = new string[] { SR.Get("NotDecidedYet"), SR.Get("MarginalEvidence"), SR.Get("ProbableConclusion"), SR.Get("AlmostCertainConclusion"), SR.Get("ConvincingEvidence") };
            LabelValueCell suretyCell = new LabelValueCell(this, SR.Get("SuretyLevel"), suretyLevels[detailSource.SrcSurety], 0, editable);
            if (editable)
            {
                suretyCell.Tapped += new EventHandler<TapEventArgs>(async (object sender, TapEventArgs e) =>
                {
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SuretyLevel"), suretyLevels, detailSource.SrcSurety, (surety) =>
                    {
                        detailSource.SrcSurety = (byte)surety;
                        db.Update(detailSource);
                        suretyCell.SetText(suretyLevels[detailSource.SrcSurety]);
                    }));
                });
            }
            section.Add(suretyCell);


            // Recorded date and filing reference are offered only when the database is not a
            // GEDCOM one.
            if (!db.Gedcom)
            {
                AddLabelValueDateEntry(section, SR.Get("RecordedDate"), detailSource.EnteredD, 0, 100, editable, (dateD, dateSD) => { detailSource.EnteredD = (string)dateD; detailSource.EnteredSD = dateSD; db.Update(detailSource); });
                AddLabelValueEntry(section, SR.Get("FileId"), detailSource.FilingRef, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Sentences, editable, (text) => { detailSource.FilingRef = text; db.Update(detailSource); });
             
            }
            AddLabelValueEditor(section, SR.Get("SourceText"), detailSource.SrcDetText, true, 0, 0, CapitalizationType.Sentences, editable, (text, ignore) => { detailSource.SrcDetText = (string)text; db.Update(detailSource); });
            AddLabelValueEditor(section, SR.Get("SourceNotes"), detailSource.SrcDetNote, true, 0, 0, CapitalizationType.Sentences, editable, (text, ignore) => { detailSource.SrcDetNote = (string)text; db.Update(detailSource); });

            // Media are looked up by IDSX under the DetailSource owner kind. The picture editor
            // appears whenever editing is allowed, even with no images, so pictures can be added.
            // Documents, audio and video get a cell only when at least one item exists, and each
            // cell opens the list fetched here.
            List<ImageInfo> imageInfoList = db.GetImages(detailSource.IDSX, MediaIdType.DetailSource);
            if (editable || imageInfoList.Count > 0)
                AddLabelPicturesEditor(section, title, detailSource.IDSX, MediaIdType.DetailSource, imageInfoList, null);

            List<ImageInfo> documentInfoList = db.GetMedia((int)MediaType.Document, detailSource.IDSX, MediaIdType.DetailSource);
            if (documentInfoList.Count > 0)
            {
                var cell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);
                cell.Tapped += async (a, b) =>
                {
                    await PushPageAsync(new MediaListView(MediaType.Document, SR.Get("Documents"), title, detailSource.IDSX, MediaIdType.DetailSource, documentInfoList, null));                     
                };
                section.Add(cell);
            }

            List<ImageInfo> audioInfoList = db.GetMedia((int)MediaType.Audio, detailSource.IDSX, MediaIdType.DetailSource);
            if (audioInfoList.Count > 0)
            {
                var cell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
                cell.Tapped += async (a, b) =>
                {
                    await PushPageAsync(new MediaListView(MediaType.Audio, SR.Get("Audio"), title, detailSource.IDSX, MediaIdType.DetailSource, audioInfoList, null));
                };
                section.Add(cell);
            }
            List<ImageInfo> videoInfoList = db.GetMedia((int)MediaType.Video, detailSource.IDSX, MediaIdType.DetailSource);
            if (videoInfoList.Count > 0)
            {
                var cell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
                cell.Tapped += async (a, b) =>
                {
                    await PushPageAsync(new MediaListView(MediaType.Video, SR.Get("Video"), title, detailSource.IDSX, MediaIdType.DetailSource, videoInfoList, null));
                };
                section.Add(cell);
            }

            var stack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
            };
            stack.Children.Add(tableView);

            // The bottom toolbar is added only in list mode, since it pages through sourceList.
            var outerstack = stack;
            if (sourceList != null)
                outerstack.Children.Add(AddBottomToolbar(this));

            Content = outerstack;

          
        }

        /// <summary>
        /// Places back and forward buttons around an "n of count" label; for example, index 0 in a
        /// 3-item list reads 1 of 3, with back dimmed to half opacity. Each button moves index by
        /// one within 0 to Count-1 and calls Layout, which builds a new toolbar. The trash button
        /// appears only when the database is writable.
        /// </summary>
        public StackLayout AddBottomToolbar(ContentPage page)
        {
            ToolbarImageButton backButton = new ToolbarImageButton("backward");
            backButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            backButton.Up += (a, b) =>
            {
                if (index > 0)
                {
                    index--;
                    Layout();
                }
                backButton.Opacity = index > 0 ? 1.0 : 0.5;
            };
            backButton.Opacity = index > 0 ? 1.0 : 0.5;
            Label l = new Label()
            {
                Text = "" + (index + 1) + " " + SR.Get("of") + " " + sourceList.Count,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };

            ToolbarImageButton forwardButton = new ToolbarImageButton("forward");
            forwardButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            forwardButton.Up += (a, b) =>
            {
                if (index < sourceList.Count - 1)
                {
                    index++;
                    Layout();
                }
                forwardButton.Opacity = index < sourceList.Count - 1 ? 1.0 : 0.5;
            };
            forwardButton.Opacity = index < sourceList.Count - 1 ? 1.0 : 0.5;


            toolbar = Util.BottomToolbar(this);
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
            toolbar.Children.Add(backButton);
            toolbar.Children.Add(new Label()); // separator
            toolbar.Children.Add(l);
            toolbar.Children.Add(new Label()); // separator
            toolbar.Children.Add(forwardButton);
            toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

            if (!db.ReadOnly)
            {
                ToolbarImageButton deleteButton = new ToolbarImageButton("trash");
                deleteButton.Up += (sender, e) =>
                {
                    DeleteSource();
                };
                toolbar.Children.Add(deleteButton);
                toolbar.Children.Add(new Label()); // separator
            }

            return toolbar;
        }

        /// <summary>
        /// After a Yes answer, deletes the row, removes it from the shared list and reports
        /// UpdateType.Delete. Deleting item 3 of 3 (index 2) leaves two items, so index drops to 1
        /// and the page rebuilds. Deleting the only item leaves index -1, so the page is popped.
        /// </summary>
        async void DeleteSource()
        {
            bool result = await DisplayAlert(title+": "+eventName, SR.Get("Delete")+"?", SR.Get("Yes"), SR.Get("No"));
            if (result == false)
            {
                return;
            }
            db.Delete(detailSource);
            sourceList.RemoveAt(index);
            update(null, UpdateType.Delete);

            // if no more pages left because a page was deleted, return to the prior screen
            if (index > sourceList.Count - 1)
                index--;
            if (index < 0)
                await Navigation.PopAsync();
            else
                Layout();
        }

        /// <summary>
        /// Wraps Date.FormatDate, always passing false as its second argument.
        /// </summary>
        string FormatDate(string date)
        {
            return Date.FormatDate(date, false);
        }
    }
}
