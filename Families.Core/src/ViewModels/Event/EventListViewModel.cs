/*
 * Shows the user's events as a paged list, fetched through the event service, and offers three
 * ways to create a new event: scanning a QR code, typing a code into a prompt, or filling a custom
 * dialog with a name, date and QR option. Each creation path calls the event service, opens the
 * new event's detail screen through the base class, and sends any failure to HandleException.
 * Messenger subscriptions made in the constructor keep the shared _items collection in step with
 * deletions, updates and disconnects.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using Families.Core.Models;
using Families.Core.Services;
using Families.Core.Services.Dialog;
using Families.Core.Messages;
using System.Threading.Tasks;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.BarCodeScanner.Exceptions;
using Families.Plugins.BarCodeScanner.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace Families.Core.ViewModels.Event
{
    public class EventListViewModel : ListViewModelBase<Models.Event>
    {
        /// <summary>
        /// Subscription tokens are kept in fields because the MvvmCross messenger ends a
        /// subscription once its token is no longer referenced.
        /// </summary>
        private MvxSubscriptionToken _deleteEventMessageToken;
        private MvxSubscriptionToken _albumUpdatedToken;
        private readonly MvxSubscriptionToken _disconnectSubscription;
        private readonly IDialogService _customDialogService;
        private readonly IUserDialogs _dialogService;
        private readonly IMvxScanService _scanService;
        private readonly IEventService _eventService;

        /// <summary>
        /// Each argument is optional; a null argument makes the constructor resolve that service
        /// from the Mvx container instead.
        /// </summary>
        public EventListViewModel(
            IEventService eventService = null,
            IMvxScanService scanService = null,
            IUserDialogs dialogService = null,
            IDialogService customDialogService = null
        )
        {
            _customDialogService = customDialogService ?? Mvx.Resolve<IDialogService>();
            _dialogService = dialogService ?? Mvx.Resolve<IUserDialogs>();
            _scanService = scanService ?? Mvx.Resolve<IMvxScanService>();
            _eventService = eventService ?? Mvx.Resolve<IEventService>();

            _createEventByQrCodeCommand = new MvxAsyncCommand(CreateEventByQrCodeAsync);
            _createEventByCodeCommand = new MvxAsyncCommand(CreateEventByCodeAsync);
            _createEventByNameCommand = new MvxAsyncCommand(CreateEventByNameAsync);

            // Subscribing on the main thread means every handler below changes _items on the UI
            // thread.
            _deleteEventMessageToken = Messenger.SubscribeOnMainThread<EventDeletedMessage>(OnEventDelete);
            _albumUpdatedToken = Messenger.SubscribeOnMainThread<EventUpdatedMessage>(OnEventUpdated);
            _disconnectSubscription = Messenger.SubscribeOnMainThread<DisconnectMessage>(OnDisconnectMessageReceived);
        }

        #region Commands
        private readonly MvxAsyncCommand _createEventByQrCodeCommand;
        /// <summary>
        /// Gets the CreateEventByQrCodeCommand command
        /// </summary>
        public ICommand CreateEventByQrCodeCommand
        {
            get { return _createEventByQrCodeCommand; }
        }

        private readonly MvxAsyncCommand _createEventByCodeCommand;
        /// <summary>
        /// Gets the CreateEventByCodeCommand command
        /// </summary>
        public ICommand CreateEventByCodeCommand
        {
            get { return _createEventByCodeCommand; }
        }

        private readonly MvxAsyncCommand _createEventByNameCommand;
        /// <summary>
        /// Gets the CreateEventByNameCommand command
        /// </summary>
        public ICommand CreateEventByNameCommand
        {
            get { return _createEventByNameCommand; }
        }
        #endregion
        /// <summary>
        /// Gets the model type of the detail view model.
        /// This instruct ListViewModelBase how to navigate.
        /// </summary>
        protected override Type DetailViewModelType
        {
            get { return typeof(EventDetailViewModel); }
        }

        /// <summary>
        /// The number of items to fetch.
        /// Default is 30.
        /// </summary>
        protected override int NumbesrOfItemsToFetch
        {
            // Page size passed to GetItemsAsync as pageSize by the base class.
            get { return 30; }
        }

        /// <summary>
        /// Called when we need items to show to user.
        /// Implemente refresh on fetch, pagination logic and error handling here.
        /// <param name="pageIndex">The next page index to retrieve.</param>
        /// <param name="pageSize">The page size.</param>
        /// </summary>
		protected override Task<Plugins.Scrolling.Models.PaginationResult<Models.Event>> GetItemsAsync(int pageIndex, int pageSize)
        {
            // The service task itself is returned, not the continuation, so the caller still sees
            // the result or the fault.
            Task<Plugins.Scrolling.Models.PaginationResult<Models.Event>>
                task = _eventService.GetEventsAsync(pageIndex, pageSize);
            // OnGetItemsFailed runs only when the fetch faults; a successful or cancelled fetch
            // skips it.
            task.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);
            return task;
        }

        private async Task CreateEventByQrCodeAsync()
        {
            try
            {
                // A null scan result ends the command quietly, with no error shown.
                var qrCode = await _scanService.ScanInvitationCodeAsync(null);
                if (null == qrCode)
                {
                    return;
                }

                // A code of any other type is turned into a ScannerException, so the catch below
                // reports it like any other failure.
                if (qrCode.Type != QrCodeType.FamilyAlbum)
                {
                    throw new ScannerException();
                }

                var @event = await _eventService.CreateEventFromCodeAsync(qrCode.Code);
                NavigateToDetail(@event);
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
        }

        private async Task CreateEventByCodeAsync()
        {
            // If the prompt is not confirmed with Ok, nothing is created; the entered text goes to
            // the service unchanged.
            var promptConfig = await _dialogService.PromptAsync(TextSource.GetText("CreateByCode_Message"));
            if (!promptConfig.Ok)
            {
                return;
            }

            try
            {
                var @event = await _eventService.CreateEventFromCodeAsync(promptConfig.Text);
                NavigateToDetail(@event);
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
        }

        private async Task CreateEventByNameAsync()
        {
            // The dialog fills this EventCreate instance in place, and its Result flag is read
            // only after the dialog closes.
            EventCreate eventEdition = new EventCreate();

            await _customDialogService.ShowCustomDialogAsync<EventCreateViewModel, EventCreate>(eventEdition);

            if (!eventEdition.Result)
            {
                return;
            }

            try
            {
                Models.Event @event = await _eventService.CreateEventFromNameAsync(eventEdition.Name,
                    eventEdition.Date, eventEdition.EnableQrCode);
                // Of the three creation commands, only this one inserts the new event into the
                // list, at index 0, before navigating to it.
                _items.Insert(0, @event);
                NavigateToDetail(@event);
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
        }

        private void OnEventDelete(EventDeletedMessage eventDeletedMessage)
        {
            // Matching is by Id because the message carries its own instance; only the first match
            // is removed.
            Models.Event @event =
                _items.FirstOrDefault(@event1 => @event1.Id == eventDeletedMessage.DeletedEvent.Id);
            if (@event != null)
            {
                _items.Remove(@event);
            }
        }

        private void OnEventUpdated(EventUpdatedMessage obj)
        {
            Models.Event album = _items.FirstOrDefault(album1 => album1.Id == obj.UpdatedEvent.Id);
            if (album != null)
            {
                // Removing and reinserting at the same index swaps in the updated instance while
                // keeping its place in the list.
                int index = _items.IndexOf(album);
                _items.RemoveAt(index);
                _items.Insert(index, obj.UpdatedEvent);
            }
        }

        private void OnDisconnectMessageReceived(DisconnectMessage obj)
        {
            // On disconnect, the list is emptied so that no events from the lost session stay on
            // screen.
            _items.Clear(false);
        }
    }
}
