/*
 * Wraps the albums REST resource. Each method gets an authenticated HttpClient from the base
 * class, builds a URL under ApiBase, sends the request (mostly through ExecuteRetryRequest, or
 * through the inherited GetAsync, DeleteAsync and PostPictureAsync helpers) and deserializes the
 * JSON reply with Json.NET. The replies carry only picture, member and profile identifiers, so
 * most reads then fill in derived URLs on the returned models: album thumbnails from the first
 * picture's miniature stream, thumbnail and full-size streams for pictures, and avatar URLs for
 * posters, members and families. Write calls pass the response to EnsureResponseMessageStatusCode
 * before any body is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Families.Core.Converters;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Families.Core.Services
{
    internal class AlbumService : RestApiServiceBase<Album>, IAlbumService, ISlideShowService, IUploadable
    {
        /// <summary>
        /// Used in several URLs below as "api/{ResourceName}". GetAlbumPicturesAsync,
        /// GetAlbumCommentsAsync, UploadPictureAsync, ShareAlbumToMembersAsync and
        /// GetUploadPictureUri spell "albums" literally, so changing this value does not reach
        /// them.
        /// </summary>
        public override string ResourceName
        {
            get { return "albums"; }
        }

        /// <summary>
        /// Fetches a page through the inherited GetAsync, then gives each album that has pictures a
        /// thumbnail built from its first picture. Albums with an empty Pictures list are left
        /// unchanged. Pictures must be non-null, since Any() is called on it.
        /// </summary>
        public async Task<PaginationResult<Album>> GetAlbumsAsync(int pageIndex, int pageSize)
        {
            var albums = await this.GetAsync(pageIndex, pageSize).ConfigureAwait(false);

            foreach (var album in albums.Payload)
            {
                if (album.Pictures.Any())
                {
                    var picture = album.Pictures.First();
                    // For example, if the first picture has Id 7, the thumbnail becomes
                    // {ApiBase}api/documents/pictures/7/stream/miniature.
                    album.SetThumbnailUrl(new Uri($"{this.ApiBase}api/documents/pictures/{picture.Id}/stream/miniature"));
                }
            }

            return albums;
        }

        /// <summary>
        /// Same thumbnail rule as GetAlbumsAsync, applied to the single album loaded by the
        /// inherited GetAsync(identifier).
        /// </summary>
        public async Task<Album> GetAlbumAsync(int identifier)
        {
           var album = await GetAsync(identifier).ConfigureAwait(false);

            if (album.Pictures.Any())
            {
                var picture = album.Pictures.FirstOrDefault();

                // FirstOrDefault can still return null when the list's first element is itself
                // null, and that case would otherwise put a null Id into the URL.
                if (picture != null)
                {
                    album.SetThumbnailUrl(new Uri($"{this.ApiBase}api/documents/pictures/{picture.Id}/stream/miniature"));
                }
            }
            return album;
        }

        /// <summary>
        /// Builds a paged query, for example albumId 4, pageIndex 2 and pageSize 20 give
        /// api/albums/4/pictures?page=2&amp;pageSize=20. Every returned picture gets a thumbnail
        /// and a full-size URL before it is handed back.
        /// </summary>
        public async Task<PaginationResult<Picture>> GetAlbumPicturesAsync (int albumId, int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var picturesUri = new Uri($"{this.ApiBase}api/albums/{albumId}/pictures?page={pageIndex}&pageSize={pageSize}");
            var result = JsonConvert.DeserializeObject<PaginationResult<Picture>>(await this.ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(picturesUri)).ConfigureAwait(false));


            foreach (var entry in result.Payload)
            {
                // The two URLs differ only by the trailing "/miniature" segment, so picture 9 gets
                // .../pictures/9/stream/miniature and .../pictures/9/stream.
                entry.SetImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream/miniature", this.ApiBase, entry.Id)));
                entry.SetFullSizeImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream", this.ApiBase, entry.Id)));
            }

            return result;
        }

        /// <summary>
        /// Paged comments for an album. Each comment's Poster must be non-null, because its avatar
        /// URL is set from Poster.Id.
        /// </summary>
        public async Task<PaginationResult<Comment>> GetAlbumCommentsAsync(int albumId, int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var commentsUri = new Uri($"{this.ApiBase}api/albums/{albumId}/comments?page={pageIndex}&pageSize={pageSize}");
            var result = JsonConvert.DeserializeObject<PaginationResult<Comment>>(await this.ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(commentsUri)).ConfigureAwait(false));


            foreach (var entry in result.Payload)
            {
                entry.Poster.SetAvatarUri(new Uri(string.Format("{0}api/profiles/avatars/{1}", this.ApiBase, entry.Poster.Id)));
            }

            return result;
        }

        /// <summary>
        /// ISlideShowService entry point. Here entityId is the album id, and the call is forwarded
        /// unchanged to GetAlbumPicturesAsync.
        /// </summary>
        public Task<PaginationResult<Picture>> GetPicturesAsync(int entityId, int pageIndex, int pageSize)
        {
            return GetAlbumPicturesAsync(entityId, pageIndex, pageSize);
        }

        /// <summary>
        /// Posts the picture to api/albums/{albumId}, the same URL that GetUploadPictureUri
        /// returns. The reply is read only after the status check.
        /// </summary>
        public async Task<Picture> UploadPictureAsync (int albumId, PictureInfo pictureInfo)
        {
            var uploadUri = $"{this.ApiBase}api/albums/{albumId}";

            var response = await PostPictureAsync(uploadUri, pictureInfo);

            await EnsureResponseMessageStatusCode (response);

            var uploadResult = JsonConvert.DeserializeObject<Picture>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));

            // The upload reply is a bare Picture, so its image URLs are derived from the new Id,
            // as in GetAlbumPicturesAsync.
            uploadResult.SetImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream/miniature", this.ApiBase, uploadResult.Id)));
            uploadResult.SetFullSizeImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream", this.ApiBase, uploadResult.Id)));

            return uploadResult;
        }

        public async Task DeleteAlbumAsync(int albumIdentifier)
        {
            await DeleteAsync(albumIdentifier);
        }
        
        /// <summary>
        /// Sends a PUT with an empty body; the album and the picture are named only in the path.
        /// The returned Uri is built locally from pictureId, not read from the response, so callers
        /// can show the new cover without reloading the album.
        /// </summary>
        public async Task<Uri> UpdateCoverAsync(int albumIdentifier, int pictureId)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var updateCoverUri = $"{ApiBase}api/{ResourceName}/{albumIdentifier}/cover/{pictureId}";


            var response = await this.ExecuteRetryRequest(() => authenticatedClient.PutAsync(updateCoverUri, new StringContent(string.Empty))).ConfigureAwait(false);

            await this.EnsureResponseMessageStatusCode(response);

            return new Uri($"{this.ApiBase}api/documents/pictures/{pictureId}/stream/miniature");
        }
        /// <summary>
        /// Local counterpart of UpdateCoverAsync: it sets the thumbnail on an Album already in
        /// memory and sends no request.
        /// </summary>
        public void UpdateCover(Album album, int pictureId)
        {
            album.SetThumbnailUrl(new Uri($"{this.ApiBase}api/documents/pictures/{pictureId}/stream/miniature"));
        }

        public async Task<Album> CreateAlbumAsync(string name, DateTime date)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var createAlbumUri = $"{ApiBase}api/{ResourceName}";

            var createAlbum = new {Name = name, Date = date};

            // MicrosecondEpochConverter is handed to the serializer for the anonymous {Name, Date}
            // body. UpdateAlbumAsync uses the same converter, so both requests encode Date alike.
            var jsonString = JsonConvert.SerializeObject( createAlbum, new MicrosecondEpochConverter());

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.PostAsync(createAlbumUri, new StringContent(jsonString, Encoding.UTF8, "application/json"))).ConfigureAwait(false);
            await EnsureResponseMessageStatusCode(response);

            var album = JsonConvert.DeserializeObject<Album>(await response.Content.ReadAsStringAsync());
            
            // The reply is rebuilt through the six-argument constructor, copying Id, Name, Count,
            // Pictures and Date and passing true as the last argument. UpdateAlbumAsync returns
            // its deserialized Album directly.
            return new Album(album.Id, album.Name, album.Count, album.Pictures, album.Date, true);
        }

        /// <summary>
        /// The endpoint returns a plain JSON array rather than a page, so the list is wrapped in a
        /// PaginationResult with true as its second argument. Each family with members gets the
        /// first member's avatar as its thumbnail.
        /// </summary>
        public async Task<PaginationResult<FamilyShare>> GetFamiliesShareByAlbumAsync(int albumId, int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var familiesByAlbumUri = new Uri($"{this.ApiBase}api/families?albumId={albumId}");
            // ToList materializes the deserialized sequence once, so the loop below and the
            // returned result work on the same objects.
            var result = JsonConvert.DeserializeObject<IEnumerable<FamilyShare>>(await this.ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(familiesByAlbumUri)).ConfigureAwait(false)).ToList();

            foreach (var family in result)
            {
                if (family.Members.Any())
                {
                    var member = family.Members.First();
                    family.SetThumbnailUrl(new Uri($"{this.ApiBase}api/profiles/avatars/{member.Id}"));
                }
            }

            return new PaginationResult<FamilyShare>(result, true);
        }

        /// <summary>
        /// Paged list of relatives for an album. Each entry's avatar URL is built from its own Id,
        /// for example member 12 gives api/profiles/avatars/12.
        /// </summary>
        public async Task<PaginationResult<MemberShare>> GetMembersShareByAlbumAsync(int albumId, int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var membersByAlbumUri = new Uri($"{this.ApiBase}api/members/relatives?albumId={albumId}&page={pageIndex}&pageSize={pageSize}");
            var result = JsonConvert.DeserializeObject<PaginationResult<MemberShare>>(await this.ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(membersByAlbumUri)).ConfigureAwait(false));

            foreach (var member in result.Payload)
            {
                var avatarUrl = $"{this.ApiBase}api/profiles/avatars/{member.Id}";

                member.SetAvatarUri(new Uri(avatarUrl));
            }

            return result;
        }

        /// <summary>
        /// All ids go into one path segment joined by commas, for example album 4 with members 3
        /// and 5 posts to api/albums/4/members/3,5. With no ids, the URL ends in "members/".
        /// </summary>
        public async Task ShareAlbumToMembersAsync(int albumId, params int[] membersId)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var shareAlbumToMembersUri = new Uri($"{this.ApiBase}api/albums/{albumId}/members/{string.Join(",", membersId)}");

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.PostAsync(shareAlbumToMembersUri, new StringContent(string.Empty))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        /// <summary>
        /// Same comma-joined path scheme as ShareAlbumToMembersAsync, but under the families
        /// segment.
        /// </summary>
        public async Task ShareAlbumToFamiliesAsync(int albumId, params int[] familiesIds)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var shareAlbumToFamiliesUri = new Uri($"{this.ApiBase}api/{ResourceName}/{albumId}/families/{string.Join(",", familiesIds)}");

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.PostAsync(shareAlbumToFamiliesUri, new StringContent(string.Empty))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        /// <summary>
        /// Mirrors ShareAlbumToMembersAsync on the same URL shape, using DELETE instead of POST.
        /// </summary>
        public async Task UnshareAlbumToMembersAsync(int albumId, params int[] membersId)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var unshareAlbumToMembersUri = new Uri($"{this.ApiBase}api/{ResourceName}/{albumId}/members/{string.Join(",", membersId)}");

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(unshareAlbumToMembersUri)).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        /// <summary>
        /// Mirrors ShareAlbumToFamiliesAsync, using DELETE instead of POST.
        /// </summary>
        public async Task UnshareAlbumToFamiliesAsync(int albumId, params int[] familiesIds)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var unshareAlbumToFamiliesUri = new Uri($"{this.ApiBase}api/{ResourceName}/{albumId}/families/{string.Join(",", familiesIds)}");

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(unshareAlbumToFamiliesUri)).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);
        }

        /// <summary>
        /// Albums shared with the given member, queried with page, pageSize and memberId.
        /// Thumbnails follow the same first-picture rule as GetAlbumsAsync.
        /// </summary>
        public async Task<PaginationResult<Album>> GetAlbumsByRelativeAsync(int relativeId, int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var sharedAlbumUri = new Uri($"{this.ApiBase}api/{ResourceName}/shared?page={pageIndex}&pageSize={pageSize}&memberId={relativeId}");
            var albumsResult = JsonConvert.DeserializeObject<PaginationResult<Album>>(await this.ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(sharedAlbumUri)).ConfigureAwait(false));

            foreach (var entry in albumsResult.Payload)
            {
                if (entry.Pictures.Any())
                {
                    var picture = entry.Pictures.First();
                    entry.SetThumbnailUrl(new Uri($"{this.ApiBase}api/documents/pictures/{picture.Id}/stream/miniature"));
                }
            }

            return albumsResult;
        }

        /// <summary>
        /// Removes the picture from this album's pictures path. DocumentService.DeletePictureAsync
        /// targets the document itself.
        /// </summary>
        public async Task DeletePictureFromAlbumAsync(int albumId, int pictureId)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var deletePictureUri = new Uri($"{this.ApiBase}api/{ResourceName}/{albumId}/pictures/{pictureId}");

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.DeleteAsync(deletePictureUri)).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);

        }

        public async Task<Album> UpdateAlbumAsync(int albumId, string name, DateTime date)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            var updateAlbumUri = new Uri($"{this.ApiBase}api/{ResourceName}/{albumId}");


            var albumEdit = new {Name = name, Date = date};

            var response = await this.ExecuteRetryRequest(() => authenticatedClient.PutAsync(updateAlbumUri,
                new StringContent(JsonConvert.SerializeObject(albumEdit, new MicrosecondEpochConverter()), Encoding.UTF8, "application/json"))).ConfigureAwait(false);

            await EnsureResponseMessageStatusCode(response);

            // Deserialized as returned, with no thumbnail set, unlike the albums loaded by the
            // read methods.
            return JsonConvert.DeserializeObject<Album>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Returns the same URL that UploadPictureAsync posts to, for callers that perform the
        /// upload themselves.
        /// </summary>
        public Uri GetUploadPictureUri(int albumId)
        {
            return new Uri($"{this.ApiBase}api/albums/{albumId}");
        }
    }
}
