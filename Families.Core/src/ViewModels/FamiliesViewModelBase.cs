/*
 * Base view models that take a typed navigation parameter, and optionally return a typed result,
 * on top of ViewModelBase.
 */
using MvvmCross.Core.ViewModels;
using System.Threading.Tasks;

namespace Families.Core.ViewModels
{
    public abstract class FamiliesViewModelBase<TParam> : ViewModelBase, IMvxViewModel<TParam>
    {
        protected TParam Parameter { get; set; }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so subclasses can read Parameter in
        /// Initialize.
        /// </summary>
        public void Prepare(TParam parameter) => Parameter = parameter;
        public override void Prepare()
        {
            base.Prepare();
        }
    }

    public abstract class FamiliesViewModelBase<TParam, TResult> : FamiliesViewModelBase<TParam>, IMvxViewModel<TParam, TResult>, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }
}
