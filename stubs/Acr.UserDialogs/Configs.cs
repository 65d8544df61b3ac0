// Stand-in for Acr.UserDialogs: the configuration and result types the apps fill and read.
using System;
using System.Collections.Generic;
using System.Drawing;
using Splat;

namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }

        public string Message { get; set; }
        public Color? BackgroundColor { get; set; }
        public Color? MessageTextColor { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);
        public ToastAction Action { get; set; }
    }

    public class ToastAction
    {
        public string Text { get; set; }
        public Color? TextColor { get; set; }
        public Action Action { get; set; }
    }

    public class PromptTextChangedArgs
    {
        public string Value { get; set; }
        public bool IsValid { get; set; } = true;
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public string Placeholder { get; set; }
        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }

        public bool Ok { get; }
        public string Text { get; }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, IBitmap icon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = icon;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
        public IBitmap ItemIcon { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public bool UseBottomSheet { get; set; }
        public bool DisplayCancel { get; set; } = true;
        public ActionSheetOption Cancel { get; set; } = new ActionSheetOption("Cancel");
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig Add(string text, Action action = null, IBitmap icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }
    }

    public class ProgressDialogConfig
    {
        public string Title { get; set; } = "Loading";
        public bool IsDeterministic { get; set; }
        public string CancelText { get; set; }
        public Action OnCancel { get; set; }

        public ProgressDialogConfig SetTitle(string title) { Title = title; return this; }
        public ProgressDialogConfig SetIsDeterministic(bool isDeterministic) { IsDeterministic = isDeterministic; return this; }
        public ProgressDialogConfig SetCancel(string cancelText = null, Action onCancel = null)
        {
            CancelText = cancelText ?? "Cancel";
            OnCancel = onCancel;
            return this;
        }
    }

    public class DisposableAction : IDisposable
    {
        private Action _action;

        public DisposableAction(Action action) { _action = action; }

        public void Dispose()
        {
            _action?.Invoke();
            _action = null;
        }
    }
}
