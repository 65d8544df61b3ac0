/*
 * Common base for the app's view models. The constructor takes services from the MvvmCross
 * container and logs each view model it creates. It also provides green success toasts and red
 * error toasts, and each toast helper awaits the toast's duration. HandleException maps a caught
 * exception to a user message. Known exception types get a localized or server message; any other
 * type gets a generic message and is recorded with Crashlytics.
 */
using Acr.UserDialogs;
using Families.Core.Exceptions;
using Families.Core.Helpers;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Threading.Tasks;
using Families.Plugins.BarCodeScanner.Exceptions;
using CrashlyticsKit;

namespace Families.Core.ViewModels
{
    public abstract class ViewModelBase : MvxViewModel
    {
        #region Fields

        /// <summary>
        /// Keys are exact runtime types, so a subclass of any of these types is not found here and
        /// is handled as an unknown exception.
        /// </summary>
        private readonly Dictionary<Type, ExceptionType> _exceptionTypes = new Dictionary<Type, ExceptionType> {
            {typeof(HttpRequestException),ExceptionType.HttpRequestException },
            {typeof(FamiliesApiRequestException),ExceptionType.FamiliesApiRequestException},
            {typeof(AuthenticationException),ExceptionType.AuthenticationException},
            {typeof(ScannerException),ExceptionType.ScannerException}
        };

        private IMvxLanguageBinder _textSource;

        #endregion Fields

        #region CTOR

        /// <summary>
        /// Both parameters are optional; when null, the service is resolved from the container. The
        /// navigation service and the logger are always resolved from the container.
        /// </summary>
        protected ViewModelBase(IUserDialogs dialogService = null,
            IMvxMessenger messenger = null)
        {
            DialogService = dialogService ?? Mvx.Resolve<IUserDialogs>();
            NavigationService = Mvx.Resolve<IMvxNavigationService>();
            Messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
            Logger = Mvx.Resolve<IMvxLog>();

            Logger.Debug($"Creating viewmodel {GetType().Name}");
        }

        #endregion CTOR

        #region Properties

        /// <summary>
        /// Created lazily on first use, with an empty namespace and this view model's concrete type
        /// name, so each subclass reads its own localized texts.
        /// </summary>
        public IMvxLanguageBinder TextSource => _textSource ?? (_textSource = new MvxLanguageBinder(string.Empty, GetType().Name));

        protected readonly IUserDialogs DialogService;

        protected IMvxNavigationService NavigationService { get; }

        protected readonly IMvxMessenger Messenger;
        protected readonly IMvxLog Logger;

        private enum ExceptionType
        {
            HttpRequestException,
            FamiliesApiRequestException,
            AuthenticationException,
            ScannerException,
        }

        #endregion Properties

        #region Methods

        public async Task ShowSuccess(string successText)
        {
            var timeSpan = new TimeSpan(0, 0, 0, 2);
            var toastConfig = new ToastConfig(successText) {
                BackgroundColor = Color.Green,
                MessageTextColor = Color.White,
                Duration = timeSpan
            };

            DialogService.Toast(toastConfig);
            // The delay matches the toast duration, so callers that await this continue only after
            // the toast has had its two seconds.
            await Task.Delay(timeSpan);
        }

        public async Task ShowError(string errorMessage, string actionMessage = null, Action action = null)
        {
            var timeSpan = new TimeSpan(0, 0, 0, 3);
            ToastAction toastAction = null;
            var toastConfig = new ToastConfig(errorMessage) {
                BackgroundColor = Color.Red,
                MessageTextColor = Color.White,
                Duration = timeSpan
            };

            // The action button is added only when both a callback and a non-empty label are
            // given; otherwise the toast is plain.
            if (action != null && !string.IsNullOrEmpty(actionMessage))
            {
                toastAction = new ToastAction {
                    Action = action,
                    Text = actionMessage,
                    TextColor = Color.White
                };
                toastConfig.Action = toastAction;
            }

            DialogService.Toast(toastConfig);
            await Task.Delay(timeSpan);
        }

        protected async Task HandleException(Exception e)
        {
            Exception localException = e;
            // Only one level is unwrapped: the AggregateException's first InnerException is used
            // for both the lookup and the message.
            if (e is AggregateException)
            {
                localException = e.InnerException;
            }

            TraceHelper.ShowError(this, localException.Message);
            if (!_exceptionTypes.ContainsKey(localException.GetType()))
            {
                // Unknown types show a generic localized message instead of the exception's own
                // text and are then recorded with Crashlytics; mapped types are never recorded.
                var unknownException = LocalizationHelper.GetLocalizedText(typeof(ViewModelBase), "UnknownException");
                await ShowError(unknownException);
                Crashlytics.Instance.RecordException(localException);
                return;
            }

            var exceptionType = _exceptionTypes[localException.GetType()];
            switch (exceptionType)
            {
                case ExceptionType.AuthenticationException:
                    // Authentication errors show the exception's own message text.
                    await ShowError(localException.Message);
                    break;

                case ExceptionType.FamiliesApiRequestException:
                    await ShowError(localException.Message);
                    break;

                case ExceptionType.HttpRequestException:
                    // Network failures show a localized text rather than the raw
                    // HttpRequestException message.
                    var httpExceptionMessage = LocalizationHelper.GetLocalizedText(typeof(ViewModelBase), "HttpException");
                    await ShowError(httpExceptionMessage);
                    break;

                case ExceptionType.ScannerException:
                    var scannerExceptionMessage = LocalizationHelper.GetLocalizedText(typeof(ViewModelBase), "ScannerException");
                    await ShowError(scannerExceptionMessage);
                    break;
            }
        }

        #endregion Methods
    }
}
