/*
 * Account client for password and external-provider sign-in, registration, password changes and
 * resets, notification settings, sign-out and the current member. Sign-in gets a token, loads the
 * member on a one-off client built from it, then stores a ConnectionContext of token and member id
 * and awaits InitializeAsync. Later calls use GetAuthenticatedClient. Request paths are appended
 * straight onto ApiBase, and responses go through EnsureResponseMessageStatusCode before any body
 * is read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;

using Acr.UserDialogs;

using Families.Core.Exceptions;
using Families.Core.Models;

using Newtonsoft.Json;

using PushNotification.Plugin;

namespace Families.Core.Services.Authentication
{
    public class AuthenticationService
        : OauthServiceBase
        , IAuthenticationService
    {
        public AuthenticationService()
        {
        }

        public AuthenticationService(HttpMessageHandler messageHandler) :
            base(messageHandler)
        {
        }

        public async Task<AppMember> AuthenticateAsync(string email, string password)
        {
            try
            {
                var unhauthenticatedClient = GetUnhautenticatedClient();
                // The token request sets a fixed Basic authorization value on the client and sends
                // the password grant as a form body.
                unhauthenticatedClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "CLIENT_CREDENTIALS_PLACEHOLDER");
                var request = new Uri(string.Format("{0}oauth/token", ApiBase));
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", email },
                    { "password", password }
                });
                var response = await unhauthenticatedClient.PostAsync(request, form).ConfigureAwait(false);
                await EnsureResponseMessageStatusCode(response);
                string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                Token token = JsonConvert.DeserializeObject<Token>(content);
                AppMember profil;
                // The new token is not stored yet, so the member is fetched on a client built from
                // it and disposed right after.
                using (var httpClient = CreateAuthenticatedClient(token.AccessToken))
                {
                    profil = await GetCurrentUserAsync(httpClient);
                }
                // This step needs the member id fetched above. ConnectionContext throws
                // ArgumentException for an empty token or id 0, and the HttpRequestException
                // handler below doesn't catch that.
                ConnectionContext connectionContext = ConnectionContext.Create(token.AccessToken, profil.Id);
                await StoreConnectionContextInStore(connectionContext);
                await InitializeAsync();
                return profil;
            }
            catch (HttpRequestException requestException)
            {
                // Only HttpRequestException, including a failed GetStringAsync while loading the
                // member, becomes AuthenticationException; other exceptions propagate unchanged.
                throw new AuthenticationException("[Authentication failed. Please check your credentials]", requestException);
            }
        }

        public async Task<bool> IsAlreadyRegisterAsync()
        {
            try
            {
                var contextFromStore = await LoadConnectionContextFromStore();
                // Any exception while loading the stored context counts as not registered.
                return contextFromStore != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task UpdatePasswordAsync(string currentPassword, string newPassword, string newConfirmPassword)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var request = new Uri(string.Format("{0}api/profiles/passwords", ApiBase));
            // The anonymous object's property names become the JSON keys currentPassword,
            // newPassword and newConfirmPassword.
            var data = JsonConvert.SerializeObject(new { currentPassword, newPassword, newConfirmPassword });
            var response = await authenticatedClient.PutAsync(request, new StringContent(data, Encoding.UTF8, "application/json"));
            await EnsureResponseMessageStatusCode(response);
        }

        public async Task<AppMember> GetCurrentUserAsync()
        {
            var authentifiedClient = await GetAuthenticatedClient();
            return await GetCurrentUserAsync(authentifiedClient);
        }

        public async Task DisconnectAsync()
        {
            try
            {
                var authentifiedClient = await GetAuthenticatedClient();
                // The push plugin's current token goes in the query string as deviceId.
                var request = new Uri($"{ApiBase}api/logout?deviceId={CrossPushNotification.Current.Token}");
                var response = await authentifiedClient.GetAsync(request);
                await EnsureResponseMessageStatusCode(response);
            }
            finally
            {
                // The finally block clears local state even when the logout request or the status
                // check throws, and the exception still propagates after it.
                await ClearAsync();
            }
        }

        public async Task RegisterExternalProvider(ExternalProvider externalProvider, Plugins.Authentication.Models.ExternalToken externalToken)
        {
            var unhauthenticatedClient = GetUnhautenticatedClient();
            // The provider's enum name, lower-cased, becomes the last path segment.
            var request = new Uri($"{ApiBase}api/authenticate/{externalProvider.ToString().ToLower()}");
            var data = JsonConvert.SerializeObject(new { userId = externalToken.UserId, accessToken = externalToken.AccessToken, username = externalToken.Name });
            var responseMessage = await unhauthenticatedClient.PostAsync(request, new StringContent(data, Encoding.UTF8, "application/json"));
            await EnsureResponseMessageStatusCode(responseMessage);

            var content = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            Token token = JsonConvert.DeserializeObject<Token>(content);
            Member member;
            // Same sequence as password sign-in: load the member on a one-off client built from
            // the new token, then store the context and initialize. Here HttpRequestException is
            // not wrapped.
            using (var httpClient = CreateAuthenticatedClient(token.AccessToken))
            {
                member = await GetCurrentUserAsync(httpClient);
            }
            ConnectionContext connectionContext = ConnectionContext.Create(token.AccessToken, member.Id);
            await StoreConnectionContextInStore(connectionContext);
            await InitializeAsync();
        }

        public async Task AskForPasswordAsync(string email)
        {
            var unhautentifiedClient = GetUnhautenticatedClient();

            var forgotPasswordRequest = new Uri($"{ApiBase}api/profiles/passwords/forgot");
            // The body is the email string itself, sent with the content type application/json.
            var response = await unhautentifiedClient.PostAsync(forgotPasswordRequest, new StringContent(email, Encoding.UTF8, "application/json"));
            await EnsureResponseMessageStatusCode(response);
        }

        public async Task<Member> RegisterUserAsync(string email, string password, string username)
        {
            var unhautentifiedClient = GetUnhautenticatedClient();

            var request = new Uri($"{ApiBase}api/register");
            // confirmPassword repeats password, so callers pass the password once.
            var data = JsonConvert.SerializeObject(new { email, username, password, confirmPassword = password });
            var response = await unhautentifiedClient.PostAsync(request, new StringContent(data, Encoding.UTF8, "application/json"));
            await EnsureResponseMessageStatusCode(response);
            // No ConnectionContext is stored here, unlike the two sign-in methods.
            return JsonConvert.DeserializeObject<Member>(await response.Content.ReadAsStringAsync());
        }

        public async Task<Profil> GetProfilAsync()
        {
            var member = await GetCurrentUserAsync();
            return member.Profil;
        }

        public async Task UpdateNotificationLevel(NotificationLevel notificationLevel)
        {
            var authentifiedClient = await GetAuthenticatedClient();
            // The level's enum name is upper-cased into the query string; the body is an empty
            // string labelled JSON.
            var request = new Uri($"{ApiBase}api/profiles/notifications?notificationLevel={notificationLevel.ToString().ToUpper()}");
            var response = await authentifiedClient.PutAsync(request, new StringContent(string.Empty, Encoding.UTF8, "application/json")).ConfigureAwait(false);
            await EnsureResponseMessageStatusCode(response);
        }

        private async Task<AppMember> GetCurrentUserAsync(HttpClient client)
        {
            // A null client falls back to GetAuthenticatedClient; sign-in passes its own client
            // because no context is stored yet.
            HttpClient httpClient = null;
            if (client == null)
            {
                httpClient = await GetAuthenticatedClient();
            }
            else
            {
                httpClient = client;
            }

            // GetStringAsync throws HttpRequestException on a non-success status, so this call
            // skips EnsureResponseMessageStatusCode.
            var jsonResponse = await httpClient.GetStringAsync(new Uri($"{ApiBase}api/members")).ConfigureAwait(false);
            AppMember typedProfil = JsonConvert.DeserializeObject<AppMember>(jsonResponse);
            // The avatar URI is built from the id: member 42 gets ApiBase followed by
            // api/profiles/avatars/42.
            typedProfil.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{typedProfil.Id}"));
            await SetAppMemberTakeTour(typedProfil);
            return typedProfil;
        }

        private async Task SetAppMemberTakeTour(AppMember appMember)
        {
            // Reads the Tour preference as a bool; the key must match the one TourTakedAsync
            // writes.
            var alreadyTakeTour = await GetSharePreferenceByTokenAsync<bool>("Tour");
            appMember.AlreadyTakeTour = alreadyTakeTour;
        }

        public async Task TourTakedAsync()
        {
            // Writes true under the Tour key that SetAppMemberTakeTour reads back.
            await SetSharePreferenceByTokenAsync("Tour", true);
        }
    }
}
