/*
 * Deserializes one-item pages with each creation converter and checks which subtype comes out. A
 * notification's subtype follows its type field, and for invitations and publications also
 * accepted, or whether the album holds an albums list. Events become business events only with a
 * non-null businessId, and publications follow the same albums rule as notifications. Shared
 * fields are checked on every result.
 */
using System;
using System.Linq;
using Families.Core.Converters;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;
using Xunit;

namespace FamiliesCore.Tests
{
    /// <summary>
    /// Pages as the services read them: each item becomes the subtype its JSON calls for.
    /// </summary>
    public class JsonCreationConverterTests
    {
        /// <summary>
        /// The poster part shared by notifications and publications; Poster is read from it.
        /// </summary>
        private const string Origin = "\"origin\":{\"id\":7,\"name\":\"Ann\"}";

        private static T One<T>(string item, JsonConverter converter)
        {
            // Wraps the item in a page with content and last, and passes the converter that builds
            // the items.
            var page = JsonConvert.DeserializeObject<PaginationResult<T>>("{\"content\":[" + item + "],\"last\":true}", converter);
            return page.Payload.Single();
        }

        [Theory]
        [InlineData("\"type\":\"Comment\",\"targetFile\":{\"id\":5},\"albumId\":3", typeof(NotificationComment))]
        [InlineData("\"type\":\"Invitation\",\"accepted\":false", typeof(NotificationInvitation))]
        [InlineData("\"type\":\"Invitation\",\"accepted\":true", typeof(NotificationAccepted))]
        [InlineData("\"type\":\"Publication\",\"album\":{\"id\":4,\"albums\":[]}", typeof(NotificationEvent))]
        [InlineData("\"type\":\"Publication\",\"album\":{\"id\":4}", typeof(NotificationAlbum))]
        [InlineData("\"type\":\"Simple\"", typeof(Notification))]
        public void NotificationsTakeTheSubtypeOfTheirKind(string fields, Type expected)
        {
            // The base fields are the same in every case; only the type fields vary.
            var notification = One<Notification>("{\"id\":1,\"seen\":false,\"date\":0,\"messages\":[{\"id\":1,\"value\":\"Hi\"}]," + Origin + "," + fields + "}",
                new NotificationJsonCreationConverter());

            Assert.IsType(expected, notification);
            Assert.Equal("Ann", notification.Poster.Name);
            Assert.Equal("Hi", notification.Message);
        }

        [Theory]
        [InlineData(",\"businessId\":12", typeof(EventBusiness))]
        [InlineData(",\"businessId\":null", typeof(EventPersonnal))]
        [InlineData(",\"owner\":{\"id\":7,\"name\":\"Ann\"}", typeof(EventPersonnal))]
        public void EventsAreBusinessOnlyWithABusinessId(string fields, Type expected)
        {
            var evt = One<Event>("{\"id\":2,\"name\":\"Wedding\",\"date\":0,\"filesNumber\":4" + fields + "}", new EventJsonCreationConverter());

            Assert.IsType(expected, evt);
            Assert.Equal("Wedding", evt.Name);
            Assert.Equal(4, evt.Count);
        }

        [Theory]
        [InlineData("{\"id\":4,\"albums\":[]}", typeof(PublicationEvent))]
        [InlineData("{\"id\":4}", typeof(PublicationAlbum))]
        public void PublicationsAreEventsWhenTheirAlbumHoldsAlbums(string album, Type expected)
        {
            var publication = One<Publication>("{\"id\":9,\"date\":0,\"album\":" + album + "," + Origin + "}", new PublicationJsonCreationConverter());

            Assert.IsType(expected, publication);
            Assert.Equal(4, publication.Album.Id);
            Assert.Equal(7, publication.Poster.Id);
        }
    }
}
