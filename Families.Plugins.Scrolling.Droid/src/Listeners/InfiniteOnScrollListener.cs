/*
 * Drives incremental loading for a RecyclerView: on each scroll callback it estimates the last
 * visible position and asks the collection to load more once near the end.
 */
using Android.Support.V7.Widget;
using Families.Plugins.Scrolling.Models;

namespace Families.Plugins.Scrolling.Droid.Listeners
{
    public class InfiniteOnScrollListener : RecyclerView.OnScrollListener
    {


        private readonly LinearLayoutManager _layoutManager;
        private readonly ICoreSupportIncrementalLoading _incrementalLoadingCollection;


        public InfiniteOnScrollListener(LinearLayoutManager layoutManager, ICoreSupportIncrementalLoading incrementalLoadingCollection)
        {
            _layoutManager = layoutManager;
            _incrementalLoadingCollection = incrementalLoadingCollection;
        }


        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            var visibleItemCount = recyclerView.ChildCount;
            var itemCount = recyclerView.GetAdapter().ItemCount;
            var firstVisible = _layoutManager.FindFirstVisibleItemPosition();

            // Example: 10 child views starting at position 35 of 50 items gives 45 >= 45, so
            // loading starts, and it is requested again on every scroll event that meets this
            // test.
            if (visibleItemCount + firstVisible >= (itemCount - 5))
            {
                _incrementalLoadingCollection.LoadMoreItemsAsync();
            }
        }


    }
}
