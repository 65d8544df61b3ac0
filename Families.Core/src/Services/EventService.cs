/*
 * Wraps the album endpoints of the REST API. Each method gets the shared bearer-token client from
 * the base class, sends its request through ExecuteRetryRequest and deserializes the JSON body. It
 * then fills in thumbnail, image and avatar URIs built from ApiBase and the ids in the payload.
 * Reads use GetStringAsync, which throws on a failed status and so feeds the retry policy. POST,
 * PUT and DELETE calls return the response and pass it to EnsureResponseMessageStatusCode, which
 * turns an error body into a FamiliesApiRequestException. Event JSON goes through
 * EventJsonCreationConverter so personal and business events come back as their own subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Families.Core.Converters;
using Families.Core.Helpers;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;
using Newtonsoft.Json;

namespace Families.Core.Services
{
	/// <summary>
	/// ResourceName supplies the api/familyAlbums path segment that most URIs here are built on,
	/// and it is also used by the base GetAsync and DeleteAsync calls.
	/// </summary>
	internal class EventService : RestApiServiceBase<Event>, IEventService
	{
		public override string ResourceName => "familyAlbums";
	    #region IEventService implementation

		/// <summary>
		/// Fetches one page of events and decorates each event in place before returning the same
		/// result object. For example, pageIndex 2 and pageSize 20 request
		/// api/familyAlbums?page=2&amp;pageSize=20.
		/// </summary>
		public async Task<PaginationResult<Event>> GetEventsAsync(int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();
			var response = await ExecuteRetryRequest(() =>
				authenticatedClient.GetStringAsync(
					new Uri($"{ApiBase}api/{ResourceName}?page={pageIndex}&pageSize={pageSize}")))
				.ConfigureAwait(false);

			// The converter picks the concrete Event subclass, which the type checks further down
			// rely on.
			var events =
				JsonConvert.DeserializeObject<PaginationResult<Event>>(response,
					new EventJsonCreationConverter());

			foreach (var evt in events.Payload)
			{
				// Events without pictures keep whatever thumbnail the JSON gave them. Otherwise
				// the first picture's miniature stream becomes the thumbnail.
				if (evt.Pictures.Any())
				{
					var eventPictures = evt.Pictures.ToList();
                    
					evt.SetThumbnailUrl(new Uri($"{ApiBase}api/documents/pictures/{eventPictures[0].Id}/stream/miniature"));
				}

			    // Only these two subclasses get an avatar; any other Event type is left as
			    // deserialized. Personal events show the owner's profile avatar, and business
			    // events show the business logo, keyed by BusinessId rather than Business.Id.
			    if (evt is EventPersonnal)
			    {
			        var realEvent = (EventPersonnal) evt;
                    realEvent.Owner.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{realEvent.Owner.Id}"));
                }
                else if (evt is EventBusiness)
			    {
			        var realEvent = (EventBusiness) evt;
                    realEvent.Business.SetAvatarUri(new Uri($"{ApiBase}/public/business/{realEvent.BusinessId}/logos"));
                }
			}

			return events;
		}

		/// <summary>
		/// Loads one event through the base GetAsync and applies the same first-picture thumbnail
		/// rule as GetEventsAsync, but sets no owner or business avatar.
		/// </summary>
		public async Task<Event> GetEventAsync(int identifier)
		{
			var challengeRequest = await GetAsync(identifier).ConfigureAwait(false);
			if (challengeRequest.Pictures.Any())
			{
				var picture = challengeRequest.Pictures.FirstOrDefault();

			    if (picture != null)
			    {
			        challengeRequest.SetThumbnailUrl(new Uri($"{ApiBase}api/documents/pictures/{picture.Id}/stream/miniature"));
			    }
			}

		    return challengeRequest;
		}

		/// <summary>
		/// Each picture gets a miniature URI for lists, the full stream URI for viewing, and its
		/// owner's avatar, all derived from ids.
		/// </summary>
		public async Task<PaginationResult<Picture>> GetEventPicturesAsync(int eventId, int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();

			var picturesUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/pictures?page={pageIndex}&pageSize={pageSize}");
			var response =
				await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(
					picturesUri))
					.ConfigureAwait(false);

			var challenges =
				JsonConvert.DeserializeObject<PaginationResult<Picture>>(response);

			foreach (var challenge in challenges.Payload)
			{
				challenge.SetImageUri(new Uri($"{ApiBase}api/documents/pictures/{challenge.Id}/stream/miniature"));
				challenge.SetFullSizeImageUri(new Uri($"{ApiBase}api/documents/pictures/{challenge.Id}/stream"));
				challenge.Owner.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{challenge.Owner.Id}"));
			}

			return challenges;
		}

		public async Task<PaginationResult<Comment>> GetEventCommentsAsync(int eventId, int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();

			var commentsUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/comments?page={pageIndex}&pageSize={pageSize}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(
					commentsUri))
					.ConfigureAwait(false);

			var comments =
				JsonConvert.DeserializeObject<PaginationResult<Comment>>(response);

			// Every comment's poster gets a profile avatar URI built from the poster id.
			foreach (var comment in comments.Payload)
			{
				comment.Poster.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{comment.Poster.Id}"));
			}

			return comments;
		}

		/// <summary>
		/// The request carries no paging parameters, so the whole attendee list is read as a plain
		/// JSON array and wrapped in a single PaginationResult.
		/// </summary>
		public async Task<PaginationResult<Member>> GetEventAttendeesAsync(int eventId, int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();

			var attendeesUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/members");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(
					attendeesUri))
					.ConfigureAwait(false);

			var attendees = JsonConvert.DeserializeObject<IEnumerable<Member>>(response).ToList();

			foreach (var attendee in attendees)
			{
				attendee.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{attendee.Id}"));
			}

			return new PaginationResult<Member>(attendees, true);
		}

		/// <summary>
		/// Joins an event by code by POSTing an empty body to api/familyAlbums/code/{code}, with
		/// the code placed in the path as given. The event is then read from the response.
		/// </summary>
		public async Task<Event> CreateEventFromCodeAsync(string code)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    var eventCodeUri = new Uri($"{ApiBase}api/{ResourceName}/code/{code}");
			var response =
				await
                    ExecuteRetryRequest(() => authenticatedClient.PostAsync(eventCodeUri, new StringContent(string.Empty)))
						.ConfigureAwait(false);
			// PostAsync does not throw on an error status, so without this check an error body
			// would be parsed as an event.
			await EnsureResponseMessageStatusCode(response);

			var evt = JsonConvert.DeserializeObject<Event>(await response.Content.ReadAsStringAsync().ConfigureAwait(false),
				new EventJsonCreationConverter());

			return evt;
		}

		public async Task<Event> CreateEventFromNameAsync(string name, DateTime date, bool qrCodeEnabled)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    var eventCreationUri = new Uri($"{ApiBase}api/{ResourceName}");
			// Date is sent as a timestamp via ConvertDateTimeToTimestamp, and IsEventPublic is
			// always false for events created here.
			var requestBody = JsonConvert.SerializeObject(new
			{
				Name = name,
				Date = date.ConvertDateTimeToTimestamp(),
				IsEventPublic = false,
				QRCodeEnabled = qrCodeEnabled
			});
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.PostAsync(eventCreationUri, new StringContent(requestBody, Encoding.UTF8, "application/json")))
					.ConfigureAwait(false);
			await EnsureResponseMessageStatusCode(response);
            var strEvent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		    // Before parsing, the response text is rewritten so that ownsAlbum reads true, making
		    // the created event report the caller as its owner. The replace only matches the exact
		    // compact form "ownsAlbum":false, with no space.
		    strEvent = strEvent.Replace("\"ownsAlbum\":false", "\"ownsAlbum\":true");
			var evt = JsonConvert.DeserializeObject<Event>(strEvent, new EventJsonCreationConverter());

			return evt;
		}

		/// <summary>
		/// The upload itself goes through PostPictureAsync. After a success status, the returned
		/// picture gets the same miniature, full-size and owner avatar URIs as pictures listed by
		/// GetEventPicturesAsync.
		/// </summary>
		public async Task<Picture> UploadPictureAsync(int eventId, PictureInfo pictureInfo)
		{
		    var uploadUri = $"{ApiBase}api/{ResourceName}/{eventId}";
			var response = await PostPictureAsync(uploadUri, pictureInfo);
			await EnsureResponseMessageStatusCode(response);
			var responseAsString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			var result = JsonConvert.DeserializeObject<Picture>(responseAsString);
			result.SetImageUri(new Uri($"{ApiBase}api/documents/pictures/{result.Id}/stream/miniature"));
			result.SetFullSizeImageUri(new Uri($"{ApiBase}api/documents/pictures/{result.Id}/stream"));
			result.Owner.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{result.Owner.Id}"));
			return result;
		}

		/// <summary>
		/// Same base DeleteAsync call as LeaveEventAsync, with the same id.
		/// </summary>
		public async Task DeleteEventAsync(int eventIdentifier)
		{
			await DeleteAsync(eventIdentifier).ConfigureAwait(false);
		}

		/// <summary>
		/// Families are looked up by albumId and read as a whole list. Each family with at least
		/// one member takes its first member's avatar as its thumbnail, and families without
		/// members keep theirs.
		/// </summary>
		public async Task<PaginationResult<FamilyShare>> GetFamiliesShareByEventAsync(int eventId, int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    var familiesByEventUri = new Uri($"{ApiBase}api/families?albumId={eventId}");
			var response =
				await
                    ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(familiesByEventUri))
						.ConfigureAwait(false);

			var families =
				JsonConvert.DeserializeObject<IEnumerable<FamilyShare>>(response).ToList();
			
			foreach (var familyShare in families)
			{
			    if (!familyShare.Members.Any()) continue;
			    var avatarMember = familyShare.Members.First();
			    familyShare.SetThumbnailUrl(new Uri($"{ApiBase}api/profiles/avatars/{avatarMember.Id}"));
			}

			return new PaginationResult<FamilyShare>(families, true);
		}

		public async Task<PaginationResult<MemberShare>> GetMembersShareByEventAsync(int eventId, int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();

			// This endpoint is keyed by familyAlbumId and paged with page and pageSize; every
			// relative then gets an avatar URI from its id.
			var membersByEventUri = new Uri($"{ApiBase}api/members/relatives?familyAlbumId={eventId}&page={pageIndex}&pageSize={pageSize}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(
					membersByEventUri))
					.ConfigureAwait(false);
			
			var members =
				JsonConvert.DeserializeObject<PaginationResult<MemberShare>>(response);

			foreach (var relative in members.Payload)
			{
				var url = $"{ApiBase}api/profiles/avatars/{relative.Id}";
			    relative.SetAvatarUri(new Uri(url));
			}
			return members;
		}

		/// <summary>
		/// Lets the event service act as a picture source, with entityId taken as the event id.
		/// </summary>
		public Task<PaginationResult<Picture>> GetPicturesAsync(int entityId, int pageIndex, int pageSize)
		{
			return GetEventPicturesAsync(entityId, pageIndex, pageSize);
		}

		public async Task ShareEventToMembersAsync(int eventId, params int[] membersId)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    // Ids are joined with commas into one path segment. For example, event 5 with members
		    // 4 and 7 posts to api/familyAlbums/5/members/4,7, while an empty array leaves the
		    // path ending in members/.
		    var shareEventToMembersUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/members/{string.Join(",", membersId)}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.PostAsync(shareEventToMembersUri, new StringContent(string.Empty)))
					.ConfigureAwait(false);
			await EnsureResponseMessageStatusCode(response);
		}

		public async Task ShareEventToFamiliesAsync(int eventId, params int[] familiesIds)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    // Same comma-joined path pattern as the member share, under families/.
		    var shareEventToFamiliesUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/families/{string.Join(",", familiesIds)}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.PostAsync(shareEventToFamiliesUri, new StringContent(string.Empty)))
					.ConfigureAwait(false);
			await EnsureResponseMessageStatusCode(response);
		}

		public async Task UnshareEventToMembersAsync(int eventId, params int[] membersId)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    // Same URI as ShareEventToMembersAsync; the DELETE verb removes the shares instead of
		    // adding them.
		    var unshareEventToMembersUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/members/{string.Join(",", membersId)}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(unshareEventToMembersUri))
					.ConfigureAwait(false);

			await EnsureResponseMessageStatusCode(response);
		}

		public async Task UnshareEventToFamiliesAsync(int eventId, params int[] familiesIds)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    // Same URI as ShareEventToFamiliesAsync, sent as DELETE.
		    var unshareEventToFamiliesUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/families/{string.Join(",", familiesIds)}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(unshareEventToFamiliesUri))
					.ConfigureAwait(false);
			await EnsureResponseMessageStatusCode(response);
		}

		/// <summary>
		/// After the PUT succeeds, returns the chosen picture's miniature URI, the same form used
		/// for event thumbnails.
		/// </summary>
		public async Task<Uri> UpdateCoverAsync(int eventId, int pictureId)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    var updateCoverUri = $"{ApiBase}api/{ResourceName}/{eventId}/cover/{pictureId}";

            var response =
                await ExecuteRetryRequest(() => authenticatedClient.PutAsync(updateCoverUri, new StringContent(string.Empty)))
					.ConfigureAwait(false);

			await EnsureResponseMessageStatusCode(response);
			return new Uri($"{ApiBase}api/documents/pictures/{pictureId}/stream/miniature");
		}

		public async Task DeletePictureFromEventAsync(int eventId, int pictureId)
		{
			var authenticatedClient = await GetAuthenticatedClient();
		    // Removes one picture from the event; a failed status surfaces as
		    // FamiliesApiRequestException.
		    var deletePictureUri = new Uri($"{ApiBase}api/{ResourceName}/{eventId}/pictures/{pictureId}");
			var response =
                await ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(deletePictureUri))
					.ConfigureAwait(false);

			await EnsureResponseMessageStatusCode(response);
		}

		/// <summary>
		/// Local counterpart of UpdateCoverAsync: it changes only the event object's thumbnail and
		/// sends no request.
		/// </summary>
		public void UpdateCover(Event @event, int pictureId)
		{
            @event.SetThumbnailUrl(new Uri($"{ApiBase}api/documents/pictures/{pictureId}/stream/miniature"));
		}

		/// <summary>
		/// Compares against the signed-in user's id in the static ConnectionContext, which must
		/// already be loaded, for example by an earlier GetAuthenticatedClient call.
		/// </summary>
		public bool IsPhotoMine(Picture pictureToCheck)
		{
            return pictureToCheck.Owner.Id == ConnectionContext.Id;
		}

        public Task LeaveEventAsync(int eventIdentifier)
        {
            return DeleteAsync(eventIdentifier);
        }

        #endregion
    }
}
