// Stand-in for MvvmCross 5's navigation service (MvvmCross.Core.Navigation). It builds the view model
// through the IoC container, runs its lifecycle (Init from the bundle, Prepare, Prepare(parameter),
// Start, Initialize), keeps the shown view models in order and hands each shown or closed one to the
// registered view presenter, which drives the view lifecycle; a view model opened for a result hands it
// back when it is closed.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace MvvmCross.Core.Navigation
{
    public class MvxNavigateEventArgs : EventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; }
    }

    public interface IMvxNavigationService
    {
        event EventHandler<MvxNavigateEventArgs> BeforeNavigate;
        event EventHandler<MvxNavigateEventArgs> AfterNavigate;

        Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null);
        Task Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null);
        Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null);
        Task Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null);
        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
            where TViewModel : IMvxViewModelResult<TResult>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
            where TViewModel : IMvxViewModel<TParameter, TResult>;

        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly List<IMvxViewModel> _shown = new List<IMvxViewModel>();

        public event EventHandler<MvxNavigateEventArgs> BeforeNavigate;
        public event EventHandler<MvxNavigateEventArgs> AfterNavigate;

        public Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null)
        {
            return Show(viewModel, null, presentationBundle);
        }

        public Task Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null)
        {
            return Show(viewModel, () => viewModel.Prepare(param), presentationBundle);
        }

        public Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            return Navigate(Create(viewModelType), presentationBundle);
        }

        public Task Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null)
        {
            return Navigate((IMvxViewModel<TParameter>)Create(viewModelType), param, presentationBundle);
        }

        public Task Navigate<TViewModel>(IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel
        {
            return Navigate(typeof(TViewModel), presentationBundle);
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel<TParameter>
        {
            return Navigate(typeof(TViewModel), param, presentationBundle);
        }

        public async Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
            where TViewModel : IMvxViewModelResult<TResult>
        {
            var viewModel = (TViewModel)Create(typeof(TViewModel));
            var result = Expect(viewModel, cancellationToken);
            await Show(viewModel, null, presentationBundle);
            return await result;
        }

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = (TViewModel)Create(typeof(TViewModel));
            var result = Expect(viewModel, cancellationToken);
            await Show(viewModel, () => viewModel.Prepare(param), presentationBundle);
            return await result;
        }

        /// <summary>Closes the view model; one opened for a result gives back the default result.</summary>
        public Task<bool> Close(IMvxViewModel viewModel)
        {
            return Close(viewModel, viewModel.GetType().GetProperty("CloseCompletionSource")?.GetValue(viewModel) as TaskCompletionSource<object>, null);
        }

        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            return Close(viewModel, viewModel.CloseCompletionSource, result);
        }

        /// <summary>The view goes first, so the one below has appeared again when the result arrives.</summary>
        private Task<bool> Close(IMvxViewModel viewModel, TaskCompletionSource<object> completion, object result)
        {
            bool removed;
            lock (_shown) removed = _shown.Remove(viewModel);
            // The registered presenter is called directly here, unlike MvvmCross 5, which closes
            // through the view dispatcher by changing the presentation with a close hint.
            Presenter?.Close(viewModel);
            completion?.TrySetResult(result);
            return Task.FromResult(removed);
        }

        protected virtual IMvxViewModel Create(Type viewModelType)
        {
            // The view model is built straight from the IoC container, so a registered
            // IMvxViewModelLoader is bypassed here, unlike MvvmCross 5, which loads it through its
            // view model loader.
            return (IMvxViewModel)Mvx.IocConstruct(viewModelType);
        }

        private static async Task<TResult> Expect<TResult>(IMvxViewModelResult<TResult> viewModel, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = completion;
            using (cancellationToken.Register(() => completion.TrySetCanceled()))
            {
                var result = await completion.Task;
                return result is TResult typed ? typed : default(TResult);
            }
        }

        /// <summary>The registered presenter; without one nothing is shown.</summary>
        protected IMvxViewPresenter Presenter
        {
            get
            {
                IMvxViewPresenter presenter;
                return Mvx.TryResolve(out presenter) ? presenter : null;
            }
        }

        /// <summary>Runs the view model's lifecycle, then hands it to the presenter. AfterNavigate follows
        /// BeforeNavigate even when the lifecycle fails, so a presenter can tell when navigations are over.</summary>
        protected virtual async Task Show(IMvxViewModel viewModel, Action prepareWithParameter, IMvxBundle presentationBundle)
        {
            var args = new MvxNavigateEventArgs(viewModel);
            BeforeNavigate?.Invoke(this, args);
            try
            {
                await MvxViewModelLoader.RunLifecycle(viewModel, presentationBundle, prepareWithParameter);
                lock (_shown) _shown.Add(viewModel);
                Presenter?.Show(viewModel);
            }
            finally
            {
                AfterNavigate?.Invoke(this, args);
            }
        }
    }
}
