/*
 * Gives every RestApiServiceBase subclass generic create, read-by-id and delete calls on
 * api/{ResourceName}, with T as the JSON model. Each call gets an authenticated client and sends
 * through ExecuteRetryRequest; the create and delete calls check the status before the body is
 * used.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Families.Core.Services
{
    internal abstract partial class RestApiServiceBase<T> : OauthServiceBase
        where T : class
    {
        /// <summary>
        /// The whole model is serialized as the body. The returned object is the server's reply
        /// read back as T, not the model passed in.
        /// </summary>
        protected virtual async Task<T> PostAsync(T model)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            string jsonString = JsonConvert.SerializeObject(model);

            HttpResponseMessage response = await ExecuteRetryRequest(() => authenticatedClient
                .PostAsync(new Uri($"{ApiBase}api/{ResourceName}"),
                    new StringContent(jsonString, Encoding.UTF8, "application/json")))
                .ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);

            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// A call with one int picks this overload, while the two-int GetAsync reads a page
        /// instead. Identifier 7 reads api/{ResourceName}/7.
        /// </summary>
        protected virtual async Task<T> GetAsync(int identifier)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            string content = await ExecuteRetryRequest(
                    () => authenticatedClient.GetStringAsync(new Uri($"{ApiBase}api/{ResourceName}/{identifier}")))
                .ConfigureAwait(false);

            return JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>
        /// This method is not virtual, so subclasses cannot override how a delete is sent. The
        /// response body is ignored.
        /// </summary>
        protected async Task DeleteAsync(int identifier)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();

            HttpResponseMessage response =
                await ExecuteRetryRequest(
                        () => authenticatedClient.DeleteAsync(new Uri($"{ApiBase}api/{ResourceName}/{identifier}")))
                    .ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }
    }
}
