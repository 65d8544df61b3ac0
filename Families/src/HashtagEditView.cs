/*
 * Edits the name and description of one hashtag, or of a new blank one when it is given null. Both
 * input fields are bound to the hashtag object, so typing changes that object directly. Saving
 * does not write to the database; it passes the hashtag back through the update delegate as a
 * rename and pops the page, and the caller stores it. Delete is offered only for an existing
 * hashtag in a writable database. It removes the hashtag's linkages and then its row, reports a
 * delete action and pops the page. Each change to the name rebuilds the top toolbar, so Save is
 * shown only while the name is not empty.
 */
using Families.Data;
using MR.Gestures;
using System;
using System.Text;
using Xamarin.Forms;

using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Families
{
    public class HashtagEditView : FamiliesContentPage
    {
        private Database db = AppContext.DB;
        private Hashtag hashtag;
        private UpdateDelegate update;
        /// <summary>
        /// True only when the constructor got null. It keeps the delete button off the bottom
        /// toolbar, because there is no stored row to delete.
        /// </summary>
        private bool adding;
        private const string helpTitle = "HashtagView";

        public HashtagEditView(Hashtag hashtag, UpdateDelegate update)
        {
            this.hashtag = hashtag;
            this.update = update;
            if (this.hashtag == null)
            {
                this.hashtag = new Hashtag();
                adding = true;
            }
            Title = SR.Get("Hashtag");
            // With this binding context, the "GroupName" and "GroupDesc" bindings set up in Layout
            // read from and write to this hashtag.
            BindingContext = this.hashtag;
            AddTopToolbarAndMenu();
            Layout();
        }

        private void AddTopToolbarAndMenu()
        {
            // AdjustUI calls this again after every name edit, so the items are cleared first;
            // otherwise Save and help would pile up.
            ToolbarItems.Clear();
            // Save appears only in a writable database and while the name has text. A new hashtag
            // therefore shows no Save until its first character is typed.
            if (!db.ReadOnly && !string.IsNullOrEmpty(hashtag.GroupName))
            {
                ToolbarItem tbSave = new ToolbarItem(SR.Get("Save"), null, Save);
                ToolbarItems.Add(tbSave);
            }
            AddHelp(helpTitle);
        }

        public override void Layout()
        {
            // Layout the name and description edit fields
            var heading = new Xamarin.Forms.Label()
            {
                Text = SR.Get("Hashtag"),
                TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1.0),
                FontAttributes = FontAttributes.Bold,
                FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label)),
            };
            CustomEntry entry = new CustomEntry()
            {
                Text = hashtag.GroupName,
                Margin = new Thickness(10, 0, 0, 0),
                WidthRequest = Util.GetDisplayWidth(this) - 40,
                TextColor = Color.Black,
                Capitalization = CapitalizationType.Sentences,
            };
            entry.SetBinding(Xamarin.Forms.Entry.TextProperty, "GroupName");
            // Typing in the name also rebuilds the top toolbar through AdjustUI, which adds or
            // drops Save as the name becomes non-empty or empty.
            entry.TextChanged += (sender, e) =>
            {
                // Limits the name to 50 characters by putting back the previous text. For example,
                // pasting 60 characters leaves the old name in place. The reverted text raises
                // TextChanged again, but it is within the limit.
                if (e.NewTextValue != null && e.NewTextValue.Length > 50)
                    entry.Text = e.OldTextValue;
                AdjustUI();
            };
            var titleView = new Xamarin.Forms.StackLayout()
            {
                Padding = new Thickness(10, 2, 0, 5),
                Orientation = StackOrientation.Vertical
            };
            titleView.Children.Add(heading);
            titleView.Children.Add(entry);

            heading = new Xamarin.Forms.Label()
            {
                Text = SR.Get("Description"),
                TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1.0),
                FontAttributes = FontAttributes.Bold,
                FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label)),
            };
            CustomEditor editor = new CustomEditor()
            {
                Text = hashtag.GroupDesc,
                Margin = new Thickness(10, 0, 0, 0),
                WidthRequest = Util.GetDisplayWidth(this) - 40,
                HeightRequest = 120,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                Capitalization = CapitalizationType.Sentences,
            };
            editor.SetBinding(Xamarin.Forms.Editor.TextProperty, "GroupDesc");
            editor.TextChanged += (sender, e) =>
            {
                // Limits the description to 255 characters in the same way, putting back the
                // previous text when an edit goes over.
                if (e.NewTextValue != null && e.NewTextValue.Length > 255)
                    editor.Text = e.OldTextValue;
            };
            var descView = new Xamarin.Forms.StackLayout()
            {
                Padding = new Thickness(10, 2, 0, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            descView.Children.Add(heading);
            descView.Children.Add(editor);

            var layout = new Xamarin.Forms.StackLayout()
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            layout.Children.Add(titleView);
            layout.Children.Add(descView);

            toolbar = AddBottomToolbar(this);
            // The bottom toolbar joins the page only when it holds anything, such as the delete
            // button.
            if (toolbar.Children.Count > 0)
                layout.Children.Add(toolbar);

            Content = layout;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Rebuilds the page only when the given size disagrees with the stored orientation,
            // for example a width greater than the height while portrait is recorded. The new size
            // is handed to DeviceInfo before Layout runs again.
            if ((DeviceInfo.IsOrientationPortrait() && width > height) || (!DeviceInfo.IsOrientationPortrait() && width < height))
            {
                DeviceInfo.SetSize(width, height);
                Layout();
            }
        }

        public Xamarin.Forms.StackLayout AddBottomToolbar(Xamarin.Forms.ContentPage page)
        {
            toolbar = Util.BottomToolbar(this);
            // Delete is offered only for an existing hashtag in a writable database.
            if (!db.ReadOnly && !adding)
            {
                var tbDelete = new ToolbarImageButton("trash") { HorizontalOptions = LayoutOptions.EndAndExpand };
                tbDelete.Up += async (object sender, DownUpEventArgs e) =>
                {
                    await DeleteHashtag();
                };
                toolbar.Children.Add(tbDelete);
                toolbar.Children.Add(new Xamarin.Forms.Label());
            }
            return toolbar;
        }

        private async Task DeleteHashtag()
        {
            var msg = new StringBuilder();
            // The number of references is shown in the confirmation text before "Delete?", and
            // only when it is above zero.
            int count = db.GetHashtagReferenceCount(hashtag);
            if (count > 0)
            {
                msg.Append(SR.Get("References") + ": " + count.ToString() + "\n");
            }
            msg.Append(SR.Get("Delete") + "?");
            if (!await DisplayAlert(hashtag.GroupName, msg.ToString(), SR.Get("Yes"), SR.Get("No")))
                return;
            // Linkages are removed by IDGP first, then the hashtag row itself.
            db.DeleteHashtagLinkages(hashtag.IDGP);
            db.Delete(hashtag);
            // For HashtagListView this delegate removes the table cell and reloads the list.
            update(hashtag, UpdateType.Delete);
            await Navigation.PopAsync();
        }

        private void Save()
        {
            // Returns without any feedback while the name is empty. A new hashtag is also reported
            // as a rename; the list page's add handler ignores the action and inserts a row
            // itself.
            if (string.IsNullOrEmpty(hashtag.GroupName))
                return;
            if (update != null)
            {
                update(hashtag, UpdateType.Rename);
            }
            Navigation.PopAsync();
        }

        private void Cancel()
        {
            Navigation.PopAsync();
        }

        private void AdjustUI()
        {
            AddTopToolbarAndMenu();
        }
    }
}
