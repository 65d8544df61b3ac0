/*
 * Reads and posts the comments on one picture of an album through the REST API, under the
 * "comments" resource name given to RestApiServiceBase. Both calls get an authenticated client,
 * send through ExecuteRetryRequest, and set each returned poster's avatar URI to
 * api/profiles/avatars/{posterId} so views can load it from the API.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using Newtonsoft.Json;
using Polly;

namespace Families.Core.Services.Comments
{
    internal class CommentService : RestApiServiceBase<Comment>, ICommentService
    {
        public override string ResourceName
        {
            get { return "comments"; }
        }

        public async Task<PaginationResult<Comment>> GetPictureCommentsAsync(int albumIdentifier, int pictureIdentifier, int pageIndex, int pageSize)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            // The album and picture ids form the path, and paging goes in the query. For album 4,
            // picture 12, page 0 and size 20, the URI is
            // {ApiBase}api/comments/4/12?page=0&pageSize=20.
            var commentsUri = new Uri($"{ApiBase}api/{ResourceName}/{albumIdentifier}/{pictureIdentifier}?page={pageIndex}&pageSize={pageSize}");

            var response = await ExecuteRetryRequest(() => authenticatedClient.GetStringAsync(commentsUri)).ConfigureAwait(false);
            PaginationResult<Comment> comments = JsonConvert.DeserializeObject<PaginationResult<Comment>>(response);

            foreach (var comment in comments.Payload)
            {
                comment.Poster.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{comment.Poster.Id}"));
            }

            return comments;
        }

        public async Task<Comment> PostCommentAsync(int albumIdentifier, int pictureIdentifier, string newComment)
        {
            HttpClient authenticatedClient = await GetAuthenticatedClient();
            var commentsUri = new Uri($"{ApiBase}api/{ResourceName}/{albumIdentifier}/{pictureIdentifier}");

            // The comment text is sent as the raw body, not wrapped in a JSON object.
            var response = await ExecuteRetryRequest(() => authenticatedClient.PostAsync(commentsUri,
                new StringContent(newComment, Encoding.UTF8, "application/json"))).ConfigureAwait(false);
            
            await EnsureResponseMessageStatusCode(response);

            // The status is checked above before the reply is parsed as the created Comment.
            var comment = JsonConvert.DeserializeObject<Comment>(await response.Content.ReadAsStringAsync());

            comment.Poster.SetAvatarUri(new Uri($"{ApiBase}api/profiles/avatars/{comment.Poster.Id}"));

            return comment;
        }
    }
}
