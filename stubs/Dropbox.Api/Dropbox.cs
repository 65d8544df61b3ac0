// Stand-in for Dropbox.Api: there is no Dropbox service here, so each call of the client fails as a
// call to an unreachable service does (HttpRequestException). Sign-in is plain: the authorize URI is
// built and the token fragment parsed, with no service behind them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public class DropboxClientConfig
    {
        public DropboxClientConfig(string userAgent) { }

        public HttpClient HttpClient { get; set; }
    }

    public sealed class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken) : this(oauth2AccessToken, null) { }

        /// <summary>
        /// Unlike the Dropbox SDK, which sends the token with every request, the token and config
        /// are ignored here; every route below fails anyway.
        /// </summary>
        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            Files = new FilesUserRoutes();
        }

        public FilesUserRoutes Files { get; }

        public void Dispose() { }
    }

    public enum OAuthResponseType
    {
        Code,
        Token,
    }

    public sealed class OAuth2Response
    {
        public OAuth2Response(string accessToken, string state)
        {
            AccessToken = accessToken;
            State = state;
        }

        public string AccessToken { get; }
        public string State { get; }
    }

    public static class DropboxOAuth2Helper
    {
        public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, string redirectUri, string state = null)
        {
            var query = "response_type=" + oauthResponseType.ToString().ToLowerInvariant() + "&client_id=" + Uri.EscapeDataString(clientId)
                + "&redirect_uri=" + Uri.EscapeDataString(redirectUri) + (state != null ? "&state=" + Uri.EscapeDataString(state) : "");
            return new Uri("https://www.dropbox.com/oauth2/authorize?" + query);
        }

        /// <summary>Reads access_token and state from the fragment of the redirect URI.</summary>
        public static OAuth2Response ParseTokenFragment(Uri redirectedUri)
        {
            var fields = redirectedUri.Fragment.TrimStart('#').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
            string token, state;
            if (!fields.TryGetValue("access_token", out token))
                throw new ArgumentException("The fragment holds no access token", nameof(redirectedUri));
            fields.TryGetValue("state", out state);
            return new OAuth2Response(token, state);
        }
    }
}

namespace Dropbox.Api.Files
{
    public abstract class Metadata
    {
        /// <summary>
        /// These have no setter in this stub, so they are always null, unlike the SDK's metadata,
        /// which carries the entry's name and path.
        /// </summary>
        public string Name { get; }
        public string PathLower { get; }
    }

    public class FileMetadata : Metadata
    {
    }

    public class ListFolderResult
    {
        public IList<Metadata> Entries { get; }
    }

    public interface IDownloadResponse<T> : IDisposable
    {
        Task<byte[]> GetContentAsByteArrayAsync();
    }

    public sealed class FilesUserRoutes
    {
        internal FilesUserRoutes() { }

        public Task<ListFolderResult> ListFolderAsync(string path, bool recursive, bool includeMediaInfo, bool includeDeleted, bool includeHasExplicitSharedMembers, bool includeMountedFolders)
        {
            return Task.FromException<ListFolderResult>(Unreachable());
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path) { return Task.FromException<IDownloadResponse<FileMetadata>>(Unreachable()); }

        public Task<IDownloadResponse<FileMetadata>> GetThumbnailAsync(string path) { return Task.FromException<IDownloadResponse<FileMetadata>>(Unreachable()); }

        private static HttpRequestException Unreachable()
        {
            return new HttpRequestException("No Dropbox service can be reached from here");
        }
    }
}
