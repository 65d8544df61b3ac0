/*
 * Base for the API services. It keeps the signed-in user's connection context and HTTP clients in
 * static members, so every derived service shares one token, one authenticated client and one
 * unauthenticated client. The context is loaded from storage under the key "Token", either by
 * InitializeAsync or on first use of GetAuthenticatedClient. ClearAsync removes it from storage
 * and memory and disposes the authenticated client. Requests run through ExecuteRetryRequest, and
 * non-success responses go through EnsureResponseMessageStatusCode, which throws
 * FamiliesApiRequestException with the server's message.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Core.Helpers;
using Families.Core.Models;
using Families.Core.Services.Authentication;
using Families.Core.Services.Storage;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;

namespace Families.Core.Services
{
    public abstract class OauthServiceBase : ServiceBase, IOauthServiceBase
    {
        /// <summary>
        /// The server's root, ending in a slash: calls go to {root}oauth/token and {root}api/... A start
        /// points it at another server before the first service is built.
        /// </summary>
        public static string ApiRoot { get; set; } = "https://api.photoalbum.example/";

        /// <summary>
        /// Copied from ApiRoot when each instance is built, so a later change to ApiRoot reaches
        /// only services created afterwards.
        /// </summary>
        protected readonly string ApiBase = ApiRoot;
        /// <summary>
        /// Set only by the test constructor. When present, new clients are built on it instead of
        /// the default handler.
        /// </summary>
        private readonly HttpMessageHandler _messageHandler;
        /// <summary>
        /// Static, so shared by every service instance; it is null until loaded and again after
        /// ClearAsync.
        /// </summary>
        protected static ConnectionContext ConnectionContext { get; private set; }
        private static HttpClient _authenticatedClient;
        private static HttpClient _unauthenticatedClient;

        protected OauthServiceBase() : base(null)
        {
        }

        /// <summary>
        /// For UT purpose
        /// </summary>
        /// <param name="messageHandler"></param>
        protected OauthServiceBase(HttpMessageHandler messageHandler) : base(null)
        {
            _messageHandler = messageHandler;
        }

        /// <summary>
        /// Loads the stored context, publishes it to all services through the static property, then
        /// hands it to IAuthenticateAwareService.
        /// </summary>
        public async Task InitializeAsync()
        {
            var connectionContext = await LoadConnectionContextFromStore();
            TraceHelper.ShowDiagnostic(this,$"Loading connection context");
            ConnectionContext = connectionContext;
            await Mvx.Resolve<IAuthenticateAwareService>().InitializeAuthentication(connectionContext);
        }
        public bool IsObjectMine(int id)
        {
            return ConnectionContext.Id == id ? true : false;
        }
        /// <summary>
        /// Storage is cleared first, then the shared client is disposed and dropped, so the next
        /// GetAuthenticatedClient reloads the context and builds a new client.
        /// </summary>
        public async Task ClearAsync()
        {
            await ClearConnectionContextInStore();
            _authenticatedClient?.Dispose();
            _authenticatedClient = null;
            ConnectionContext = null;
            await Mvx.Resolve<IAuthenticateAwareService>().ClearAuthentication();
        }

        /// <summary>
        /// Created once and cached statically. The test handler is used only if it is present when
        /// the first client is created.
        /// </summary>
        protected HttpClient GetUnhautenticatedClient()
        {
            if (_messageHandler != null && _unauthenticatedClient == null)
            {
                _unauthenticatedClient = new HttpClient(_messageHandler);

            }
            else if (_unauthenticatedClient == null)
            {
                _unauthenticatedClient = new HttpClient();
            }

            return _unauthenticatedClient;
        }

        /// <summary>
        /// A null context triggers InitializeAsync, so the first call after start or after
        /// ClearAsync reads the token from storage. The client is built once with the token current
        /// at that moment and then reused, so a later change to ConnectionContext.Token does not
        /// reach the existing client.
        /// </summary>
        protected async Task<HttpClient> GetAuthenticatedClient()
        {
            if (ConnectionContext == null)
            {
                TraceHelper.ShowDiagnostic(this,$"Connection context is null");
                await InitializeAsync();
            }
            TraceHelper.ShowDiagnostic(this,$"Getting authenticated client");
            

            if (_authenticatedClient == null)
            {
                TraceHelper.ShowDiagnostic(this,$"No authenticated client exists, create new one");
                _authenticatedClient = CreateAuthenticatedClient(ConnectionContext.Token);
            }
            TraceHelper.ShowDiagnostic(this,$"Trying to check authorization header");
            if (_authenticatedClient.DefaultRequestHeaders?.Authorization?.Parameter != null)
            {
                TraceHelper.ShowDiagnostic(this,$"Getting client with authorization header");
            }
            TraceHelper.ShowDiagnostic(this,$"Returning authenticated client");
            return _authenticatedClient;
        }

        protected HttpClient CreateAuthenticatedClient(string token)
        {
            HttpClient authenticatedHandler;
            if (_messageHandler != null)
            {
                authenticatedHandler = new HttpClient(_messageHandler);

            }
            else
            {
                authenticatedHandler = new HttpClient();
            }
            // The token is sent as a Bearer authorization header on every request through this
            // client.
            authenticatedHandler.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            return authenticatedHandler;
        }

        /// <summary>
        /// Retries only HttpRequestException, up to three times after the first try, waiting
        /// 2^attempt seconds: 2 s, 4 s, then 8 s. A call that keeps failing rethrows after about 14
        /// s of waiting, and other exceptions pass straight through.
        /// </summary>
        protected Task<T> ExecuteRetryRequest<T>(Func<Task<T>> action)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(
                    3,
                    retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
            return retryPolicy.ExecuteAsync(action);
        }

        /// <summary>
        /// All three store helpers use the same key, "Token", for the whole ConnectionContext
        /// object.
        /// </summary>
        protected async Task StoreConnectionContextInStore(ConnectionContext connectionContext)
        {
            await Mvx.Resolve<IStorageService>().StoreObjectIntoStoreAsync("Token", connectionContext);
        }

        protected async Task ClearConnectionContextInStore()
        {
            await Mvx.Resolve<IStorageService>().RemoveObjectFromStoreAsync("Token");
        }

        protected async Task<ConnectionContext> LoadConnectionContextFromStore()
        {
            return await Mvx.Resolve<IStorageService>().LoadObjectFromStoreAsync<ConnectionContext>("Token");
        }

        /// <summary>
        /// Returns quietly on a success status; otherwise it reads the body and tries three error
        /// shapes in turn, always ending in a throw.
        /// </summary>
        protected async Task EnsureResponseMessageStatusCode(HttpResponseMessage responseMessage)
        {
            if (responseMessage.IsSuccessStatusCode) return;

            var stringContent = await responseMessage.Content.ReadAsStringAsync();
            // The error body must be JSON, or Parse throws. An array body is a list of errors and
            // takes the message from the first one.
            if (JToken.Parse(stringContent) is JArray)
            {
                var actualErrorMessage = JsonConvert.DeserializeObject<HttpError[]>(stringContent).First().Message;
                throw new FamiliesApiRequestException(actualErrorMessage);
            }

            // A single object with a non-empty Message wins. Otherwise the body is read again as
            // HttpErrorResponse, and the first entry of Errors supplies the message.
            var error = JsonConvert.DeserializeObject<HttpError>(stringContent);
            if (error != null && !string.IsNullOrEmpty(error.Message)) throw new FamiliesApiRequestException(error.Message);
            
            // Otherwise, try extracting the api server error
            var singleErrorMessage = JsonConvert.DeserializeObject<HttpErrorResponse>(stringContent).Errors.First().Message;
            throw new FamiliesApiRequestException(singleErrorMessage);
        }
    }
}
