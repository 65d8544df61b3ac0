/*
 * Shows alerts, custom dialog fragments and bottom sheets on the current top activity. Custom
 * dialogs and bottom sheets are found by reflection among the types in the Families.Droid.Views
 * namespace of this assembly, then paired with a view model built by the MvvmCross container.
 * Alert and custom dialog methods return tasks that complete when the user acts or the dialog is
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Families.Core.Models;
using Families.Core.Services.Dialog;
using Families.Core.ViewModels;
using Families.Droid.Views;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Support.Design;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.IoC;
using System.Threading;
using Acr.UserDialogs;

namespace Families.Droid.Services
{
    internal class DroidDialogService : IDialogService
    {
        public Task ShowAlertAsync(string message)
        {
            // The returned task completes when the neutral button is tapped or the alert is cancelled.
            var tcs = new TaskCompletionSource<object>();

            var builder = new Android.Support.V7.App.AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            builder.SetMessage(message);
            // SetResult is used here because the button is the first completion path; a later
            // cancel event uses TrySetResult and so does not throw.
            builder.SetNeutralButton("ok", (sender, args) => { tcs.SetResult(null); });
            var dialog = builder.Create();
            dialog.CancelEvent += (sender, args) => { tcs.TrySetResult(null); };
            dialog.Show();
            return tcs.Task;
        }

        public Task ShowCustomDialogAsync<T, TI>(TI payload, CancellationToken? cancelToken = null)
            where T : AbstractDialogViewModelbase<TI>
            where TI : DialogPayload
        {
            var config = new DialogConfiguration<TI>(payload);
            var tcs = new TaskCompletionSource<object>();
            // The first action completes the task; later actions are ignored by TrySetResult.
            config.OnAction = x => { tcs.TrySetResult(null); };
            var disposable = ShowCustomDialog<T, TI>(config);
            // With no token, registration is null and the task completes only through OnAction.
            var registration = cancelToken?.Register(() => Cancel(disposable, tcs));
            // Removes the cancellation callback once the task ends by any path, so the token no
            // longer references this dialog.
            tcs.Task.ContinueWith(t => registration?.Dispose());
            return tcs.Task;
        }

        public Task<IDismissDialog> ShowBottomDialog<T>(IDictionary<string, string> parameters)
            where T : MvxViewModel
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            // Matches only types whose namespace is exactly Families.Droid.Views, not nested
            // namespaces. SingleOrDefault throws if two bottom-sheet fragments exist there, and
            // with none the CreateInstance call below fails on null.
            var dialogFragment = Assembly.GetExecutingAssembly().GetTypes()
                    .Where(type => type.Namespace == "Families.Droid.Views")
                    .ToList()
                    .SingleOrDefault(type => type.IsSubclassOf(typeof(MvxBottomSheetDialogFragment)));
            var frag = (MvxBottomSheetDialogFragment)Activator.CreateInstance(dialogFragment);
            frag.ViewModel = (IMvxViewModel)Mvx.IocConstruct<T>();
            frag.ViewModel.Init(new MvxBundle(parameters));
            frag.Show(((AppCompatActivity)activity.Activity).SupportFragmentManager, dialogFragment.FullName);
            // The result is null when the fragment does not implement IDismissDialog.
            return Task.FromResult<IDismissDialog>(frag as IDismissDialog);
        }

        public IDisposable ShowCustomDialog<T, TI>(DialogConfiguration<TI> configuration)
            where T : AbstractDialogViewModelbase<TI>
            where TI : DialogPayload
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            return ShowDialog<T, TI>((activity.Activity as AppCompatActivity), configuration);
        }

        IDisposable ShowDialog<TViewModel, TI>(AppCompatActivity activity, DialogConfiguration<TI> config)
            where TViewModel : AbstractDialogViewModelbase<TI>
            where TI : DialogPayload
        {
            // The match is against the closed generic base for these exact type arguments, so each
            // dialog view model needs its own fragment subclass in that namespace.
            var dialogFragment = Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => type.Namespace == "Families.Droid.Views")
                .ToList()
                .SingleOrDefault(type => type.IsSubclassOf(typeof(MvxFamiliesDialogFragment<TViewModel, TI>)));
            var frag = (MvxFamiliesDialogFragment<TViewModel, TI>)Activator.CreateInstance(dialogFragment);
            // The view model is built and the fragment shown on the UI thread, because the calling
            // task may run on a worker thread.
            activity.RunOnUiThread(() =>
                {
                    var vm = Mvx.IocConstruct<TViewModel>();
                    vm.Item = config._payload;
                    frag.SetViewModel(vm);
                    frag.Config = config;
                    frag.Show(activity.SupportFragmentManager, typeof(TViewModel).Name);
                }
            );
            // Disposing the returned object runs an empty action and does not close the fragment.
            return new DisposableAction(() => { });
        }

        /// <summary>
        /// Disposes first, then marks the task cancelled; TrySetCanceled does nothing if the user
        /// already completed the dialog.
        /// </summary>
        private static void Cancel<TResult>(IDisposable disp, TaskCompletionSource<TResult> tcs)
        {
            disp.Dispose();
            tcs.TrySetCanceled();
        }
    }
}
