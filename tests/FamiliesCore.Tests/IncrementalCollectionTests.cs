/*
 * Checks the paged collections built by IncrementalCollectionFactory against a loader that records
 * every page and size it is asked for. The tests cover an initial load split into calls of 100,
 * stopping after a page marked last, asking again for a page that failed, holding back items when
 * a split load fails, and the page number used after an initial load.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using Xunit;

namespace FamiliesCore.Tests
{
    /// <summary>
    /// Paging as the list screens get it from the factory: pages numbered from 1, large requests
    /// split into calls of 100, nothing asked once the last page has come.
    /// </summary>
    public class IncrementalCollectionTests
    {
        /// <summary>
        /// Every loader call in order, as (page, size). xUnit makes a new instance for each test,
        /// so each test starts with an empty list.
        /// </summary>
        private readonly List<(int Page, int Size)> _requests = new List<(int Page, int Size)>();

        /// <summary>A source of <paramref name="total"/> numbered items.</summary>
        private IListSupportIncrementalLoading<int> Collection(int total, int pageSize)
        {
            // Serves items from (page - 1) * size, cut at total, and marks the page last once page
            // * size reaches total. With total 15 and size 10, page 1 gives 0 to 9 and is not
            // last; page 2 gives 10 to 14 and is last.
            return new IncrementalCollectionFactory().GetCollection<int>((page, size) =>
            {
                _requests.Add((page, size));
                var items = Enumerable.Range((page - 1) * size, size).Where(i => i < total).ToList();
                return Task.FromResult(new PaginationResult<int>(items, page * size >= total));
            }, pageSize);
        }

        [Fact]
        public async Task RequestsOverAHundredAreSplitIntoCallsOfAHundred()
        {
            var items = Collection(250, 25);

            // The page size of 25 is not used here: 250 is asked as pages of 100. Page 3 gives 200
            // to 249 and is last because 300 >= 250.
            Assert.Equal(250, await items.InitialLoadingAsync(250));
            // The third call brought the last page, so nothing more is asked.
            Assert.Equal(0, await items.LoadMoreItemsAsync());

            Assert.Equal(new[] { (1, 100), (2, 100), (3, 100) }, _requests);
            Assert.Equal(Enumerable.Range(0, 250), items);
        }

        [Fact]
        public async Task NothingIsAskedAfterTheLastPage()
        {
            var items = Collection(15, 10);

            Assert.Equal(10, await items.LoadMoreItemsAsync());
            Assert.Equal(5, await items.LoadMoreItemsAsync());
            Assert.Equal(0, await items.LoadMoreItemsAsync());

            // The third LoadMoreItemsAsync makes no call.
            Assert.Equal(2, _requests.Count);
            Assert.Equal(Enumerable.Range(0, 15), items);
        }

        [Fact]
        public async Task AFailedPageIsAskedAgain()
        {
            var failOnce = true;
            var items = new IncrementalCollectionFactory().GetCollection<int>((page, size) =>
            {
                _requests.Add((page, size));
                // Only the first request for page 2 throws. The error reaches the caller, and the
                // retry asks for page 2 again rather than page 3.
                if (page == 2 && failOnce) { failOnce = false; throw new HttpRequestException("offline"); }
                return Task.FromResult(new PaginationResult<int>(Enumerable.Range((page - 1) * size, size).ToList(), page >= 3));
            }, 10);

            await items.LoadMoreItemsAsync();
            await Assert.ThrowsAsync<HttpRequestException>(() => items.LoadMoreItemsAsync());
            await items.LoadMoreItemsAsync();

            Assert.Equal(new[] { (1, 10), (2, 10), (2, 10) }, _requests);
            Assert.Equal(Enumerable.Range(0, 20), items);
        }

        [Fact]
        public async Task AFailedSplitLoadAnnouncesNothing()
        {
            var added = 0;
            var items = new IncrementalCollectionFactory().GetCollection<int>((page, size) =>
            {
                if (page == 2) throw new HttpRequestException("offline");
                return Task.FromResult(new PaginationResult<int>(Enumerable.Range((page - 1) * size, size).ToList(), false));
            }, 10);
            ((INotifyCollectionChanged)items).CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Add) added += e.NewItems.Count; };

            // Page 1 succeeds and page 2 throws. The collection stays empty and raises no Add, so
            // the page already loaded is not kept.
            await Assert.ThrowsAsync<HttpRequestException>(() => items.InitialLoadingAsync(200));

            Assert.Empty(items);
            Assert.Equal(0, added);
        }

        [Fact]
        public async Task AfterAnInitialLoadOfWholeHundredsTheNextPageFollows()
        {
            var items = Collection(300, 10);

            // 120 is asked as two calls of 100, and all 200 items are kept. The next load uses
            // size 10 again and asks for page 21 (200 / 10 + 1), which gives items 200 to 209.
            Assert.Equal(200, await items.InitialLoadingAsync(120));
            await items.LoadMoreItemsAsync();

            Assert.Equal((21, 10), _requests.Last());
            Assert.Equal(Enumerable.Range(0, 210), items);
        }
    }
}
