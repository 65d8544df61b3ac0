/*
 * Shows the hashtags in one of three modes. Master (id 0) lists every hashtag with its reference
 * count; a tap edits it and a long press shows the people who have it. Individual lists switches
 * that link or unlink hashtags for one id straight away. Search restores an earlier selection from
 * XML; its switches pick hashtags, and Create List saves that choice as a setting and opens a list
 * of the matching people. OnAppearing calls LoadList, which fetches the hashtags and the ids to
 * switch on, then rebuilds the whole page through Layout. The edit and add pages report back
 * through delegates that call LoadList again.
 */
using Families.Data;
using CustomExtensions;
using MR.Gestures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Families
{
    public class HashtagListView : FamiliesContentPage
    {
        private Database db = AppContext.DB;
        private string title;
        /// <summary>
        /// Zero selects the master list; any other value is the id whose hashtag linkages are shown
        /// and changed.
        /// </summary>
        private int id;
        private CallbackDelegate update;
        private PersonSelected personSelected;
        private enum ListType { Individual, Master, Search, SearchListAddRemove };
        private ListType listType;
        private List<Hashtag> hashtagList;
        private List<Hashtag> selectedHashtags;
        private Hashtag hashtag;
        /// <summary>
        /// Ids whose switches start on: the restored selection in search mode, or the id's links
        /// from the database otherwise.
        /// </summary>
        private List<int> assignedIds;
        private TableView tableView;
        private TableSection tableSection;
        private ToolbarTextButton actionButton;
        private string helpTitle;

        public HashtagListView(string title, int id, CallbackDelegate update)
        {
            this.title = title;
            this.id = id;
            this.update = update;
            listType = id == 0 ? ListType.Master : ListType.Individual;
            Title = SR.Get("Hashtags");
            helpTitle = (id == 0 ? "MasterHashtagList" : "IndividualHashtagList");
            AddTopToolbarAndMenu();
        }

        /// <summary>
        /// Opens in search mode. previousSearch is the XML that Create List saved as
        /// "FAMILIES_LastSearch".
        /// </summary>
        public HashtagListView(string previousSearch, PersonSelected personSelected)
        {
            if (!string.IsNullOrEmpty(previousSearch))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(List<Hashtag>));
                    using (TextReader reader = new StringReader(previousSearch))
                    using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        selectedHashtags = (List<Hashtag>)serializer.Deserialize(xmlReader);
                    }
                }
                catch
                {
                    // Any XML that cannot be read leaves no earlier selection, so every switch
                    // starts off.
                    selectedHashtags = null;
                }
            }
            listType = ListType.Search;
            this.personSelected = personSelected;
            Title = SR.Get("Hashtags");
            helpTitle = "Hashtag List";
            AddTopToolbarAndMenu();
        }

        private void AddTopToolbarAndMenu()
        {
            // The add button appears only in a writable database and outside search mode.
            if (!db.ReadOnly && listType != ListType.Search)
            {
                ToolbarItems.Add(new Xamarin.Forms.ToolbarItem(null, "add.png", () => { AddHashtag(); })
                {
                    Order = Xamarin.Forms.ToolbarItemOrder.Primary
                });
            }
            AddHelp(helpTitle);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page content is built here, not in the constructor, so it is also rebuilt on
            // return from the edit page.
            LoadList();
        }

        private async Task ShowSearchList()
        {
            // Finds people carrying the selected hashtags, writes them as the search list, and
            // opens them with a caption that joins the hashtag names with ", ", for example
            // 'Family, Work'.
            var personList = db.GetPersonsByHashtags(selectedHashtags);
            db.WriteSearchList(personList, true);
            StringBuilder names = new StringBuilder();
            foreach (var item in selectedHashtags)
            {
                if (names.Length > 0)
                    names.Append(", ");
                names.Append(item.GroupName);
            }
            string description = SR.Get("Using") + " " + SR.Get("Hashtags") + ":" + "\n" + "'" + names.ToString() + "'";
            await PushPageAsync(new SearchListView(description, personList, typeof(TopView), personSelected));
        }

        public override void Layout()
        {
            bool enabled = !db.ReadOnly;

            // Every call makes a new table; the cells hold no state that outlives a rebuild.
            tableView = new TableView()
            {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin(),
            };

            tableView.Root = new TableRoot();

            string heading = "";
            if (listType == ListType.Search)
                heading = SR.Get("SelectHashtags");
            else if (listType == ListType.Individual)
                heading = SR.Get("AssignedTo") + " " + title;
            else if (listType == ListType.Master)
                heading = SR.Get("MasterHashtagList");
            tableSection = new TableSection(heading);
            tableView.Root.Add(tableSection);

            for (int i = 0; i < hashtagList.Count; i++)
            {
                hashtag = hashtagList[i];
                // Each switch delegate gets its own copy, because the hashtag field is overwritten
                // on every pass and would otherwise hold the last hashtag.
                var thisHashtag = hashtag;
                bool assigned;
                if (listType == ListType.Search)
                {
                    // In search mode a hashtag starts on only when an earlier selection was
                    // restored and contains its id.
                    assigned = (selectedHashtags != null && assignedIds.Contains(hashtag.IDGP));
                }
                else
                    assigned = assignedIds.Contains(hashtag.IDGP);

                // A count of -1 in individual mode means no badge, since the cells draw one only
                // for counts above zero.
                int count = -1;
                if (listType != ListType.Individual)
                {
                    count = db.GetHashtagReferenceCount(hashtag);
                }
                if (listType == ListType.Master)
                {
                    var hashtagCell = new LabelValueCell(this, hashtag.GroupName, hashtag.GroupDesc, count, true);
                    var editHashtag = hashtag;
                    hashtagCell.Tapped += (object sender, TapEventArgs e) =>
                    {
                        EditHashtag(hashtagCell, editHashtag);
                    };
                    hashtagCell.LongPressing += async (object sender, LongPressEventArgs e) =>
                    {
                        var data = (string)BindingContext;
                        List<string> buttons = new List<string>();
                        buttons.Add(SR.Get("ShowReferences"));
                        // The action sheet has a single choice. Picking it replaces the selection
                        // with just this hashtag and shows the people who have it.
                        var selected = await DisplayActionSheet(editHashtag.GroupName, SR.Get("Cancel"), null, buttons.ToArray());
                        if (selected == SR.Get("ShowReferences"))
                        {
                            selectedHashtags = new List<Hashtag>() { editHashtag };
                            await ShowSearchList();
                        }
                    };
                    tableSection.Add(hashtagCell);
                }
                else
                {
                    var hashtagCell = new LabelValueSwitchCell(this, hashtag.GroupName, hashtag.GroupDesc, count, assigned,
                        new UpdateSwitchDelegate((cell, on) =>
                        {
                            // In individual mode a toggle writes the linkage at once and tells the
                            // caller. In search mode it only re-checks whether Create List can be
                            // used.
                            if (listType == HashtagListView.ListType.Individual)
                            {
                                db.UpdateHashtagLinkage(id, thisHashtag.IDGP, on);
                                update();
                            }
                            else
                            {
                                AdjustUI();
                            }
                        }));
                    // Switches are disabled in a read-only database; taps on the cells still work.
                    hashtagCell.Enable(enabled);
                    if (listType == ListType.Individual)
                    {
                        var editHashtag = hashtag;
                        hashtagCell.Tapped += (object sender, TapEventArgs e) =>
                        {
                            EditHashtag(hashtagCell, editHashtag);
                        };
                    }
                    tableSection.Add(hashtagCell);
                }
            }
            var layout = new Xamarin.Forms.StackLayout() { Spacing = 0, Orientation = StackOrientation.Vertical };
            layout.Children.Add(tableView);
            // The table is filled before the toolbar is built, because AddBottomToolbar runs
            // AdjustUI, which reads the switch in each cell.
            toolbar = AddBottomToolbar(this);
            if (toolbar.Children.Count > 0)
                layout.Children.Add(AddBottomToolbar(this));

            Content = layout;
        }

        private async void EditHashtag(Xamarin.Forms.ViewCell hashtagCell, Hashtag hashtag)
        {
            // The edit page calls back with Delete or Rename. Delete drops the cell and Rename
            // writes the edited hashtag. Either way the caller is notified and the list is
            // reloaded.
            await PushPageAsync(new HashtagEditView(hashtag, delegate (object item, int action)
            {
                if (action == UpdateType.Delete)
                    tableSection.Remove(hashtagCell);
                else if (action == UpdateType.Rename)
                    db.Update((Hashtag)item);
                if (update != null)
                {
                    update();
                }
                LoadList();
            }));
        }

        private async void AddHashtag()
        {
            await PushPageAsync(new HashtagEditView(null, delegate (object item, int action)
            {
                // The edit page never stores a new hashtag. A default row is inserted here, given
                // the name and description typed on that page, and then updated.
                Hashtag newHashtag = db.InsertDefault<Hashtag>();
                Hashtag itemTag = (Hashtag)item;
                newHashtag.GroupName = itemTag.GroupName;
                newHashtag.GroupDesc = itemTag.GroupDesc;
                db.Update(newHashtag);
                if (update != null)
                {
                    update();
                }
                LoadList();
            }));
        }

        private Xamarin.Forms.StackLayout AddBottomToolbar(Xamarin.Forms.ContentPage page)
        {
            actionButton = null;
            // Only search mode gets a Create List button; the other modes leave actionButton null.
            if (listType == HashtagListView.ListType.Search)
            {
                actionButton = new ToolbarTextButton(SR.Get("CreateList")) { HorizontalOptions = LayoutOptions.CenterAndExpand };
                actionButton.Clicked += async (object sender, EventArgs e) =>
                {
                    // The selection is rebuilt from the switches by position. Cell i matches
                    // hashtagList[i] because Layout adds exactly one cell per hashtag in list
                    // order.
                    selectedHashtags = new List<Hashtag>();
                    for (int i = 0; i < hashtagList.Count; i++)
                    {
                        if (((LabelValueSwitchCell)tableSection.ElementAt(i)).IsToggled)
                        {
                            selectedHashtags.Add(hashtagList[i]);
                        }
                    }
                    try
                    {
                        var serializer = new XmlSerializer(typeof(List<Hashtag>));
                        using (StringWriter writer = new StringWriter())
                        {
                            serializer.Serialize(writer, selectedHashtags);
                            // The selection is stored as XML together with the search type, so a
                            // later search page can pre-select the same hashtags.
                            db.SetSetting("FAMILIES_LastSearch", writer.ToString());
                            db.SetSetting("FAMILIES_LastSearchType", AppContext.SearchType.SearchByHashtag.ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }

                    await ShowSearchList();
                };
            }
            toolbar = Util.BottomToolbar(this);
            if (actionButton != null)
            {
                toolbar.Children.Add(actionButton);
            }
            // Sets whether Create List starts enabled, based on the switches already in the table.
            AdjustUI();
            return toolbar;
        }

        private void LoadList()
        {
            hashtagList = db.GetHashtags(0);
            if (listType == ListType.Search)
            {
                // In search mode the ids come from the in-memory selection, not from the database.
                assignedIds = new List<int>();
                if (selectedHashtags != null)
                {
                    foreach (var item in selectedHashtags)
                    {
                        assignedIds.Add(item.IDGP);
                    }
                }
            }
            else
            {
                assignedIds = db.GetHashtagsAssigned(id);
            }
            Layout();
        }

        private void AdjustUI()
        {
            // Create List is enabled when at least one switch is on; with all switches off it is
            // disabled. actionButton exists here because AddBottomToolbar creates it in search
            // mode.
            if (listType == ListType.Search || listType == ListType.SearchListAddRemove)
            {
                bool selected = false;
                for (int i = 0; i < hashtagList.Count; i++)
                {
                    if (((LabelValueSwitchCell)tableSection.ElementAt(i)).IsToggled)
                    {
                        selected = true;
                        break;
                    }
                }
                actionButton.IsEnabled = selected;
            }
        }
    }
}
