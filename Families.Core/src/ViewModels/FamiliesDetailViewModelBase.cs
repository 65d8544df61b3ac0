/*
 * Base for detail view models that load one item by its identifier. The identifier lives in the
 * navigation parameter object, and that object is what gets saved to and restored from the state
 * bundle, so a restored screen reloads the same item. Initialize runs the base initialization and
 * then RefreshItem, which the refresh command also runs. Refreshing is true for the length of each
 * load.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Families.Core.Parameters;

using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public abstract class FamiliesDetailViewModelBase<T,TParam> : FamiliesViewModelBase<TParam> where TParam : IIdentifierData, new()
    {
        private T _item;
        private readonly MvvmCross.Core.ViewModels.MvxAsyncCommand _deleteItemCommand;
        private readonly MvvmCross.Core.ViewModels.MvxAsyncCommand _refreshCommand;
        private bool _refreshing;

        protected FamiliesDetailViewModelBase()
        {
            _deleteItemCommand = new MvvmCross.Core.ViewModels.MvxAsyncCommand(DeleteItem);
            _refreshCommand = new MvvmCross.Core.ViewModels.MvxAsyncCommand(RefreshItem);
        }

        public T Item
        {
            get { return _item; }
            // The private setter means Item changes only through RefreshItem.
            private set { this.RaiseAndSetIfChanged(ref _item, value); }
        }

        protected abstract Task<T> GetItem(int itemIdentifier);

        /// <summary>
        /// Reads and writes go straight to Parameter, so Parameter must be set before use. The
        /// change is raised by hand because no field backs this property.
        /// </summary>
        public int ItemIdentifier
        {
            get { return Parameter.ItemIdentifier; }
            private set
            {
                Parameter.ItemIdentifier = value;
                RaisePropertyChanged(() => ItemIdentifier);
            }
        }

        protected abstract Task DeleteItem();

        public ICommand DeleteItemCommand
        {
            get { return _deleteItemCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }


        public bool Refreshing
        {
            get { return _refreshing; }
            protected set { SetProperty(ref _refreshing, value); }
        }

        protected override void SaveStateToBundle(MvvmCross.Core.ViewModels.IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Write(Parameter);
        }

        protected override void ReloadFromBundle(MvvmCross.Core.ViewModels.IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Replaces the whole parameter object, so ItemIdentifier, and IsMine in
            // DetailViewModelBase, come back from saved state.
            Parameter = state.Read<TParam>();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await RefreshItem();
        }

        protected virtual async Task<T> RefreshItem()
        {
            try
            {
                Refreshing = true;
                // Clearing Item first makes bound views drop the old item while the new one loads.
                // If GetItem throws, Item stays at its default and the error goes to
                // HandleException.
                Item = default(T);
                Item = await GetItem(ItemIdentifier);
                return Item;
            }
            catch (Exception e)
            {
                await HandleException(e);
                return default(T);
            }
            finally
            {
                // Runs after both success and failure, so Refreshing is false again once every
                // load ends.
                Refreshing = false;
            }
        }
    }

    /// <summary>
    /// Fixes the parameter type to DetailData and exposes its IsMine flag, which CreateTab passes
    /// on to tabs.
    /// </summary>
    public abstract class DetailViewModelBase<T> : FamiliesDetailViewModelBase<T,DetailData>
    {
        public bool IsMine
        {
            get { return Parameter.IsMine; }
            private set
            {
                Parameter.IsMine = value;
                RaisePropertyChanged(() => IsMine);
            }
        }
    }
}
