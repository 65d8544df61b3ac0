using System;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Families.Data;
using Families.Droid;
using static Families.Util;


namespace Families
{
    public class EditorView : FamiliesContentPage
    {
        string text;
        bool web;
        CapitalizationType capitalization;
        int minLength;
        int maxLength;
        int id;
        Database.IdType idType;
        UpdateTextDelegate update;
        bool editing;
        CustomEditor editor; 
        Database db = AppContext.DB;
        WebView webView;
        bool withSources;
        ToolbarItem editSaveButton;
        Android.Widget.EditText editText;
        string changedText;
        string helpTitle = "EditorView";

        public EditorView(string title, string text, bool web, CapitalizationType capitalization, int minLength,
            int maxLength, UpdateTextDelegate update)
        {
            this.text = text == null ? "" : text;
            this.web = web;
            this.capitalization = capitalization;
            this.minLength = minLength;
            this.maxLength = maxLength;
            this.update = update;
            Title = title;
            editing = update != null && string.IsNullOrEmpty(text);
            withSources = false;
            Layout();
            AddTopToolbarAndMenu();
        }

        public EditorView(string title, string text, int id, Database.IdType idType, UpdateTextDelegate update)
        {
            this.text = text == null ? "" : text;
            web = true;
            capitalization = CapitalizationType.Sentences;
            maxLength = 0;
            this.id = id;
            this.idType = idType;
            this.update = update;
            Title = title;
            editing = update != null && string.IsNullOrEmpty(text);
            withSources = true;
            Layout();
            AddTopToolbarAndMenu();
        }

        public override void Layout()
        {
            bool canEdit = db == null || !db.ReadOnly;
            Grid grid = new Grid
                { Margin = GetOuterLayoutMargin() };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            if (withSources)
            {
                grid.RowDefinitions.Add(new RowDefinition {Height= new GridLength(1) });
                grid.RowDefinitions.Add(new RowDefinition {Height = 44 });
            }
            ScrollView view = new ScrollView();
            if (editing)
            {
                changedText = text;
                var inputTypes = InputTypes.ClassText | InputTypes.TextFlagMultiLine | InputTypes.TextFlagNoSuggestions;
                if (capitalization == CapitalizationType.AllCharacters)
                    inputTypes |= InputTypes.TextFlagCapCharacters;
                else if (capitalization == CapitalizationType.Sentences)
                    inputTypes |= InputTypes.TextFlagCapSentences;
                else if (capitalization == CapitalizationType.Words)
                    inputTypes |= InputTypes.TextFlagCapWords;
                editText = new Android.Widget.EditText(MainActivity.Instance) { Text = text, Gravity = Android.Views.GravityFlags.Top, InputType = inputTypes };
                editText.TextChanged += (sender, e) =>
                {
                    if (maxLength > 0 && e.Text.ToString().Length > maxLength)
                        editText.Text = changedText;
                    AddTopToolbarAndMenu();
                    changedText = editText.Text;
                };
                view.Content = editText.ToView();
                grid.Children.Add(view, 0, 0);
            }
            else if (!web)
            {
                editor = new CustomEditor
                {
                    Text = text, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                    Capitalization = capitalization, ReadOnly = true
                };
                view.Content = editor;
                grid.Children.Add(view, 0, 0);
            }
            else
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                foreach (char ch in text)
                {
                    if (ch == '\n')
                        builder.Append("<br>");
                    else
                        builder.Append(ch);
                }
        
                string html =
                    $@"<html><meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/><head><style type=""text/css"">body {{font-family: ""helvetica""; font-size: medium;}}</style></head><body>{builder.ToString()}</body></html>";
                webView = new WebView { Source = new HtmlWebViewSource { Html = html }, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                grid.Children.Add(webView, 0, 0);
            }
            if (withSources)
            {
                var sources = db.GetDetailSources(id, idType);
                var sourcesLayout = new MR.Gestures.StackLayout { Padding = new Thickness(10, 0, 4, 0), HeightRequest = 44, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
                StackLayout line = new StackLayout { HeightRequest = 1, BackgroundColor = Color.Gray };
                sourcesLayout.Children.Add(new Label { Text = SR.Get("Sources"), TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1), FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
                sourcesLayout.Children.Add(new Label { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand });
                if (sources.Count > 0)
                {
                    sourcesLayout.Children.Add(new Label { Text = sources.Count.ToString(), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, HeightRequest = 20, WidthRequest = GetBadgeWidth(sources.Count, 20), TextColor = Color.White, BackgroundColor = Color.Gray, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
                    sourcesLayout.Tapping += (a, c) =>
                    {
                        sourcesLayout.BackgroundColor = Color.FromHex("#DCDCDC");
                        Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
                        {
                            sourcesLayout.BackgroundColor = Color.Transparent;
                            return false;
                        });
                    };
                }
                if (canEdit || sources.Count > 0)
                {
                    sourcesLayout.Children.Add(new ToolbarImageButton("forward")
                        { HorizontalOptions = LayoutOptions.End, HeightRequest = 16 });
                    sourcesLayout.Tapped += async (a, c) =>
                    {
                        var person = db.GetPerson(id);
                        await PushPageAsync(new DetailSourceListView(person.ToString(false), id, (int)idType,
                            false, delegate { Layout(); }));
                    };
                }
                grid.Children.Add(line, 0, 1);
                grid.Children.Add(sourcesLayout, 0, 2);
            }
            Content = grid; 
        }

        private void AddTopToolbarAndMenu()
        {
            ToolbarItems.Clear();
            int length;
            if (editing)
                length = editText.Text.Length;
            else if (web)
                length = 255;
            else
                length = editor.Text.Length;
            bool addEdit = (!editing || (editing && length >= minLength)) && update != null;
            if (db != null && !db.ReadOnly && addEdit)
            {
                editSaveButton = new ToolbarItem(editing ? SR.Get("Save") : SR.Get("Edit"), null,
                    () =>
                    {
                        if (editing)
                        {
                            if (editText.Text != text)
                            {
                                update(editText.Text);
                                text = editText.Text;
                            }
                            editSaveButton.Text = SR.Get("Edit");
                            editing = false;
                        }
                        else
                        {
                            editSaveButton.Text= SR.Get("Save");
                            editing = true;
                        }
                        Layout();
                    });
                editSaveButton.Order = ToolbarItemOrder.Primary;
                ToolbarItems.Add(editSaveButton);
            }
            
            if (db != null)
                AddHelp(helpTitle);
        }
    }

    public class CustomEditor : Editor
    {
        public CapitalizationType Capitalization { get; set; }
        public bool ReadOnly { get; set; }

        public CustomEditor()
        {
            TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            InvalidateMeasure();
        }
    }

    public static class TaskUtils
    {
        public static Task<T> TaskFromResult<T>(T result)
        {
            var tcs = new TaskCompletionSource<T>();

            tcs.SetResult(result);

            return tcs.Task;
        }
    }
}
