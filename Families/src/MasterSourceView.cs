/*
 * Shows and edits a master source record, the shared source that detail sources point to by IDSR,
 * as a form whose editors save each change at once. Given id zero, the constructor first creates a
 * new row and treats the page as a new source; given any other id, it loads that row. For a new
 * source, the optional update delegate receives the record whenever the page disappears, which is
 * how DetailSourceView learns the new IDSR. Layout builds the whole form and is called from the
 * constructor.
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
    public class MasterSourceView : FamiliesContentPage
    {
        /// <summary>
        /// Shared application database; ReadOnly turns the editors off and Gedcom hides the
        /// recorded date and file id.
        /// </summary>
        Database db = AppContext.DB;

        /// <summary>
        /// Id passed in; zero asks for a new record.
        /// </summary>
        int idSR;
        /// <summary>
        /// Initial SrcName for a new record; for an existing record the constructor does not use
        /// it.
        /// </summary>
        string name;
        /// <summary>
        /// May be null, as when DetailSourceView opens an existing source; it is called only for
        /// new records.
        /// </summary>
        UpdateDelegate update;

        TableView tableView;

        MasterSource masterSource;
        /// <summary>
        /// Decides in OnDisappearing whether the caller is told about this record.
        /// </summary>
        bool newMasterSource;

        string helpTitle = "MasterSourceView";

        public MasterSourceView(int idSR, string name, UpdateDelegate update)
        {
            this.idSR = idSR;
            this.name = name;
            this.update = update;

            Title = SR.Get("MasterSource");
            newMasterSource = idSR == 0;

            AddTopToolbarAndMenu();
            // InsertDefault is used only to get a fresh IDSR. A new object carrying just that id
            // and the given name is then saved with Update under that id.
            if (idSR == 0)
            {
                MasterSource newrec = db.InsertDefault<MasterSource>();
                masterSource = new MasterSource()
                {
                    IDSR = newrec.IDSR,
                    SrcName = name
                };
                db.Update(masterSource);
            }               
            else
                masterSource = db.GetMasterSource(idSR);

            Layout();
        }

        void AddTopToolbarAndMenu()
        {

            AddHelp(helpTitle);
        }

        /// <summary>
        /// Runs on every disappearance, including when another page is pushed over this one. So for
        /// a new source the delegate may get the same record several times, always with 0 as the
        /// second argument.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (newMasterSource && update != null)
                update(masterSource, 0);
        }

        public override void Layout()
        {
            bool editable = !db.ReadOnly;

            tableView = new TableView()
            {
                Intent = TableIntent.Data,
                HasUnevenRows = true,            
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
            };

            tableView.Root = new TableRoot();
            var section = new TableSection();
            tableView.Root.Add(section);

            AddLabelValueEntry(section, SR.Get("Name"), masterSource.SrcName, EntryPopup.EditType.Default, 1, 255, CapitalizationType.Words, editable, (text) => { masterSource.SrcName = text; db.Update(masterSource); });

            LabelValueCell sourceTypeCell = new LabelValueCell(this, SR.Get("Type"), masterSource.Type, 0, editable);
            if (editable)
            {
                // The type list is read fresh on each tap as a sorted name-to-id dictionary. Its
                // keys are the popup's choices in sorted order, the current IDST is mapped to its
                // position, and the chosen position is mapped back to an id through the same keys.
                // The record is then saved and only this cell's text is refreshed.
                sourceTypeCell.Tapped += new EventHandler<TapEventArgs>(async (object sender, TapEventArgs e) =>
                {
                    SortedDictionary<string, int> sourceTypes = db.GetSourceTypes();
                    string[] sourceTypeNames = sourceTypes.Keys.ToArray();
                    int sourceTypeIndex = Util.GetDictionaryNameIndex(sourceTypes, masterSource.IDST);
                    await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SourceType"), sourceTypeNames, sourceTypeIndex, (s) =>
                    {
                        masterSource.IDST = sourceTypes[sourceTypeNames[s]];
                        db.Update(masterSource);
                        sourceTypeCell.SetText(masterSource.Type);
                    }));

                });
            }
            section.Add(sourceTypeCell);

            AddLabelValueEntry(section, SR.Get("Author"), masterSource.SrcAuthor, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Words, editable, (text) => { masterSource.SrcAuthor = text; db.Update(masterSource); });
            AddLabelValueEditor(section, SR.Get("Title"), masterSource.SrcTitle, false, 0, 0, CapitalizationType.Sentences, editable, (text, ignore) => { masterSource.SrcTitle = (string)text; db.Update(masterSource); });
            AddLabelValueEditor(section, SR.Get("PublicationFacts"), masterSource.SrcPubl, false, 0, 0, CapitalizationType.Sentences, editable, (text, ignore) => { masterSource.SrcPubl = (string)text; db.Update(masterSource); });
            AddLabelValueEditor(section, SR.Get("SourceText"), masterSource.SrcText, true, 0, 0, CapitalizationType.Sentences, editable, (text, ignore) => { masterSource.SrcText = (string)text; db.Update(masterSource); });
            AddLabelValueEditor(section, SR.Get("Comments"), masterSource.SrcNote, true, 0, 0, CapitalizationType.Sentences, editable, (text, ignore) => { masterSource.SrcNote = (string)text; db.Update(masterSource); });

            if (!db.Gedcom)
            {
                AddLabelValueDateEntry(section, SR.Get("RecordedDate"), masterSource.EnteredD, 0, 50, editable, (dateD, dateSD) => { masterSource.EnteredD = (string)dateD; masterSource.EnteredSD = dateSD; db.Update(masterSource); });
                AddLabelValueEntry(section, SR.Get("FileId"), masterSource.FilingRef, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Sentences, editable, (text) => { masterSource.FilingRef = text; db.Update(masterSource); });
            }
            AddLabelValueEntry(section, SR.Get("CallNumber"), masterSource.SrcCallNum, EntryPopup.EditType.Default, 0, 255, CapitalizationType.None, editable, (text) => { masterSource.SrcCallNum = text; db.Update(masterSource); });

            Address repositoryAddress = db.GetAddress(masterSource.IDAR);
            // The address editor hands back the chosen repository address id, which is stored in
            // IDAR and saved.
            AddLabelAddressEditor(section, SR.Get("Address"), masterSource.IDAR, Address.AddressKind.Repository, 0, editable, (idar, tag) => { masterSource.IDAR = (int)idar; db.Update(masterSource); });
     

            // Media are keyed by IDSR under the MasterSource owner kind. The picture editor shows
            // when editing is allowed or images exist; documents, audio and video get a cell only
            // when their list is not empty.
            List<ImageInfo> imageInfoList = db.GetImages(masterSource.IDSR, MediaIdType.MasterSource);
            if (editable || imageInfoList.Count > 0)
                AddLabelPicturesEditor(section, masterSource.SrcName, masterSource.IDSR, MediaIdType.MasterSource, imageInfoList, null);

            List<ImageInfo> documentInfoList = db.GetMedia((int)MediaType.Document, masterSource.IDSR, MediaIdType.MasterSource);
            if (documentInfoList.Count > 0)
            {
                var cell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);
                cell.Tapped += async (a, b) =>
                {
                    await PushPageAsync(new MediaListView(MediaType.Document, SR.Get("Documents"), masterSource.SrcName, masterSource.IDSR, MediaIdType.MasterSource, documentInfoList, null));                     
                };
                section.Add(cell);
            }

            List<ImageInfo> audioInfoList = db.GetMedia((int)MediaType.Audio, masterSource.IDSR, MediaIdType.MasterSource);
            if (audioInfoList.Count > 0)
            {
                var cell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
                cell.Tapped += async (a, b) =>
                {
                    await PushPageAsync(new MediaListView(MediaType.Audio, SR.Get("Audio"), masterSource.SrcName, masterSource.IDSR, MediaIdType.MasterSource, audioInfoList, null));
                };
                section.Add(cell);
            }
            List<ImageInfo> videoInfoList = db.GetMedia((int)MediaType.Video, masterSource.IDSR, MediaIdType.MasterSource);
            if (videoInfoList.Count > 0)
            {
                var cell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
                cell.Tapped += async (a, b) =>
                {
                    await PushPageAsync(new MediaListView(MediaType.Video, SR.Get("Video"), masterSource.SrcName, masterSource.IDSR, MediaIdType.MasterSource, videoInfoList, null));
                };
                section.Add(cell);
            }
          
            var stack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
            };
            stack.Children.Add(tableView);

            // Content is replaced as a whole, so calling Layout again rebuilds every cell from
            // masterSource.
            Content = stack;         
        }
    }
}
