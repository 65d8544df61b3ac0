using System;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Plugins.Authentication;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;
using Newtonsoft.Json;
using Polly;

namespace Families.Core.Services
{
    internal abstract partial class RestApiServiceBase<T> : OauthServiceBase
        where T : class
    {
        /// <summary>
        /// Path segment after "api/" for every generic call, e.g. "comments" gives api/comments.
        /// </summary>
        public abstract string ResourceName { get; }

        /// <summary>
        /// Reads a server-paged list; the JSON must already have the PaginationResult shape.
        /// </summary>
        protected virtual async Task<PaginationResult<T>> GetAsync(int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var content = await ExecuteRetryRequest(
                    () =>
                        authenticatedClient.GetStringAsync(new Uri(
                            $"{ApiBase}api/{ResourceName}?page={pageIndex}&pageSize={pageSize}")))
                .ConfigureAwait(false);
            return JsonConvert.DeserializeObject<PaginationResult<T>>(content);
        }
    }
}
