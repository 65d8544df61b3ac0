/*
 * Sends a contact message from the signed-in member to the API. The subject and message are posted
 * as JSON to api/members/contact through ExecuteRetryRequest, the response status is checked, and
 * nothing is returned.
 */
using Families.Core.Services.PushNotification;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;
using PushNotification.Plugin;
using PushNotification.Plugin.Abstractions;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Families.Core.Services.Contact
{
    internal class ContactService : OauthServiceBase, IContactService
    {
        public async Task SendMessage(string subject, string message)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var contactUri = new Uri($"{ApiBase}api/members/contact");

            // Newtonsoft keeps the anonymous type's property names, so the body is
            // {"subject":...,"message":...}.
            var bodyContent = new
            {
                subject,
                message
            };

            var response = await ExecuteRetryRequest(() => authenticatedClient.PostAsync(contactUri, 
                new StringContent(JsonConvert.SerializeObject(bodyContent), System.Text.Encoding.UTF8, "application/json")))
                .ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }
    }
}
