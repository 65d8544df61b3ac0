// Stand-in for MvvmCross 5's view model contracts and base class (MvvmCross.Core.ViewModels): the
// lifecycle a navigation runs (Init from a bundle, Prepare, Start, Initialize), the view's lifecycle
// calls, and view models that take a parameter or give back a result. Nothing saves or reloads a view
// model's state here (no activity is ever torn down and rebuilt); the overridable hooks stay for the app.
using System.Threading.Tasks;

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
}
