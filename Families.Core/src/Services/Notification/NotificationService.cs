/*
 * Fetches one page of the member's notifications from the "events" resource and sets each poster's
 * avatar URI from the poster id. The request is sent once, directly on the authenticated client.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Families.Core.Converters;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;

namespace Families.Core.Services.Notification
{
    internal class NotificationService : RestApiServiceBase<Families.Core.Models.Notification>, INotificationService
    {
        public override string ResourceName
        {
            get { return "events"; }
        }

        public async Task<PaginationResult<Families.Core.Models.Notification>> GetNotificationsAsync(int pageIndex, int pageSize)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();

            // Page 2 with size 10 requests {ApiBase}api/events?page=2&pageSize=10.
            var content = await authenticatedClient.GetStringAsync(new Uri($"{ApiBase}api/{ResourceName}?page={pageIndex}&pageSize={pageSize}")).ConfigureAwait(false);
            // NotificationJsonCreationConverter is passed to the deserializer, so it takes part in
            // building the Notification items of the payload.
            var paginationResult = JsonConvert.DeserializeObject<PaginationResult<Families.Core.Models.Notification>>(content, new NotificationJsonCreationConverter());

            foreach (var notification in paginationResult.Payload)
            {
                notification.Poster.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{notification.Poster.Id}"));
            }

            return paginationResult;
        }
    }
}
