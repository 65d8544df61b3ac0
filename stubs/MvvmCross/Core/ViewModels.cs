// Stand-in for MvvmCross 5's view model contracts and base class (MvvmCross.Core.ViewModels): the
// lifecycle a navigation runs (Init from a bundle, Prepare, Start, Initialize), the view's lifecycle
// calls, and view models that take a parameter or give back a result. Nothing saves or reloads a view
// model's state here (no activity is ever torn down and rebuilt); the overridable hooks stay for the app.
// The view model loader loads one for a view made without a navigation (a pager's page, an activity the
// system starts).
using System;
using System.Threading.Tasks;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy();

        void Init(IMvxBundle parameters);
        void Start();
        void Prepare();
        Task Initialize();
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        /// <summary>Completed with the result when the view model closes.</summary>
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy() { }

        public void Init(IMvxBundle parameters) { InitFromBundle(parameters); }

        protected virtual void InitFromBundle(IMvxBundle parameters) { }
        protected virtual void ReloadFromBundle(IMvxBundle state) { }
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }

        public virtual void Start() { }
        public virtual void Prepare() { }
        public virtual Task Initialize() { return Task.CompletedTask; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType) { ViewModelType = viewModelType; }

        public Type ViewModelType { get; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    /// <summary>Builds the requested view model through the IoC container and runs its lifecycle as a
    /// navigation does (Init, Prepare, Start, then Initialize, not waited for); no saved state is read.</summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            RunLifecycle(viewModel, null, null);
            return viewModel;
        }

        /// <summary>The lifecycle a navigation runs: Init from the bundle, Prepare, Prepare(parameter), Start,
        /// Initialize, whose task is handed back.</summary>
        internal static Task RunLifecycle(IMvxViewModel viewModel, IMvxBundle bundle, Action prepareWithParameter)
        {
            viewModel.Init(bundle ?? new MvxBundle());
            viewModel.Prepare();
            prepareWithParameter?.Invoke();
            viewModel.Start();
            return viewModel.Initialize();
        }
    }
}
