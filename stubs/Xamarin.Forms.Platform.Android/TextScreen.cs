// Stand-in for the screen the Android platform draws the application on: the screen is text.
// It prints the page on top (its title, toolbar items, each visible element, list and table
// rows, then open dialogs), numbering what can be used, and takes typed commands where a user
// would touch. It runs on the main thread and runs the main looper until the app is idle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Android.OS;
using Android.Widget;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class TextScreen : IDisposable
    {
        public const string Commands = "commands: tap N (or N) | long N | type N TEXT | actions N | answer K [TEXT] | back | quit | help";

        private static readonly string[] Gestures = { "Down", "Up", "Tapping", "Tapped", "LongPressing", "LongPressed" };

        private readonly Application application;
        private readonly object subscriber = new object();
        private readonly List<Dialog> dialogs = new List<Dialog>();
        private readonly List<Target> targets = new List<Target>();
        private bool rendered;

        /// <summary>Shows the application and answers its alerts, action sheets and prompts.</summary>
        public TextScreen(Application application)
        {
            this.application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
                dialogs.Add(new Dialog(a.Title, a.Message, a.Accept == null ? new[] { a.Cancel } : new[] { a.Accept, a.Cancel },
                    (choice, text) => a.SetResult(a.Accept != null && choice == 0))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
            {
                var choices = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }).Where(c => c != null).ToList();
                dialogs.Add(new Dialog(a.Title, null, choices, (choice, text) => a.SetResult(choice < 0 ? a.Cancel : choices[choice])));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, a) =>
                dialogs.Add(new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel },
                    (choice, text) => a.SetResult(choice == 0 ? text ?? a.InitialValue ?? "" : null))));
        }

        /// <summary>Set by quit, or by back on the first page, which closes the app.</summary>
        public bool Quit { get; private set; }

        /// <summary>How long the main looper must stay without work for the app to count as idle.</summary>
        private const int QuietMilliseconds = 50;

        /// <summary>Shows the screen, then runs each line read as a command until quit or the end of the input.</summary>
        public void Run(TextReader input, TextWriter output)
        {
            output.Write(Render());
            string line;
            while (!Quit && (line = input.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    output.WriteLine("> " + line);
                try
                {
                    output.Write(Execute(line));
                }
                catch (Exception e)
                {
                    output.WriteLine("! " + e);
                }
            }
        }

        /// <summary>Runs one command, then returns what it said and the screen the app shows after it.</summary>
        public string Execute(string command)
        {
            if (!rendered)
                Render();
            // VERB [N [TEXT]], or N alone for tap N; TEXT is all that follows N and one space.
            var line = (command ?? "").TrimStart();
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).TrimStart();
            int number;
            if (int.TryParse(verb, out number))
            {
                rest = line;
                verb = "tap";
            }
            space = rest.IndexOf(' ');
            if (!int.TryParse(space < 0 ? rest : rest.Substring(0, space), out number))
                number = -1;
            var text = space < 0 ? null : rest.Substring(space + 1);
            var target = number > 0 && number <= targets.Count ? targets[number - 1] : null;
            string said = null;
            rendered = false;
            switch (verb)
            {
                case "quit":
                case "q":
                    Quit = true;
                    return "";
                case "back":
                case "b":
                    said = Back();
                    break;
                case "answer":
                    var dialog = AllDialogs().LastOrDefault();
                    if (dialog == null || number < 1 || number > dialog.Choices.Count)
                        said = "? no such answer";
                    else
                    {
                        dialogs.Remove(dialog);
                        dialog.Answer(number - 1, text);
                    }
                    break;
                case "tap":
                case "t":
                    said = target == null ? "? no item " + number : Tap(target);
                    break;
                case "long":
                case "long-press":
                case "l":
                    said = target == null ? "? no item " + number : LongPress(target);
                    break;
                case "type":
                    said = target == null ? "? no item " + number : Type(target.Item, text ?? "");
                    break;
                case "actions":
                case "a":
                    said = target?.Item is Cell cell && cell.ContextActions.Count > 0 ? ShowActions(cell) : "? no actions for " + number;
                    break;
                default:
                    said = Commands;
                    break;
            }
            return (said != null ? said + System.Environment.NewLine : "") + (Quit ? "" : Render());
        }

        /// <summary>Runs the main looper until the app is idle, then returns the screen as text.</summary>
        public string Render()
        {
            Settle();
            targets.Clear();
            rendered = true;
            var text = new StringBuilder();
            var page = TopPage();
            text.AppendLine("== " + page?.Title + (PopupNavigation.Instance.PopupStack.Count > 0 ? " (popup)" : "") + " ==");
            if (page != null && page.ToolbarItems.Count > 0)
                text.AppendLine("toolbar: " + string.Join("  ", page.ToolbarItems.Select(item =>
                    Number(new Target(item)) + (string.IsNullOrEmpty(item.Text) ? Name(item.IconImageSource) : item.Text))));
            if (page is ContentPage content && content.Content != null)
                Write(text, content.Content, "");
            foreach (var dialog in AllDialogs())
            {
                text.AppendLine("-- " + string.Join(": ", new[] { dialog.Title, dialog.Message }.Where(t => !string.IsNullOrEmpty(t))));
                text.AppendLine("   " + string.Join("  ", dialog.Choices.Select((choice, i) => "(answer " + (i + 1) + ") " + choice)));
            }
            return text.ToString();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
        }

        /// <summary>
        /// Raises the gesture event named <paramref name="gesture"/> that a gesture library's element
        /// declares (an event outside Xamarin.Forms), with new arguments of the type its handlers take;
        /// nothing happens when the element has no such event.
        /// </summary>
        private static void Raise(BindableObject element, string gesture)
        {
            var field = GestureField(element, gesture);
            if (field == null)
                return;
            var handler = (Delegate)field.GetValue(element);
            try
            {
                handler?.DynamicInvoke(element, field.FieldType.IsGenericType ? Activator.CreateInstance(field.FieldType.GetGenericArguments()[0]) : EventArgs.Empty);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static FieldInfo GestureField(BindableObject element, string gesture)
        {
            for (var type = element.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
            {
                var field = type.GetField(gesture, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                    return field;
            }
            return null;
        }

        private static bool HasGestures(BindableObject element)
        {
            return Gestures.Any(gesture => GestureField(element, gesture)?.GetValue(element) != null);
        }

        private static void RaiseAll(BindableObject element, params string[] gestures)
        {
            foreach (var gesture in gestures)
                Raise(element, gesture);
        }

        /// <summary>
        /// Runs queued work until none comes for QuietMilliseconds and no progress dialog is open (the
        /// app works in the background behind it, and its user waits); pages get their platform, so
        /// their alerts are sent.
        /// </summary>
        private void Settle()
        {
            if (!Looper.MainLooper.IsCurrentThread)
                throw new InvalidOperationException("The screen runs on the main looper's thread");
            do
            {
                do
                    Looper.MainLooper.RunPending();
                while (EnablePages());
            }
            while (Looper.MainLooper.WaitForWork(QuietMilliseconds) || UserDialogs.Open.Any(d => d.Kind == "progress"));
        }

        private IEnumerable<Page> Pages()
        {
            var roots = new[] { application.MainPage }.Concat(application.MainPage?.Navigation.ModalStack ?? new Page[0]).Concat(PopupNavigation.Instance.PopupStack);
            return roots.Where(p => p != null).SelectMany(p => new[] { p }.Concat(p is NavigationPage n ? n.Navigation.NavigationStack : new Page[0]));
        }

        private bool EnablePages()
        {
            var pages = Pages().Where(p => !p.IsPlatformEnabled).ToList();
            foreach (var page in pages)
            {
                page.IsPlatformEnabled = true;
                // A page shown on the device gets the screen's size (its children get no size of their own).
                if (page.Width <= 0)
                    page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            }
            return pages.Count > 0;
        }

        /// <summary>The page shown: the top popup, else the activity's page on screen.</summary>
        public Page TopPage()
        {
            return PopupNavigation.Instance.PopupStack.LastOrDefault() ?? FormsAppCompatActivity.TopPage(application);
        }

        /// <summary>The open dialogs, the one to answer last: Acr's, then the alerts and the screen's own choosers.</summary>
        private List<Dialog> AllDialogs()
        {
            return UserDialogs.Open.Select(d => new Dialog(d.Title, d.Message, d.Choices, (choice, text) => d.Answer(choice < 0 ? d.Choices.Count - 1 : choice, text)))
                .Concat(dialogs).ToList();
        }

        /// <summary>Android's back key: it closes a dialog, else the page handles it, else the top popup, modal or page goes.</summary>
        private string Back()
        {
            var dialog = AllDialogs().LastOrDefault(d => d.Choices.Count > 0);
            if (dialog != null)
            {
                dialogs.Remove(dialog);
                dialog.Answer(-1, null);
                return null;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return null;
            }
            var modal = application.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    application.MainPage.Navigation.PopModalAsync();
                return null;
            }
            if (application.MainPage.SendBackButtonPressed())
                return null;
            Quit = true;
            return "(the app closes)";
        }

        private string Tap(Target target)
        {
            if (target.Tap != null)
            {
                if (target.Item is SwitchCell switchCell)
                    switchCell.On = !switchCell.On;
                target.Tap();
                RaiseAll((Cell)target.Item, "Tapping", "Tapped");
                return null;
            }
            switch (target.Item)
            {
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case Switch control:
                    control.IsToggled = !control.IsToggled;
                    return null;
                case Picker picker:
                    dialogs.Add(new Dialog(picker.Title, null, picker.Items.ToList(), (choice, text) => { if (choice >= 0) picker.SelectedIndex = choice; }));
                    return null;
                case InputView _:
                case DatePicker _:
                case NativeViewWrapper _:
                    // Here a tap only points to the type command, whereas on Android a tap focuses
                    // a text field and a date picker opens a date dialog.
                    return "(type " + (targets.IndexOf(target) + 1) + " TEXT to enter text)";
            }
            var view = (View)target.Item;
            var button = view as IButtonController;
            button?.SendPressed();
            RaiseAll(view, "Down");
            button?.SendReleased();
            RaiseAll(view, "Up", "Tapping", "Tapped");
            button?.SendClicked();
            // Every tap recognizer fires on this one tap, whatever its NumberOfTapsRequired,
            // unlike Xamarin.Forms on Android, which fires a recognizer only after that many taps.
            foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                recognizer.SendTapped(view);
            return null;
        }

        private string LongPress(Target target)
        {
            target.LongPress?.Invoke();
            RaiseAll((BindableObject)target.Item, "Down", "LongPressing", "LongPressed", "Up");
            return target.Item is Cell cell && cell.ContextActions.Count > 0 ? ShowActions(cell) : null;
        }

        /// <summary>Shows a row's context actions as a choice, as Android's context menu does.</summary>
        private string ShowActions(Cell cell)
        {
            var actions = cell.ContextActions.ToList();
            dialogs.Add(new Dialog(null, null, actions.Select(a => a.Text).ToList(), (choice, text) =>
            {
                if (choice >= 0)
                    ((IMenuItemController)actions[choice]).Activate();
            }));
            return null;
        }

        /// <summary>Types text into a field, as a user does: it gets the focus, takes the text, completes and loses the focus.</summary>
        private static string Type(object item, string text)
        {
            if (item is NativeViewWrapper wrapper && wrapper.NativeView is EditText edit)
            {
                edit.Text = text;
                return null;
            }
            var element = item as VisualElement;
            if (!(item is InputView || item is DatePicker || item is EntryCell))
                return "? not a text field";
            ((IElementController)element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            switch (item)
            {
                case DatePicker picker:
                    DateTime date;
                    if (!DateTime.TryParse(text, out date))
                        return "? not a date: " + text;
                    picker.Date = date;
                    break;
                case EntryCell cell:
                    cell.Text = text;
                    ((IEntryCellController)cell).SendCompleted();
                    break;
                case SearchBar bar:
                    bar.Text = text;
                    ((ISearchBarController)bar).OnSearchButtonPressed();
                    break;
                case Entry entry:
                    entry.Text = text;
                    ((IEntryController)entry).SendCompleted();
                    break;
                case Editor editor:
                    editor.Text = text;
                    ((IEditorController)editor).SendCompleted();
                    break;
                default:
                    ((InputView)item).Text = text;
                    break;
            }
            ((IElementController)element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            return null;
        }

        private string Number(Target target)
        {
            targets.Add(target);
            return "[" + targets.Count + "] ";
        }

        private static bool Shown(Element element)
        {
            return !(element is VisualElement visual) || visual.IsVisible;
        }

        private static bool Usable(Element element)
        {
            var visual = element as VisualElement;
            if (visual == null || !visual.IsEnabled)
                return false;
            return element is Button || element is InputView || element is Switch || element is Picker || element is DatePicker
                || element is NativeViewWrapper wrapper && wrapper.NativeView is EditText
                || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || HasGestures(element);
        }

        private static IEnumerable<Element> Children(Element element)
        {
            if (element is Grid grid)
                return grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
            return ((IElementController)element).LogicalChildren;
        }

        /// <summary>
        /// Writes an element: a list or table row by row, a usable element on a numbered line with its
        /// text and then its own usable parts, a row of text on one line, a layout child by child.
        /// </summary>
        private void Write(StringBuilder text, Element element, string indent)
        {
            if (!Shown(element))
                return;
            if (element is ListView list)
                WriteList(text, list, indent);
            else if (element is TableView table)
                WriteTable(text, table, indent);
            else if (Usable(element))
            {
                text.AppendLine(indent + Number(new Target(element)) + Describe(element));
                WriteUsable(text, element, indent + "  ");
            }
            else if (!Children(element).Any() || element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal && !HasUsable(element))
            {
                var line = Describe(element);
                if (line.Length > 0)
                    text.AppendLine(indent + line);
            }
            else
                foreach (var child in Children(element).ToList())
                    Write(text, child, indent);
        }

        private void WriteUsable(StringBuilder text, Element element, string indent)
        {
            foreach (var child in Children(element).Where(Shown).ToList())
                if (Usable(child) || child is ListView || child is TableView)
                    Write(text, child, indent);
                else
                    WriteUsable(text, child, indent);
        }

        private static bool HasUsable(Element element)
        {
            return Children(element).Any(child => Shown(child) && (Usable(child) || child is ListView || child is TableView || HasUsable(child)));
        }

        private void WriteList(StringBuilder text, ListView list, string indent)
        {
            if (list.Header is View header)
                Write(text, header, indent);
            ITemplatedItemsList<Cell> items = list.TemplatedItems;
            for (int i = 0; i < items.Count; i++)
            {
                int index = i;
                if (!list.IsGroupingEnabled)
                {
                    WriteRow(text, items[i], indent, new Target(items[i]) { Tap = () => list.NotifyRowTapped(index, items[index]) });
                    continue;
                }
                var group = items.GetGroup(i);
                text.AppendLine(indent + "-- " + Describe(group.HeaderContent));
                for (int j = 0; j < group.Count; j++)
                {
                    int row = j;
                    WriteRow(text, group[j], indent + "  ", new Target(group[j]) { Tap = () => list.NotifyRowTapped(index, row, group[row]) });
                }
            }
            if (list.Footer is View footer)
                Write(text, footer, indent);
        }

        private void WriteTable(StringBuilder text, TableView table, string indent)
        {
            var model = ((ITableViewController)table).Model;
            for (int i = 0; i < model.GetSectionCount(); i++)
            {
                if (!string.IsNullOrEmpty(model.GetSectionTitle(i)))
                    text.AppendLine(indent + "-- " + model.GetSectionTitle(i));
                for (int j = 0; j < model.GetRowCount(i); j++)
                {
                    int section = i, row = j;
                    WriteRow(text, model.GetCell(i, j), indent + "  ",
                        new Target(model.GetCell(i, j)) { Tap = () => model.RowSelected(section, row), LongPress = () => model.RowLongPressed(section, row) });
                }
            }
        }

        private void WriteRow(StringBuilder text, Cell cell, string indent, Target target)
        {
            var line = cell.IsEnabled ? Number(target) : "";
            text.AppendLine(indent + line + Describe(cell) + (cell.ContextActions.Count > 0 ? " (actions)" : ""));
            if (cell is ViewCell viewCell && viewCell.View != null)
            {
                if (Usable(viewCell.View))
                    Write(text, viewCell.View, indent + "  ");
                else
                    WriteUsable(text, viewCell.View, indent + "  ");
            }
        }

        /// <summary>An element's text: its own, or that of its parts that are not used on their own, joined.</summary>
        private static string Describe(Element element)
        {
            switch (element)
            {
                case null:
                    return "";
                case Label label:
                    return label.Text ?? label.FormattedText?.ToString() ?? "";
                case Button button:
                    return string.IsNullOrEmpty(button.Text) ? Name(button.ImageSource) : button.Text;
                case Image image:
                    return Usable(image) ? Name(image.Source) : "";
                case InputView input:
                    return Field(input.Text, input.Placeholder);
                case Switch control:
                    return control.IsToggled ? "(on)" : "(off)";
                case Picker picker:
                    return Join(picker.Title, "<" + picker.SelectedItem + ">");
                case DatePicker picker:
                    return "<" + picker.Date.ToString(picker.Format) + ">";
                case WebView web:
                    return WebText(web.Source);
                case NativeViewWrapper wrapper:
                    return wrapper.NativeView is EditText edit ? Field(edit.Text, null) : (wrapper.NativeView as TextView)?.Text ?? "";
                case TextCell cell:
                    return Join(cell.Text, cell.Detail);
                case SwitchCell cell:
                    return Join(cell.Text, cell.On ? "(on)" : "(off)");
                case EntryCell cell:
                    return Join(cell.Label, Field(cell.Text, cell.Placeholder));
            }
            return Join(Children(element).Where(child => Shown(child) && !Usable(child)).Select(Describe).ToArray());
        }

        private static string Join(params string[] parts)
        {
            return string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }

        private static string Field(string text, string placeholder)
        {
            return "\"" + text + "\"" + (string.IsNullOrEmpty(placeholder) ? "" : " (" + placeholder + ")");
        }

        private static string Name(ImageSource source)
        {
            return source is FileImageSource file ? "(" + Path.GetFileNameWithoutExtension(file.File) + ")" : source != null ? "(image)" : "";
        }

        /// <summary>A web page's text: lines at its line and block breaks, tags left out.</summary>
        private static string WebText(WebViewSource source)
        {
            // The address is not fetched and only the address is shown, whereas Android's WebView
            // loads and draws the page.
            if (source is UrlWebViewSource url)
                return "(web page " + url.Url + ")";
            var html = (source as HtmlWebViewSource)?.Html ?? "";
            html = Regex.Replace(html, @"<(style|script|title)\b.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            html = Regex.Replace(html, @"<br\s*/?>|</(p|tr|h\d|div|li|table)>", "\n", RegexOptions.IgnoreCase);
            html = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), @"[ \t]+", " "));
            return string.Join(System.Environment.NewLine, html.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        /// <summary>What a number stands for: an element, a toolbar item or a row (which knows how it is tapped).</summary>
        private sealed class Target
        {
            public Target(object item) { Item = item; }

            public object Item { get; }
            public Action Tap { get; set; }
            public Action LongPress { get; set; }
        }

        private sealed class Dialog
        {
            public Dialog(string title, string message, IReadOnlyList<string> choices, Action<int, string> answer)
            {
                Title = title;
                Message = message;
                Choices = choices;
                Answer = answer;
            }

            public string Title { get; }
            public string Message { get; }
            public IReadOnlyList<string> Choices { get; }

            /// <summary>Picks a choice (0-based; -1 dismisses the dialog), with the text typed into a prompt.</summary>
            public Action<int, string> Answer { get; }
        }
    }
}
