// Stand-in for Acr.UserDialogs: dialogs are not drawn; each one opened is kept in UserDialogs.Open
// until it is answered or closed, so a text screen (or a test) can show and answer it. Toasts are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Toast(ToastConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null);
        void ShowLoading(string title = null);
        void HideLoading();
        IDisposable ActionSheet(ActionSheetConfig config);
        IProgressDialog Progress(ProgressDialogConfig config);
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
    }

    /// <summary>An open dialog: its text, the choices it offers and the way to answer it.</summary>
    public class OpenDialog
    {
        private readonly Action<int, string> _answer;

        internal OpenDialog(string kind, string title, string message, IEnumerable<string> choices, Action<int, string> answer)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Choices = choices.ToList();
            _answer = answer;
        }

        /// <summary>confirm, prompt, actions, loading or progress.</summary>
        public string Kind { get; }
        public string Title { get; internal set; }
        public string Message { get; }
        public IReadOnlyList<string> Choices { get; }

        /// <summary>Picks choice <paramref name="choice"/> (0-based); a prompt takes its text too.</summary>
        public void Answer(int choice, string text = null)
        {
            // The dialog leaves Open before its answer runs, so an answer that opens a new dialog
            // finds this one already gone.
            UserDialogs.Close(this);
            _answer?.Invoke(choice, text);
        }
    }

    public class UserDialogs : IUserDialogs
    {
        private static readonly List<OpenDialog> _open = new List<OpenDialog>();

        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>The dialogs open now, oldest first.</summary>
        public static IReadOnlyList<OpenDialog> Open { get { lock (_open) return _open.ToList(); } }

        /// <summary>The toasts shown so far, oldest first.</summary>
        public static List<string> Toasts { get; } = new List<string>();

        /// <summary>Raised when a dialog opens or closes, or a toast is shown.</summary>
        public static event Action Changed;

        /// <summary>The activity dialogs would be drawn on; here they go to <see cref="Open"/>.</summary>
        public static void Init(object activity) { }

        internal static OpenDialog Show(OpenDialog dialog)
        {
            lock (_open) _open.Add(dialog);
            Changed?.Invoke();
            return dialog;
        }

        internal static void Close(OpenDialog dialog)
        {
            bool removed;
            lock (_open) removed = _open.Remove(dialog);
            if (removed)
                Changed?.Invoke();
        }

        public void Toast(ToastConfig config)
        {
            lock (Toasts) Toasts.Add(config.Message);
            Console.WriteLine("[toast] " + config.Message + (config.Action != null ? " [" + config.Action.Text + "]" : ""));
            Changed?.Invoke();
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            // Awaiting code resumes on its own, not inside the call to Answer or to the cancel
            // callback.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var dialog = Show(new OpenDialog("confirm", title, message, new[] { okText ?? "Ok", cancelText ?? "Cancel" },
                (choice, _) => tcs.TrySetResult(choice == 0)));
            cancelToken?.Register(() => { Close(dialog); tcs.TrySetResult(false); });
            return tcs.Task;
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            var tcs = new TaskCompletionSource<PromptResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            var dialog = Show(new OpenDialog("prompt", config.Title, config.Message, new[] { config.OkText, config.CancelText },
                (choice, text) =>
                {
                    // Unlike Acr.UserDialogs, where OnTextChanged runs as the user types and
                    // IsValid enables the OK button, here it runs once on the answered text, and a
                    // false IsValid turns the result into not Ok.
                    text = text ?? string.Empty;
                    var args = new PromptTextChangedArgs { Value = text };
                    config.OnTextChanged?.Invoke(args);
                    tcs.TrySetResult(new PromptResult(choice == 0 && args.IsValid, args.Value));
                }));
            cancelToken?.Register(() => { Close(dialog); tcs.TrySetResult(new PromptResult(false, string.Empty)); });
            return tcs.Task;
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null)
        {
            return PromptAsync(new PromptConfig {
                Message = message, Title = title, OkText = okText ?? "Ok", CancelText = cancelText ?? "Cancel", Placeholder = placeholder
            }, cancelToken);
        }

        private OpenDialog _loading;

        public void ShowLoading(string title = null)
        {
            HideLoading();
            _loading = Show(new OpenDialog("loading", title, null, new string[0], null));
        }

        public void HideLoading()
        {
            if (_loading != null)
                Close(_loading);
            _loading = null;
        }

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            var options = config.Options.ToList();
            var choices = options.Select(o => o.Text).ToList();
            if (config.DisplayCancel && config.Cancel != null)
                choices.Add(config.Cancel.Text);
            var dialog = Show(new OpenDialog("actions", config.Title, null, choices, (choice, _) =>
            {
                // Any index past the options, such as the Cancel entry appended last, runs
                // Cancel's action.
                var option = choice >= 0 && choice < options.Count ? options[choice] : config.Cancel;
                option?.Action?.Invoke();
            }));
            return new DisposableAction(() => Close(dialog));
        }

        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            var progress = new ProgressDialog(config);
            progress.Show();
            return progress;
        }

        private class ProgressDialog : IProgressDialog
        {
            private readonly ProgressDialogConfig _config;
            private OpenDialog _dialog;
            private string _title;

            public ProgressDialog(ProgressDialogConfig config)
            {
                _config = config;
                _title = config.Title;
            }

            public string Title
            {
                get { return _title; }
                set
                {
                    _title = value;
                    if (_dialog != null)
                    {
                        _dialog.Title = value;
                        Changed?.Invoke();
                    }
                }
            }

            public void Show()
            {
                if (_dialog != null)
                    return;
                var choices = _config.OnCancel != null ? new[] { _config.CancelText } : new string[0];
                _dialog = UserDialogs.Show(new OpenDialog("progress", _title, null, choices, (choice, _) =>
                {
                    _dialog = null;
                    _config.OnCancel?.Invoke();
                }));
            }

            public void Hide()
            {
                if (_dialog != null)
                    Close(_dialog);
                _dialog = null;
            }

            public void Dispose() { Hide(); }
        }
    }
}
