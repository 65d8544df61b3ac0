/*
 * Reads and deletes picture documents through the documents and files endpoints, using the
 * authenticated client from OauthServiceBase and Json.NET for replies. Requests go straight to the
 * client, with no ExecuteRetryRequest wrapper. Every Picture it returns gets thumbnail and
 * full-size URLs derived from its Id, the same pattern AlbumService uses.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;


namespace Families.Core.Services
{
    internal class DocumentService : OauthServiceBase, IDocumentService, ISlideShowService
    {
        /// <summary>
        /// Deletes by document id under api/documents, and checks the status code before returning.
        /// </summary>
        public async Task DeletePictureAsync(int pictureId)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var deleteUri = new Uri($"{this.ApiBase}api/documents/{pictureId}");

            var response = await authenticatedClient.DeleteAsync(deleteUri);
            await EnsureResponseMessageStatusCode(response);
        }

        public async Task<Picture> GetPictureDocumentAsync(int pictureId)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var resourceUri = new Uri($"{this.ApiBase}api/documents/{pictureId}");

            var picture = JsonConvert.DeserializeObject<Picture>(await authenticatedClient.GetStringAsync(resourceUri));

            picture.SetImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream/miniature", this.ApiBase, picture.Id)));
            picture.SetFullSizeImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream", this.ApiBase, picture.Id)));

            return picture;
        }

        /// <summary>
        /// The query puts pageSize before page, for example api/files?pageSize=20&amp;page=2.
        /// </summary>
        public async Task<PaginationResult<Picture>> GetPicturesAsync(int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var resourceUri = new Uri($"{this.ApiBase}api/files?pageSize={pageSize}&page={pageIndex}");

            var pictures = JsonConvert.DeserializeObject<PaginationResult<Picture>>(await authenticatedClient.GetStringAsync(resourceUri));

            foreach (var entry in pictures.Payload)
            {
                entry.SetImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream/miniature", this.ApiBase, entry.Id)));
                entry.SetFullSizeImageUri(new Uri(string.Format("{0}api/documents/pictures/{1}/stream", this.ApiBase, entry.Id)));
            }

            return pictures;
        }

        /// <summary>
        /// ISlideShowService overload; it forwards only pageIndex and pageSize to the two-argument
        /// overload.
        /// </summary>
        public Task<PaginationResult<Picture>> GetPicturesAsync(int entityId, int pageIndex, int pageSize)
        {
            return GetPicturesAsync(pageIndex, pageSize);
        }
    }
}
