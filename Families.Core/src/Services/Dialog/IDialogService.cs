using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace Families.Core.Services.Dialog
{
    /// <summary>
    /// class IDialogService.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Shows the alert async.
        /// </summary>
        /// <returns>The alert async.</returns>
        /// <param name="message">Message.</param>
        Task ShowAlertAsync(string message);

        /// <summary>
        /// Shows the dialog async.
        /// </summary>
        /// <param name="payload">Payload.</param>
        /// <param name="cancelToken">Cancel token.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <typeparam name="TI">The 2nd type parameter.</typeparam>
        Task ShowCustomDialogAsync<T, TI>(TI payload, CancellationToken? cancelToken = null)
            where T : AbstractDialogViewModelbase<TI> where TI : DialogPayload;

        /// <summary>
        /// Shows the bottom dialog.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task<IDismissDialog> ShowBottomDialog<T>(IDictionary<string, string> parameters = null) where T : MvxViewModel;
    }
}
