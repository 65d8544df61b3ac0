/*
 * Pages and controls for reordering a list of named entries and for viewing and editing the
 * children of a family record, plus a media cell, a pinch-to-zoom container and toolbar buttons.
 * SortListView shows NameItem objects through NameItemCell. It moves the highlighted item with up
 * and down buttons and hands the reordered array back through its update delegate on save.
 * ChildView pages through a child list by index and writes every edit straight to AppContext.DB.
 * Both pages refresh by re-running Layout, which rebuilds the whole content and bottom toolbar,
 * because NameItem raises no change notifications and button states are computed only when a
 * toolbar is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using DownUpEventArgs = MR.Gestures.DownUpEventArgs;
using TapEventArgs = MR.Gestures.TapEventArgs;
using PinchEventArgs = MR.Gestures.PinchEventArgs;
using PanEventArgs = MR.Gestures.PanEventArgs;

namespace Families
{
    /// <summary>
    /// Lets the user reorder an array of NameItem in place by selecting one row and moving it up or
    /// down; the caller receives the same array, reordered, when Save is tapped.
    /// </summary>
    public class SortListView : FamiliesContentPage
    {
        private NameItem[] items;
        /// <summary>
        /// Parallel list of the items' names, rebuilt on every Layout; the up and down handlers
        /// find the selected item's position by name in it, so it must match the current order of
        /// items.
        /// </summary>
        private List<string> names = new List<string> ();
        private string helpTitle;
        private UpdateDelegate update;
        private ListView listView;
        private NameItem selectedItem;
        private Color highlightColor = Color.FromHex ("#D3D3D3");
    
        /// <summary>
        /// The items array must hold at least one element, because the first one is selected and
        /// highlighted at once.
        /// </summary>
        public SortListView (string title, NameItem[] items, string helpTitle, UpdateDelegate update)
        {
            this.items = items;
            this.helpTitle = helpTitle;
            this.update = update;
            Title = title;
            
            AddTopToolbarAndMenu ();
            
            selectedItem = items [0];
            selectedItem.BackgroundColor = highlightColor;
            
            Layout ();
        }
        
        /// <summary>
        /// Builds a fresh ListView and toolbar on each call, so the enabled state and dimming of
        /// the arrow buttons always reflect the current selection and order.
        /// </summary>
        public override void Layout ()
        {
            names = new List<string> ();
            
            foreach ( NameItem item in items ) {
                names.Add (item.Name);
            }
            
            listView = new ListView {
                ItemTemplate = new DataTemplate (typeof(NameItemCell)),
                ItemsSource = items,
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin ()
            };
            
            // NameItem does not notify bindings of changes, so the colour swap only becomes
            // visible once Layout recreates the list and its cells.
            listView.ItemTapped += delegate (object sender, ItemTappedEventArgs e ) {
                selectedItem.BackgroundColor = Color.Transparent;
                selectedItem = (NameItem)e.Item;
                selectedItem.BackgroundColor = highlightColor;
                Layout ();
            };

            var layout = new StackLayout {
                Children = {
                    listView,
                    AddBottomToolbar (this)
                }
            };
            
            Content = layout;
        }
        
        private void AddTopToolbarAndMenu ()
        {
            AddHelp (helpTitle);
        }
        
        /// <summary>
        /// The up and down buttons are enabled only when a move in that direction is possible. A
        /// disabled button is drawn at half opacity, and each handler also checks the bounds
        /// itself.
        /// </summary>
        public StackLayout AddBottomToolbar (ContentPage page)
        {
            ToolbarImageButton upButton = new ToolbarImageButton ("uparrow") {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
        
            upButton.Up += delegate (object sender, DownUpEventArgs e ) {
                NameItem item = selectedItem;
                // With duplicate names, IndexOf returns the first match, so the position used is
                // that of the first item with this name.
                int index2 = names.IndexOf (item.Name);
                if ( index2 > 0 ) {
                    // Swaps the selected item with the one above it. For example, with order A, B,
                    // C and B selected, index2 is 1 and the array becomes B, A, C.
                    NameItem aux = items [index2 - 1];
                    items [index2 - 1] = items [index2];
                    items [index2] = aux;
                    Layout ();
                    selectedItem.BackgroundColor = Color.Transparent;
                    // After the swap, items[index2 - 1] is the item that was selected, so the
                    // highlight stays on the moved row.
                    selectedItem = items [index2 - 1];
                    selectedItem.BackgroundColor = highlightColor;
                }
            };
            
            upButton.IsEnabled = names.IndexOf (selectedItem.Name) > 0;
            upButton.Opacity = upButton.IsEnabled ? 1.0 : 0.5;
            
            ToolbarImageButton downButton = new ToolbarImageButton ("downarrow") {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
        
            downButton.Up += delegate (object sender, DownUpEventArgs e ) {
                NameItem item = selectedItem;
                int index2 = names.IndexOf (item.Name);
                if ( index2 < names.Count - 1 ) {
                    // Mirror of the up move: the selected item trades places with its successor,
                    // so with A, B, C and B selected the order becomes A, C, B.
                    NameItem aux = items [index2 + 1];
                    items [index2 + 1] = items [index2];
                    items [index2] = aux;
                    Layout ();
                    selectedItem.BackgroundColor = Color.Transparent;
                    selectedItem = items [index2 + 1];
                    selectedItem.BackgroundColor = highlightColor;
                }
            };
            
            downButton.IsEnabled = names.IndexOf (selectedItem.Name) < names.Count - 1;
            downButton.Opacity = downButton.IsEnabled ? 1.0 : 0.5;

            ToolbarTextButton saveButton = new ToolbarTextButton (SR.Get ("Save")) {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            
            saveButton.Clicked += delegate {
                // Passes the reordered array, the same instance the page was given, together with
                // 0, then closes the page.
                update (items, 0);
                Navigation.PopAsync ();
            };
            
            // The finished toolbar is stored in the page's toolbar field as well as returned.
            toolbar = Util.BottomToolbar (this);

            toolbar.Children.Add (upButton);
            toolbar.Children.Add (downButton);
            toolbar.Children.Add (saveButton);
            
            return toolbar;
        }
    }

    /// <summary>
    /// A display name paired with an arbitrary payload object, plus a BackgroundColor that the cell
    /// binds to for highlighting.
    /// </summary>
    public class NameItem : IComparable<NameItemValue>
    {
        public string Name { get; private set; }
        public object Item { get; private set; }
        public Color BackgroundColor { get; set; }

        public NameItem (string name, object item)
        {
            Name = name;
            Item = item;
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Orders by Name using string.CompareTo, which is a culture-sensitive comparison.
        /// </summary>
        int IComparable<NameItemValue>.CompareTo (NameItemValue value)
        {
            return Name.CompareTo (value.Name);
        }
    }

    /// <summary>
    /// List cell that shows the item's Name and paints the whole row with the item's
    /// BackgroundColor through bindings on the cell's BindingContext.
    /// </summary>
    public class NameItemCell : ViewCell
    {
        public NameItemCell ()
        {
            Label nameLabel = new Label () {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))
            };
        
            nameLabel.SetBinding (Label.TextProperty, "Name");
        
            var layout = new StackLayout {       
                Spacing = 0,
                Padding = new Thickness (10, 3, 0, 5),
                Orientation = StackOrientation.Horizontal,
                
                Children = { 
                    nameLabel,
                }
            };
            
            layout.SetBinding (VisualElement.BackgroundColorProperty, "BackgroundColor");
            
            View = layout;
        }
    }
    
    /// <summary>
    /// Shows one child from childList, selected by index. Each tap or switch writes the change
    /// straight to the database, and the toolbar lets the user step through the list or delete the
    /// child.
    /// </summary>
    public class ChildView : FamiliesContentPage
    {
        private string helpTitle = "ChildView";
        private string title;
        private List<Child> childList;
        private int index;
        private CallbackDelegate update;
        private TableView tableView;
        private Child child;
        private Person person;
        private Database db = AppContext.DB;

        /// <summary>
        /// The index must lie within childList; Layout reads childList[index] without checking.
        /// </summary>
        public ChildView (string title, List<Child> childList, int index, CallbackDelegate update)
        {
            this.title = title;
            this.childList = childList;
            this.index = index;
            this.update = update;

            Title = SR.Get ("Child");
            AddHelp (helpTitle);
        }
        
        /// <summary>
        /// Rebuilding on every appearance picks up changes made on pages pushed from here, such as
        /// the sources list.
        /// </summary>
        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            Layout ();
        }

        public override void Layout ()
        {
            // When the database is read-only, the value cells are created without tap handlers and
            // the switch cells are disabled.
            bool canEdit = !db.ReadOnly;
            child = childList [index];
            person = db.GetPerson (child.IDIR);
            
            string childString;
            // The section heading uses a gender-specific form of the child word for male and
            // female persons, and the neutral word otherwise.
            if ( person.Gender == Person.MALE ) {
                childString = SR.GetForGender ("XChild", true);
            } else if ( person.Gender == Person.FEMALE ) {
                childString = SR.GetForGender ("XChild", false);
            } else {
                childString = SR.Get ("Child");
            }

            string sectionString = childString + " " + SR.Get ("of") + " " + title;

            tableView = new TableView {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin ()
            };
            
            tableView.Root = new TableRoot ();
            
            TableSection section1 = new TableSection (sectionString);
            tableView.Root.Add (section1);
            
            section1.Add (new LabelValueCell (this, SR.Get ("Name"), person.ToString (false)));
            
            // Status.
            LabelValueCell statusCell = new LabelValueCell (this, SR.Get ("Status"), child.Status.ChildStatus, 0, canEdit);

            if (canEdit) {
                statusCell.Tapped += async (object sender, TapEventArgs e) => {
                    // The popup shows the sorted dictionary keys. The chosen position indexes
                    // statusNames, which is then used to look up the id stored in IDCS.
                    SortedDictionary<string, int> statuses = db.GetChildStatuses ();
                    string[] statusNames = statuses.Keys.ToArray ();
                    int index2 = Util.GetDictionaryNameIndex (statuses, child.IDCS);
                    
                    await Navigation.PushPopupAsync (new SelectionListPopup (SR.Get ("ChildStatus"), statusNames, index2, delegate (
                        int selectedIndex ) {
                        // Only the child record is updated here. The cell text is set directly, so
                        // the table does not need a rebuild.
                        child.IDCS = statuses [statusNames [selectedIndex]];
                        db.Update (child);
                        
                        statusCell.SetText (child.Status.ChildStatus);
                    }), true);
                };
            }

            section1.Add (statusCell);
            
            // Relationship to father.
            LabelValueCell dadRelationshipCell =
                new LabelValueCell (this, SR.Get ("RelationToFather"), child.DadRelationship.CPRelation, 0, canEdit);
            
            if (canEdit) {
                dadRelationshipCell.Tapped += async (object sender, TapEventArgs e) => {
                    SortedDictionary<string, int> relationships = db.GetCPRelationships ();
                    string[] relationshipNames = relationships.Keys.ToArray ();
                    int index2 = Util.GetDictionaryNameIndex (relationships, child.IDCPDad);
                    
                    await Navigation.PushPopupAsync (
                        new SelectionListPopup (SR.Get ("RelationToFather"), relationshipNames, index2,
                        delegate (
                            int selectedIndex ) {
                            // Same lookup pattern as status: the selected relationship name maps
                            // back to its id through the dictionary before being saved.
                            child.IDCPDad = relationships [relationshipNames [selectedIndex]];
                            db.Update (child);
                                                                        
                            dadRelationshipCell.SetText (child.DadRelationship.CPRelation);
                        }), true);
                };
            }
            
            section1.Add (dadRelationshipCell);

            // Private (to father).
            LabelSwitchCell dadPrivateCell = new LabelSwitchCell (SR.Get ("Private"), child.CPDadPrivate == 1, false,
                delegate (object cell, bool on ) {
                // Stored as a byte flag: 1 means private, 0 means not.
                child.CPDadPrivate = on ? (byte)1 : (byte)0;
                db.Update (child);
            });
            
            if (!canEdit) {
                dadPrivateCell.Enable (false);
            }
            
            section1.Add (dadPrivateCell);

            // Relationship to mother.
            LabelValueCell momRelationshipCell =
                new LabelValueCell (this, SR.Get ("RelationToMother"), child.MomRelationship.CPRelation, 0, canEdit);
            
            if (canEdit) {
                momRelationshipCell.Tapped += async (object sender, TapEventArgs e) => {
                    SortedDictionary<string, int> relationships = db.GetCPRelationships ();
                    string[] relationshipNames = relationships.Keys.ToArray ();
                    int index2 = Util.GetDictionaryNameIndex (relationships, child.IDCPMom);
                    
                    await Navigation.PushPopupAsync (
                        new SelectionListPopup (SR.Get ("RelationToMother"), relationshipNames, index2,
                        delegate (
                            int selectedIndex ) {
                            child.IDCPMom = relationships [relationshipNames [selectedIndex]];
                            db.Update (child);
                            
                            momRelationshipCell.SetText (child.MomRelationship.CPRelation);
                        }), true);
                };
            }
            
            section1.Add (momRelationshipCell);

            // Private (to mother)
            LabelSwitchCell momPrivateCell = new LabelSwitchCell (SR.Get ("Private"), child.CPMomPrivate == 1, false,
                delegate (object cell, bool on ) {
                child.CPMomPrivate = on ? (byte)1 : (byte)0;
                db.Update (child);
            });

            if (!canEdit) {
                momPrivateCell.Enable (false);
            }

            section1.Add (momPrivateCell);

            // Preferred child?
            LabelSwitchCell prefChildCell = new LabelSwitchCell (SR.Get ("PreferredChild"), child.PrefChild == 1, false,
                delegate (object cell, bool on ) {
                
                // The handler also runs the loop below when the switch is turned off. Every other
                // child in the list ends with PrefChild 0 either way.
                child.PrefChild = on ? (byte)1 : (byte)0;
                db.Update (child);
                
                // If this child was marked as preferred, need to set all other children to non-preferred.
                for ( int i = 0; i < childList.Count; i++ ) {
                    // The child at index is skipped, so it keeps the value just written to it.
                    if ( i != index ) {
                        Child child2 = childList [i];
                        child2.PrefChild = 0;
                        db.Update (child2);
                    }
                }
            });
            
            // Once a child is preferred, its switch is disabled, so it cannot be switched off from
            // this page.
            prefChildCell.IsEnabled = child.PrefChild == 0;
            if (!canEdit) {
                prefChildCell.Enable (false);
            }
            section1.Add (prefChildCell);
            
            // The cell's badge shows the number of child-category sources for this person.
            List<DetailSource> sources = db.GetDetailSources (person.IDIR, Database.SourceCategory.Child);
            
            LabelValueCell sourcesCell = new LabelValueCell (this, SR.Get ("Sources"), "", sources.Count, true);
            
            sourcesCell.Tapped += async delegate (object sender, TapEventArgs e) {
                await PushPageAsync (new DetailSourceListView (person.ToString (false), person.IDIR,
                    2, true,
                    delegate {
                    sources = db.GetDetailSources (person.IDIR, Database.SourceCategory.Child);
                    sourcesCell.Update (SR.Get ("Sources"), "", Color.Black, sources.Count, "forward");
                }));
            };
            
            section1.Add (sourcesCell);

            StackLayout layout = new StackLayout {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Children = { tableView, AddBottomToolbar (this) }
            };

            Content = layout;
        }

        /// <summary>
        /// The back and forward buttons are never disabled, only dimmed at the ends of the list.
        /// Their handlers check the bounds, so taps at either end do nothing.
        /// </summary>
        public StackLayout AddBottomToolbar (ContentPage page)
        {
            ToolbarImageButton backButton = new ToolbarImageButton ("backward") {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            
            // Moving rebuilds the whole page through Layout, including a new toolbar whose counter
            // label and button opacity are computed from the new index.
            backButton.Up += delegate (object sender, DownUpEventArgs e ) {
                if ( index > 0 ) {
                    index--;
                    Layout ();
                }
                backButton.Opacity = index > 0 ? 1.0 : 0.5;
            };

            backButton.Opacity = index > 0 ? 1.0 : 0.5;

            // One-based position counter; for example, index 1 in a list of 3 shows "2 of 3".
            var backupLabel = new Label () {
                Text = (index + 1) + " " + SR.Get ("of") + " " + childList.Count,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };
            
            ToolbarImageButton forwardButton = new ToolbarImageButton ("forward") {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            
            forwardButton.Up += delegate (object sender, DownUpEventArgs e ) {
                if ( index < childList.Count - 1 ) {
                    index++;
                    Layout ();
                }
                forwardButton.Opacity = index < childList.Count - 1 ? 1.0 : 0.5;
            };
            forwardButton.Opacity = index < childList.Count - 1 ? 1.0 : 0.5;
            
            toolbar = Util.BottomToolbar (this);
            
            // The expanding empty labels at both ends centre the navigation group, and the plain
            // empty labels act as spacers between controls.
            toolbar.Children.Add (new Label {
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            toolbar.Children.Add (backButton);
            toolbar.Children.Add (new Label ());
            toolbar.Children.Add (backupLabel);
            toolbar.Children.Add (new Label ());
            toolbar.Children.Add (forwardButton);

            toolbar.Children.Add (new Label {
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
                
            // Deleting is offered only when the database is writable.
            if (!db.ReadOnly) {
                ToolbarImageButton deleteButton = new ToolbarImageButton ("trash");
                deleteButton.Up += async (object sender, DownUpEventArgs e) => {
                    await DeleteChild ();
                };

                toolbar.Children.Add (deleteButton);
                toolbar.Children.Add (new Label ());
            }

            return toolbar;
        }
        
        /// <summary>
        /// After confirmation, the child's person record is deleted and removed from the list. The
        /// caller is told through update, and then the page shows a neighbour or closes.
        /// </summary>
        private async Task DeleteChild ()
        {
            if (!await DisplayAlert (person.ToString (false), SR.Get ("Delete") + "?", 
                SR.Get ("Yes"), SR.Get ("No"))) {
                return;
            }

            // This deletes the whole person record identified by the child's IDIR.
            db.DeletePerson (child.IDIR);
            
            childList.RemoveAt (index);
            
            update ();
            
            // Deleting the last entry moves back one place. For example, with 3 children and index
            // 2, the count becomes 2 and the index becomes 1. With a single child, the index drops
            // to -1.
            if ( index > childList.Count - 1 ) {
                index--;
            }
            
            // An index of -1 means the list is now empty, so the page is popped instead of laid
            // out.
            if ( index < 0 ) {
                await Navigation.PopAsync ();
            }
            else {
                Layout ();
            }
        }
    }

    /// <summary>
    /// A LabelValueCell that adds a hidden MediaViewElement to the base cell's layout, and passes
    /// ShowMedia calls on to it.
    /// </summary>
    public class LabelValueMediaCell : LabelValueCell
    {
        private MediaViewElement mve;

        public LabelValueMediaCell (Page page, string text, string value, int badge, bool showIcon) :
            base (page, text, value, Color.Black, badge, showIcon)
        {  
            // The cast assumes the base cell's View is a StackLayout; any other view type would
            // throw InvalidCastException here.
            StackLayout layout = (StackLayout)View;

            mve = new MediaViewElement {
                IsVisible = false
            };
            
            layout.Children.Add (mve);
        }
        
        public void ShowMedia (string filename, Database.MediaType mediaType)
        {
            mve.ShowMedia (filename, mediaType);
        }
    }
    
    public class MediaViewElement : ContentView
    {
        /// <summary>
        /// Bindable property whose default is the empty string and whose binding mode is one-way.
        /// </summary>
        public static readonly BindableProperty MediaFileProperty = BindableProperty.Create(
            nameof(MediaFile), typeof(string), typeof(MediaViewElement), "",
            BindingMode.OneWay);
        
        public string MediaFile
        {
            get { return (string) GetValue(MediaFileProperty); }
            set { SetValue(MediaFileProperty, value); }
        }
        
        public Database.MediaType MediaType { get; set; }
        
        public MediaViewElement()
        {
            Content = new Label();
        }
        
        /// <summary>
        /// Clearing MediaFile to null first makes the property change even when the same filename
        /// is shown again. A bindable property raises no change when it is set to its current
        /// value.
        /// </summary>
        public void ShowMedia(string filename, Database.MediaType mediaType)
        {
            MediaType = mediaType;
            MediaFile = null;        
            MediaFile = filename;
        }
    }
    
    /// <summary>
    /// Container that zooms its content between 1x and 5x by pinch or double tap, and pans the
    /// zoomed content within bounds.
    /// </summary>
    public class PinchToZoomContainer : MR.Gestures.ContentView
    {
	    double maxScale = 5d;
	    DateTime lastPinchTime = DateTime.MinValue;
	    DateTime lastPanTime = DateTime.MinValue;
        
	    public PinchToZoomContainer ()
        {
            // Pinching to zoom
            Pinching += OnPinching;
            Pinched += OnPinched;
            
            // Panning image content
            Panning += OnPanning;
            
            // Double tap
            DoubleTapped += OnDoubleTapped;
	    }        
	    
	    /// <summary>
	    /// Pinch updates are dropped if they arrive within 25 ms of the last one that was handled.
	    /// For example, with Scale 2 and DeltaScale 1.5 the scale becomes 3, while 4 times 1.5
	    /// gives 6, which is clamped to 5.
	    /// </summary>
	    void OnPinching (object sender, PinchEventArgs e)
        {
            if ((DateTime.Now - lastPinchTime) < TimeSpan.FromMilliseconds (25))
                return;
 
            lastPinchTime = DateTime.Now;
            
            var newScale = Scale * e.DeltaScale;
            Scale = Math.Min (maxScale, Math.Max (1d, newScale));
	    }
	    
	    void OnPinched (object sender, PinchEventArgs e)
        {
	    }
	    
	    /// <summary>
	    /// Each double tap adds 1 to the scale (1, 2, 3, 4, 5). Once the scale has reached
	    /// maxScale, the next tap resets it to 1 and recentres the content.
	    /// </summary>
	    void OnDoubleTapped (object sender, MR.Gestures.TapEventArgs e)
        {
            if (Scale >= maxScale) {
                Scale = 1d;
            
                TranslationX = TranslationY = 0;
            } else {
                Scale += 1;
            }
	    }
	    
	    /// <summary>
	    /// Panning is throttled to one update per 25 ms, and the pan delta is scaled by the current
	    /// zoom.
	    /// </summary>
	    void OnPanning (object sender, PanEventArgs e)
        {
		    if ((DateTime.Now - lastPanTime) < TimeSpan.FromMilliseconds (25))
			    return;
            
		    lastPanTime = DateTime.Now;
		    // The limit is half of the extra width gained by zooming. For example, with Width 300,
		    // Scale 2 and Content.Width 300, the limit is 150, so TranslationX stays within -150
		    // to 150. At Scale 1 with equal widths the limit is 0, so no pan is possible.
		    var maxTranslationX = ((Width * Scale) - Content.Width) / 2d;
		    var maxTranslationY = ((Height * Scale) - Content.Height) / 2d;
            
		    var x = TranslationX + (e.DeltaDistance.X * Scale);
		    x = Math.Min (x, maxTranslationX);
		    TranslationX = Math.Max (x, -maxTranslationX);
            
		    var y = TranslationY + (e.DeltaDistance.Y * Scale);
		    y = Math.Min (y, maxTranslationY);
		    TranslationY = Math.Max (y, -maxTranslationY);		
	    }
    }
    
    public static class DoubleExtensions
    {
        /// <summary>
        /// Limits self to the range min to max. For example, 7.Clamp(1, 5) gives 5 and 0.Clamp(1,
        /// 5) gives 1; if min exceeds max, the result is max.
        /// </summary>
        public static double Clamp (this double self, double min, double max)
        {
            return Math.Min (max, Math.Max (self, min));
        }
    }
    
    /// <summary>
    /// Image that dims to half opacity while pressed and returns to full opacity on release, giving
    /// touch feedback.
    /// </summary>
    public class ToolbarImageButton : MR.Gestures.Image
    {
        public ToolbarImageButton (string imageName)
        {
            Source = ImageSource.FromFile (imageName);
            
            Down += delegate (object sender, DownUpEventArgs e ) {
                Opacity = 0.5;
            };
            
            // This handler is attached first, so Up handlers added later by pages run after it and
            // may set the opacity again, as ChildView's back and forward buttons do.
            Up += delegate (object sender, DownUpEventArgs e ) {
                Opacity = 1.0;
            };
        }
    }
    
    /// <summary>
    /// Text button whose text colour comes from Constants.ICONCOLOUR and whose background comes
    /// from the toolbar colour in the app settings.
    /// </summary>
    public class ToolbarTextButton : MR.Gestures.Button
    {
        public ToolbarTextButton (string text)
        {
            Text = text;
            TextColor = Constants.ICONCOLOUR;
            BackgroundColor = Util.ColorFromInt (AppContext.AppSettings.ToolbarColor);
        }
    }
}
