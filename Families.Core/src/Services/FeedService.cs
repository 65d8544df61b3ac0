/*
 * Reads the publication feed from api/publications, parsing each publication through
 * PublicationJsonCreationConverter and then building picture miniature and full-size URIs from
 * ApiBase and the picture ids. Feed pages also get poster avatar URIs. Requests use the base
 * class's authenticated client and retry policy.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Families.Core.Converters;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;

namespace Families.Core.Services
{
	internal class FeedService : RestApiServiceBase<Publication>, IFeedService
	{
		public override string ResourceName => "publications";
	    #region IFeedService implementation

		/// <summary>
		/// This endpoint pages with size rather than pageSize, e.g. page=0&amp;size=10.
		/// </summary>
		public async Task<PaginationResult<Publication>> GetPublicationsAsync(int pageIndex, int pageSize)
		{
			var authenticatedClient = await GetAuthenticatedClient();

			var response =
                await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(
                    new Uri($"{ApiBase}api/{ResourceName}?page={pageIndex}&size={pageSize}")))
					.ConfigureAwait(false);

			var publications =
				JsonConvert.DeserializeObject<PaginationResult<Publication>>(response,
					new PublicationJsonCreationConverter());

			foreach (var publication in publications.Payload)
			{
				if (publication.Pictures.Any())
				{
					foreach (var publicationPicture in publication.Pictures)
					{
						publicationPicture.SetImageUri(new Uri($"{ApiBase}api/documents/pictures/{publicationPicture.Id}/stream/miniature"));
						publicationPicture.SetFullSizeImageUri(new Uri($"{ApiBase}api/documents/pictures/{publicationPicture.Id}/stream"));
					}
				}
				// The poster avatar is set for every publication, with or without pictures.
				publication.Poster.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{publication.Poster.Id}"));
			}

			return publications;
		}

		/// <summary>
		/// A single publication gets picture URIs but no poster avatar, unlike the feed page.
		/// </summary>
		public async Task<Publication> GetPublicationAsync(int publicationid)
		{
			var authenticatedClient = await GetAuthenticatedClient();

			var publicationApi = new Uri($"{ApiBase}api/{ResourceName}/{publicationid}");
			var message =
                await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(
					publicationApi))
					.ConfigureAwait(false);

			var publication =
				JsonConvert.DeserializeObject<Publication>(message,
					new PublicationJsonCreationConverter());

			foreach (var picture in publication.Pictures)
			{
				picture.SetImageUri(new Uri($"{ApiBase}api/documents/pictures/{picture.Id}/stream/miniature"));
				picture.SetFullSizeImageUri(new Uri($"{ApiBase}api/documents/pictures/{picture.Id}/stream"));
			}

			return publication;
		}

		/// <summary>
		/// Builds the picture page from one full publication load, wrapping all of its pictures in
		/// a single PaginationResult.
		/// </summary>
		public async Task<PaginationResult<Picture>> GetPicturesAsync(int entityId, int pageIndex, int pageSize)
		{
			var publication = await GetPublicationAsync(entityId).ConfigureAwait(false);

			return new PaginationResult<Picture>(publication.Pictures, true);
		}

        #endregion
    }
}
