// Stand-in for MvvmCross 5's view presenters (MvvmCross.Core.Views). There are no views here: the text
// presenter is the screen. It keeps the shown view models in order, drives their view lifecycle as views
// would, prints the top one (properties, lists, commands, child screens and open dialogs, numbered) and
// runs typed commands on it, from a reader or from a caller such as a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace MvvmCross.Core.Views
{
    public interface IMvxViewPresenter
    {
        void Show(IMvxViewModel viewModel);
        void Close(IMvxViewModel viewModel);
    }

    /// <summary>
    /// Typed commands: <c>run C [L.K[.P] | text]</c> runs command C (number or name) with item K of list L,
    /// its property P, or a text as argument; <c>set P value</c>; <c>select L.K</c> toggles an item of a
    /// selectable list; <c>answer N [text]</c> answers the newest open dialog; <c>open S</c> shows a child screen;
    /// <c>more L</c> loads the next page of a list; <c>back</c> closes the top view model; <c>quit</c>.
    /// </summary>
    public class MvxTextPresenter : IMvxViewPresenter
    {
        private static readonly Regex ItemReference = new Regex(@"^(\S+)\.(\d+)(?:\.(\w+))?$");
        private readonly TextWriter _output;
        private readonly object _gate = new object();
        private readonly List<IMvxViewModel> _shown = new List<IMvxViewModel>();
        private readonly List<Running> _commands = new List<Running>();
        private readonly List<Running> _loads = new List<Running>();
        private int _navigating;
        private TaskCompletionSource<bool> _changed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>Follows the registered navigation service, so it knows when navigations are under way.</summary>
        public MvxTextPresenter(TextWriter output)
        {
            _output = output;
            UserDialogs.Changed += Signal;
            IMvxNavigationService navigation;
            if (!Mvx.TryResolve(out navigation))
                return;
            navigation.BeforeNavigate += (sender, args) => { Interlocked.Increment(ref _navigating); Signal(); };
            navigation.AfterNavigate += (sender, args) => { Interlocked.Decrement(ref _navigating); Signal(); };
        }

        public IMvxViewModel Top { get { lock (_gate) return _shown.LastOrDefault(); } }

        public void Show(IMvxViewModel viewModel)
        {
            var covered = Top;
            lock (_gate) _shown.Add(viewModel);
            if (covered != null)
            {
                covered.ViewDisappearing();
                covered.ViewDisappeared();
            }
            viewModel.ViewCreated();
            viewModel.ViewAppearing();
            if (viewModel is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += (sender, args) => Signal();
            foreach (var list in Lists(viewModel).Select(l => l.Value))
            {
                if (list is INotifyCollectionChanged observable)
                    observable.CollectionChanged += (sender, args) => Signal();
                // A shown list asks for its first page, as a list view does when laid out.
                if (list is ICollection collection && collection.Count == 0)
                    Track(_loads, Now(), LoadMore(list));
            }
            viewModel.ViewAppeared();
            Signal();
        }

        public void Close(IMvxViewModel viewModel)
        {
            bool wasTop;
            lock (_gate)
            {
                wasTop = _shown.LastOrDefault() == viewModel;
                if (!_shown.Remove(viewModel))
                    return;
            }
            // One that was covered has disappeared already, when it was covered.
            if (wasTop)
            {
                viewModel.ViewDisappearing();
                viewModel.ViewDisappeared();
            }
            viewModel.ViewDestroy();
            var uncovered = Top;
            if (wasTop && uncovered != null)
            {
                uncovered.ViewAppearing();
                uncovered.ViewAppeared();
            }
            Signal();
        }

        /// <summary>Completes once nothing is under way: no navigation, no page loading, and every command
        /// run has ended, or waits on a screen or dialog that was not there when it started.</summary>
        public async Task WhenIdle()
        {
            while (true)
            {
                Task changed;
                lock (_gate)
                {
                    if (IsIdle())
                        return;
                    changed = _changed.Task;
                }
                await changed;
            }
        }

        /// <summary>Completes on the next change of the screen, its lists or the open dialogs.</summary>
        public Task Changed()
        {
            lock (_gate) return _changed.Task;
        }

        /// <summary>Reads typed commands until <c>quit</c> or the end, printing the screen once each has settled.</summary>
        public async Task RunAsync(TextReader input)
        {
            string line;
            await WhenIdle();
            _output.Write(Describe());
            while ((line = await input.ReadLineAsync()) != null && line.Trim() != "quit")
            {
                try
                {
                    if (line.Trim().Length > 0)
                        Run(line);
                }
                catch (Exception e)
                {
                    _output.WriteLine("! " + e.Message);
                }
                await WhenIdle();
                _output.Write(Describe());
            }
        }

        /// <summary>Runs one typed command; the task is the command's own, which may wait on a dialog.</summary>
        public Task Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            var viewModel = Top;
            var before = Now();
            switch (parts[0])
            {
                case "run":
                    return Track(_commands, before, RunCommand(viewModel, rest));
                case "set":
                    var words = rest.Split(new[] { ' ' }, 2);
                    var property = Properties(viewModel).FirstOrDefault(p => p.Name.Equals(words[0], StringComparison.OrdinalIgnoreCase) && p.GetSetMethod() != null)
                        ?? throw new ArgumentException("No value here can be set as " + words[0]);
                    property.SetValue(viewModel, Parse(words.Length > 1 ? words[1] : string.Empty, property.PropertyType));
                    return Task.CompletedTask;
                case "select":
                    var reference = ItemReference.Match(rest);
                    var list = Find(Lists(viewModel), reference.Groups[1].Value);
                    var selected = (IList)list.GetType().GetProperty("SelectedItems")?.GetValue(list) ?? throw new ArgumentException("This list has no selection");
                    var item = Item(list, reference.Groups[2].Value);
                    if (selected.Contains(item))
                        selected.Remove(item);
                    else
                        selected.Add(item);
                    return Task.CompletedTask;
                case "answer":
                    var answer = rest.Split(new[] { ' ' }, 2);
                    var dialog = Dialogs().LastOrDefault() ?? throw new InvalidOperationException("No dialog is open");
                    dialog.Answer(int.Parse(answer[0]) - 1, answer.Length > 1 ? answer[1] : null);
                    return Task.CompletedTask;
                case "open":
                    Show(Find(Children(viewModel), rest));
                    return Task.CompletedTask;
                case "more":
                    return Track(_loads, before, LoadMore(Find(Lists(viewModel), rest)));
                case "back":
                    return Track(_commands, before, Mvx.Resolve<IMvxNavigationService>().Close(viewModel));
                default:
                    throw new ArgumentException("Unknown command " + parts[0] + ": run, set, select, answer, open, more, back or quit");
            }
        }

        /// <summary>The top view model as text: its values, numbered lists, child screens and commands, then the open dialogs.</summary>
        public string Describe()
        {
            var text = new StringBuilder();
            var viewModel = Top;
            if (viewModel != null)
            {
                text.AppendLine("== " + viewModel.GetType().Name + " ==");
                foreach (var property in Properties(viewModel).Where(p => Kind(p.PropertyType) == null))
                {
                    try
                    {
                        text.AppendLine($"{property.Name}: {Summary(property.GetValue(viewModel), 2)}");
                    }
                    catch (Exception)
                    {
                        // A value that can't be read yet is left out.
                    }
                }
                var number = 0;
                foreach (var list in Lists(viewModel))
                {
                    var items = Items(list.Value);
                    text.AppendLine($"[{++number}] {list.Key}: {items.Count} item(s)");
                    for (var i = 0; i < items.Count; i++)
                        text.AppendLine($"  {number}.{i + 1} {Summary(items[i], 2)}");
                }
                foreach (var child in Children(viewModel))
                    text.AppendLine($"open {child.Key}: {child.Value.GetType().Name}");
                number = 0;
                foreach (var command in Commands(viewModel))
                    text.AppendLine($"({++number}) {command.Key}" + (command.Value.CanExecute(null) ? string.Empty : " (off)"));
            }
            foreach (var dialog in UserDialogs.Open)
            {
                text.AppendLine($"! {dialog.Kind}: {dialog.Title} {dialog.Message}".TrimEnd());
                for (var i = 0; i < dialog.Choices.Count; i++)
                    text.AppendLine($"  answer {i + 1}: {dialog.Choices[i]}");
            }
            return text.ToString();
        }

        private bool IsIdle()
        {
            _commands.RemoveAll(r => r.Task.IsCompleted);
            _loads.RemoveAll(r => r.Task.IsCompleted);
            if (_navigating > 0 || _loads.Count > 0)
                return false;
            var dialogs = Dialogs().ToList();
            return _commands.All(r => _shown.Except(r.Shown).Any() || dialogs.Except(r.Dialogs).Any());
        }

        private void Signal()
        {
            TaskCompletionSource<bool> changed;
            lock (_gate)
            {
                changed = _changed;
                _changed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
            changed.TrySetResult(true);
        }

        /// <summary>What is on screen now, for work about to start.</summary>
        private Running Now()
        {
            lock (_gate) return new Running { Shown = _shown.ToList(), Dialogs = Dialogs().ToList() };
        }

        private Task Track(List<Running> work, Running before, Task task)
        {
            before.Task = task;
            lock (_gate) work.Add(before);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    _output.WriteLine("! " + t.Exception.GetBaseException().Message);
                Signal();
            }, TaskScheduler.Default);
            return task;
        }

        /// <summary>Work under way, with what was on screen when it started.</summary>
        private class Running
        {
            public Task Task;
            public List<IMvxViewModel> Shown;
            public List<OpenDialog> Dialogs;
        }

        /// <summary>The dialogs that wait for an answer (loading and progress only show).</summary>
        private static IEnumerable<OpenDialog> Dialogs()
        {
            return UserDialogs.Open.Where(d => d.Kind != "loading" && d.Kind != "progress");
        }

        private Task RunCommand(IMvxViewModel viewModel, string text)
        {
            var words = text.Split(new[] { ' ' }, 2);
            var command = Find(Commands(viewModel), words[0]);
            object parameter = null;
            if (words.Length > 1)
            {
                var reference = ItemReference.Match(words[1].Trim());
                var list = reference.Success ? Lookup(Lists(viewModel), reference.Groups[1].Value) : null;
                var type = command.GetType();
                parameter = list != null ? Item(list, reference.Groups[2].Value)
                    : Parse(words[1].Trim(), type.IsGenericType && type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : typeof(string));
                if (list != null && reference.Groups[3].Success)
                    parameter = (parameter.GetType().GetProperty(reference.Groups[3].Value, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                        ?? throw new ArgumentException("Item " + reference.Groups[2].Value + " has no " + reference.Groups[3].Value)).GetValue(parameter);
            }
            if (!command.CanExecute(parameter))
                throw new InvalidOperationException("The command " + words[0] + " can't run now");
            if (command is IMvxAsyncCommand asyncCommand)
                return asyncCommand.ExecuteAsync(parameter);
            command.Execute(parameter);
            return Task.CompletedTask;
        }

        private static Task LoadMore(object list)
        {
            return list.GetType().GetMethod("LoadMoreItemsAsync", Type.EmptyTypes)?.Invoke(list, null) as Task ?? Task.CompletedTask;
        }

        private static object Item(object list, string number)
        {
            var items = Items(list);
            var index = int.Parse(number) - 1;
            if (index < 0 || index >= items.Count)
                throw new ArgumentException("No item " + number + " in this list");
            return items[index];
        }

        private static List<object> Items(object list)
        {
            // A list filled by a load on another thread is read again if it changed under the reader.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return ((IEnumerable)list).Cast<object>().ToList();
                }
                catch (InvalidOperationException) when (attempt < 3)
                {
                }
            }
        }

        /// <summary>null for a plain value, else what the screen shows it as.</summary>
        private static string Kind(Type type)
        {
            if (typeof(ICommand).IsAssignableFrom(type))
                return "command";
            if (typeof(IMvxViewModel).IsAssignableFrom(type))
                return "child";
            if (type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type))
                return "list";
            if (typeof(IMvxLanguageBinder).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
                return "hidden";
            return null;
        }

        private static IEnumerable<PropertyInfo> Properties(object viewModel)
        {
            return viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);
        }

        private static List<KeyValuePair<string, T>> Values<T>(object viewModel, string kind)
        {
            return Properties(viewModel).Where(p => Kind(p.PropertyType) == kind)
                .Select(p => new KeyValuePair<string, T>(WithoutCommand(p.Name), (T)p.GetValue(viewModel)))
                .Where(p => p.Value != null).ToList();
        }

        private static List<KeyValuePair<string, object>> Lists(object viewModel) { return Values<object>(viewModel, "list"); }
        private static List<KeyValuePair<string, ICommand>> Commands(object viewModel) { return Values<ICommand>(viewModel, "command"); }
        /// <summary>The child screens: the view model's own view models (a platform's presenter may add those its views show).</summary>
        protected virtual List<KeyValuePair<string, IMvxViewModel>> Children(IMvxViewModel viewModel) { return Values<IMvxViewModel>(viewModel, "child"); }

        /// <summary>The entry numbered or named <paramref name="key"/> (a command's name may end in Command), or null.</summary>
        private static T Lookup<T>(IList<KeyValuePair<string, T>> entries, string key) where T : class
        {
            int number;
            if (int.TryParse(key, out number))
                return number >= 1 && number <= entries.Count ? entries[number - 1].Value : null;
            key = WithoutCommand(key);
            return entries.FirstOrDefault(e => e.Key.Equals(key, StringComparison.OrdinalIgnoreCase)).Value;
        }

        /// <summary>A command's name as the screen shows it: SaveCommand is Save.</summary>
        private static string WithoutCommand(string name)
        {
            return name.EndsWith("Command") ? name.Substring(0, name.Length - "Command".Length) : name;
        }

        private static T Find<T>(IList<KeyValuePair<string, T>> entries, string key) where T : class
        {
            return Lookup(entries, key) ?? throw new ArgumentException("Nothing here is called " + key);
        }

        /// <summary>A typed value: a view model type by name, an enum, a simple value, or an object built from
        /// a constructor taking as many words as the text holds.</summary>
        private static object Parse(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type == typeof(Type))
                return AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t => t.Name == text && typeof(IMvxViewModel).IsAssignableFrom(t))
                    ?? throw new ArgumentException("No view model is called " + text);
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            var words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == words.Length)
                ?? throw new ArgumentException($"A {type.Name} can't be made of \"{text}\"");
            return constructor.Invoke(constructor.GetParameters().Select((p, i) => Parse(words[i], p.ParameterType)).ToArray());
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>A value as text; an object shows its plain values and, to the given depth, its objects.</summary>
        private static string Summary(object value, int depth)
        {
            if (value == null)
                return "-";
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is DateTime || value is decimal || value is Uri || value is Guid)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            // A task's Result would wait for it (a screen opened for a result holds one).
            if (depth == 0 || value is IEnumerable || value is Task)
                return type.Name;
            var parts = Properties(value).Where(p => Kind(p.PropertyType) == null).Select(p =>
            {
                try
                {
                    var inner = p.GetValue(value);
                    return inner == null ? null : p.Name + ": " + Summary(inner, depth - 1);
                }
                catch (Exception)
                {
                    return null;
                }
            }).Where(p => p != null);
            return type.Name + " {" + string.Join(", ", parts) + "}";
        }
    }
}
