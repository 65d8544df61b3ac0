/*
 * Base class for services bound to one REST resource. A subclass names the resource through
 * ResourceName and inherits paged reads, the CRUD calls and a picture upload, all built on the
 * authenticated client and ExecuteRetryRequest from OauthServiceBase. T is the JSON model the
 * resource returns.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Plugins.Authentication;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;
using Newtonsoft.Json;
using Polly;

namespace Families.Core.Services
{
    internal abstract partial class RestApiServiceBase<T> : OauthServiceBase
        where T : class
    {
        /// <summary>
        /// This is the path segment after api/, such as "comments" or "families", used in the
        /// resource URIs these base methods build.
        /// </summary>
        public abstract string ResourceName { get; }

        /// <summary>
        /// Reads one page as a PaginationResult envelope. Page 0 with size 20 requests
        /// api/{ResourceName}?page=0&amp;pageSize=20.
        /// </summary>
        protected virtual async Task<PaginationResult<T>> GetAsync(int pageIndex, int pageSize)
        {
            var authenticatedClient = await GetAuthenticatedClient();

            var content = await ExecuteRetryRequest(
                    () =>
                        authenticatedClient.GetStringAsync(new Uri(
                            $"{ApiBase}api/{ResourceName}?page={pageIndex}&pageSize={pageSize}")))
                .ConfigureAwait(false);
            return JsonConvert.DeserializeObject<PaginationResult<T>>(content);
        }

        /// <summary>
        /// Posts the picture to uploadUri, always as JPEG in the "attachment" form field. The
        /// stream is read once (and not disposed here); each attempt builds its own content from
        /// those bytes.
        /// </summary>
        protected async Task<HttpResponseMessage> PostPictureAsync(string uploadUri, PictureInfo pictureInfo)
        {
            var authenticatedClient = await GetAuthenticatedClient();
            byte[] pictureBytes;
            using (var buffer = new MemoryStream())
            {
                // Copying starts at the stream's current position, so a caller that has already
                // read from the stream must rewind it first.
                await pictureInfo.Stream.CopyToAsync(buffer).ConfigureAwait(false);
                pictureBytes = buffer.ToArray();
            }

            // The raw response is returned with no status check, so callers must check it
            // themselves.
            return await ExecuteRetryRequest(() =>
            {
                var pictureContent = new ByteArrayContent(pictureBytes);
                pictureContent.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                var content = new MultipartFormDataContent {{pictureContent, "attachment", pictureInfo.FileName}};
                return authenticatedClient.PostAsync(new Uri(uploadUri), content);
            }).ConfigureAwait(false);
        }
    }
}
