/*
 * Keeps an observable list that fills page by page from a fetch delegate taking a page number and
 * a page size. LoadMoreItemsAsync does the loading, InitialLoadingAsync and RefreshAsync wrap it,
 * and a shared page counter decides which page comes next. While a load adds items, change events
 * are held back, and one Add event is raised at the end. Items accepted by the optional predicate
 * also go into a selected list, and its changes are forwarded as SelectedItemsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace Families.Plugins.Scrolling.Models
{
    public class IncrementalCollection<T> : ObservableCollection<T>, IListSupportIncrementalLoading<T>, ICoreSelectedIncrementalLoading<T>
    {
        /// <summary>
        /// Null when the two-argument constructor is used, and then no loaded item is selected.
        /// </summary>
        private readonly Func<T, bool> _canAddToSelectedItems;
        /// <summary>
        /// Set during loads and by Clear(bool) so that OnCollectionChanged and InsertItem skip
        /// their events.
        /// </summary>
        private bool _suppressNotification;
        /// <summary>
        /// The next page to request, starting at 1. A value above 1 means a request was made.
        /// </summary>
        private int _currentPage = 1;
        private readonly Func<int, int, Task<PaginationResult<T>>> _getMethodAsync;
        private readonly int _pageSize;
        private bool _isLoading;
        private readonly ObservableCollection<T> _selectedItems;

        public IncrementalCollection(Func<int, int, Task<PaginationResult<T>>> getMethodAsync, int pageSize)
        {
            HasMoreItems = true;

            _selectedItems = new ObservableCollection<T>();
            _selectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            _getMethodAsync = getMethodAsync;
            _pageSize = pageSize;
        }

        public IncrementalCollection(Func<int, int, Task<PaginationResult<T>>> getMethodAsync, Func<T, bool> canAddToSelectedItems, int pageSize) : this(getMethodAsync, pageSize)
        {
            _canAddToSelectedItems = canAddToSelectedItems;
        }

        public bool HasMoreItems { get; private set; }

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        /// <summary>
        /// A collection that was never loaded is not reported as empty, because this also needs a
        /// page counter past 1.
        /// </summary>
        public bool IsEmpty => Count == 0 && _currentPage > 1;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        public Task<int> LoadMoreItemsAsync()
        {
            return LoadMoreItemsAsync(_pageSize);
        }

        public async Task<int> LoadMoreItemsAsync(int pageSize)
        {
            // A call made while another load runs, or after the last page has arrived, fetches
            // nothing and returns 0.
            if (IsLoading || !HasMoreItems)
                return 0;

            PaginationResult<T> posts = null;
            int startPage = _currentPage;
            try
            {
                IsLoading = true;
                _suppressNotification = true;
                int loadedItemsCount = 0;
                int initialCount = Count;

                // A large request is split into calls of 100 items each. For example, 250 gives
                // Math.Ceiling(2.5) = 3 calls for consecutive pages, so up to 300 items may
                // arrive.
                if (pageSize > 100)
                {
                    var totalCalls = Math.Ceiling(pageSize / 100f);
                    var newPayload = new List<T>();
                    var isLast = false;
                    for (int i = 0; i < totalCalls; i++)
                    {
                        var result = await _getMethodAsync(_currentPage++, 100);
                        newPayload.AddRange(result.Payload);
                        // IsLast is taken from the final call.
                        isLast = result.IsLast;
                    }
                    posts = new PaginationResult<T>(newPayload, isLast);
                }
                else
                {
                    posts = await _getMethodAsync(_currentPage, pageSize);
                    _currentPage++;
                }

                foreach (var post in posts.Payload)
                {
                    Add(post);

                    if (_canAddToSelectedItems != null && _canAddToSelectedItems(post))
                    {
                        _selectedItems.Add(post);
                    }
                }

                // The growth in Count is returned rather than the payload length, so the result is
                // 0 when nothing was added.
                var newCount = Count;
                if (newCount > initialCount)
                {
                    loadedItemsCount = newCount - initialCount;
                }

                // Once a page is flagged as last, HasMoreItems stays false until ClearItems resets
                // it.
                if (posts.IsLast)
                {
                    HasMoreItems = false;
                }

                return loadedItemsCount;
            }
            catch (HttpRequestException)
            {
                // Puts the page counter back where this load started after an HTTP failure so the
                // same pages can be retried.
                _currentPage = startPage;
                throw;
            }
            finally
            {
                IsLoading = false;
                _suppressNotification = false;
                // Posts stays null when any fetch fails, and then no Add event is raised.
                if (posts != null)
                {
                    // This single Add event replaces the per-item events that were held back while
                    // adding.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, posts.Payload));
                }
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
            }
        }

        public async Task<int> InitialLoadingAsync(int pageSize)
        {
            var responseLoading = await LoadMoreItemsAsync(pageSize);
            // The counter is restated in the collection's own page size, so later loads continue
            // after these items. With _pageSize 10, a pageSize of 30 gives 30 / 10 + 1 = 4, and
            // 250 counts as 300, giving 31. Integer division rounds down, so 25 gives 3.
            var requestedSize = pageSize > 100 ? (int)Math.Ceiling(pageSize / 100f) * 100 : pageSize;

            _currentPage = (requestedSize / _pageSize) + 1;

            return responseLoading;
        }

        protected override void ClearItems()
        {
            // Every Clear ends here. It resets the counter and HasMoreItems and empties
            // SelectedItems, which raises SelectedItemsChanged.
            base.ClearItems();
            _currentPage = 1;
            HasMoreItems = true;
            SelectedItems.Clear();
        }

        public Task<int> RefreshAsync()
        {
            // If a load is still running, the items are cleared but the next call returns 0
            // without fetching.
            this.Clear();
            return LoadMoreItemsAsync();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (!_suppressNotification)
            {
                // This is skipped during loads, and the load's finally block raises the IsEmpty
                // change once.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
            }
        }

        public int GetPageNumber(object item)
        {
            // The page is the 1-based position divided by 20 and rounded up, with no use of
            // _pageSize. Indexes 0 and 19 give page 1, and index 20 gives page 2. A missing item
            // has index -1, so x is 0 and the result is 1.
            double x = Math.Ceiling((double)((this.Items.IndexOf((T)item) + 1) / 20f));
            if (Math.Abs(x) > 0)
                return (int)x;
            else
                return 1;
        }

        public ICollection<T> SelectedItems => _selectedItems;

        public event EventHandler<NotifyCollectionChangedEventArgs> SelectedItemsChanged;

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Forwards the change with the selected list as the sender.
            SelectedItemsChanged?.Invoke(_selectedItems, e);
        }

        public void Clear(bool notifyChanges)
        {
            // When notifyChanges is false, the Reset event raised by Clear is dropped.
            _suppressNotification = !notifyChanges;
            Clear();
            _suppressNotification = false;
        }
    }
}
