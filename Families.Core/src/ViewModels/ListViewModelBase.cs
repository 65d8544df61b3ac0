/*
 * Gives subclasses a paged, incrementally loaded list of type T, filled from their GetItemsAsync.
 * It also provides commands to open a detail view and to refresh the list. The detail view model
 * type comes from the subclass. Refresh and load failures go through HandleException and are not
 * rethrown.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    public abstract class ListViewModelBase<T> : ViewModelBase
	{
		protected readonly IListSupportIncrementalLoading<T> _items;
		private readonly MvxCommand<IEntity> _navigateToDetailCommand;
	    private readonly MvxAsyncCommand _refreshCommand;

		protected ListViewModelBase() : base()
		{
			var factory = Mvx.Resolve<IIncrementalCollectionFactory>();
			// The factory calls GetItemsAsync with a page index and NumbesrOfItemsToFetch (75 by
			// default) as the page size.
			_items = factory.GetCollection<T>(GetItemsAsync, NumbesrOfItemsToFetch);
		    _navigateToDetailCommand = new MvxCommand<IEntity>(NavigateToDetail);
            _refreshCommand = new MvxAsyncCommand(RefreshAsync);
        }

        protected virtual int NumbesrOfItemsToFetch { get { return 75; } }

        public ICoreSupportIncrementalLoading<T> Items { get { return _items; } }

		public ICommand NavigateToDetailCommand { get { return _navigateToDetailCommand; } }

	    public ICommand RefreshCommand { get { return _refreshCommand; } }


        protected abstract Type DetailViewModelType { get; }

        protected abstract Task<PaginationResult<T>> GetItemsAsync(int pageIndex, int pageSize);

		/// <summary>
		/// IsMine is true only when the entity implements IOwnerEntity and reports IsMine. Every
		/// other entity opens its detail view as not owned.
		/// </summary>
		protected virtual void NavigateToDetail(IEntity entity)
		{
			var data = new DetailData() { ItemIdentifier = entity.Id, };

			if (entity is IOwnerEntity)
				data.IsMine = ((IOwnerEntity)entity).IsMine;
			else
				data.IsMine = false;

			NavigationService.Navigate<DetailData>(DetailViewModelType, data);
		}

        /// <summary>
        /// The method acts only on a faulted task that carries an exception. Completed and
        /// cancelled tasks are ignored.
        /// </summary>
        protected virtual async void OnGetItemsFailed(Task<PaginationResult<T>> publicationTask)
        {
            if (publicationTask.IsFaulted && publicationTask.Exception != null)
            {
                await HandleException(publicationTask.Exception);
            }
        }

	    /// <summary>
	    /// Returns the count that Items.RefreshAsync reports. On any exception it calls
	    /// HandleException and returns 0, so the command never faults.
	    /// </summary>
	    private async Task<int> RefreshAsync()
	    {
	        try
	        {
                return await Items.RefreshAsync();
	        }
	        catch (Exception ex)
	        {
                await HandleException(ex);
                return 0;
	        }
	    }
	}
}
