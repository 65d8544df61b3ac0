// Stand-in for Dropbox.Api: the Dropbox account is the folder DEVICE/Dropbox of the stand-in
// device, whatever the token. Sign-in is plain: the authorize URI is built and the token fragment
// parsed, with no service behind them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public class DropboxClientConfig
    {
        public DropboxClientConfig(string userAgent) { UserAgent = userAgent; }

        public string UserAgent { get; }
        public HttpClient HttpClient { get; set; }
    }

    public sealed class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken) : this(oauth2AccessToken, null) { }

        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            Files = new FilesUserRoutes(Path.Combine(Android.App.Application.DeviceFolder, "Dropbox"));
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
        public string Name { get; internal set; }
        public string PathLower { get; internal set; }
    }

    public class FileMetadata : Metadata
    {
    }

    public class FolderMetadata : Metadata
    {
    }

    public class ListFolderResult
    {
        public IList<Metadata> Entries { get; internal set; }
    }

    public interface IDownloadResponse<T> : IDisposable
    {
        T Response { get; }
        Task<byte[]> GetContentAsByteArrayAsync();
    }

    public sealed class FilesUserRoutes
    {
        private readonly string root;

        internal FilesUserRoutes(string root) { this.root = root; }

        public Task<ListFolderResult> ListFolderAsync(string path, bool recursive, bool includeMediaInfo, bool includeDeleted, bool includeHasExplicitSharedMembers, bool includeMountedFolders)
        {
            var folder = Find(path);
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException("path/not_found/: " + path);
            var entries = Directory.EnumerateFileSystemEntries(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Select(entry => Describe(entry)).ToList();
            return Task.FromResult(new ListFolderResult { Entries = entries });
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path) { return Download(path); }

        /// <summary>The picture itself stands as its thumbnail.</summary>
        public Task<IDownloadResponse<FileMetadata>> GetThumbnailAsync(string path) { return Download(path); }

        private Task<IDownloadResponse<FileMetadata>> Download(string path)
        {
            var file = Find(path);
            if (!File.Exists(file))
                throw new FileNotFoundException("path/not_found/: " + path);
            return Task.FromResult<IDownloadResponse<FileMetadata>>(new DownloadResponse((FileMetadata)Describe(file), file));
        }

        private Metadata Describe(string entry)
        {
            Metadata metadata = File.Exists(entry) ? new FileMetadata() : new FolderMetadata();
            metadata.Name = Path.GetFileName(entry);
            metadata.PathLower = "/" + Path.GetRelativePath(root, entry).Replace(Path.DirectorySeparatorChar, '/').ToLowerInvariant();
            return metadata;
        }

        /// <summary>The local entry of a Dropbox path, whose letter case does not matter.</summary>
        private string Find(string path)
        {
            var current = Directory.CreateDirectory(root).FullName;
            foreach (var part in (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                var match = Directory.Exists(current) ? Directory.EnumerateFileSystemEntries(current)
                    .FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) : null;
                current = match ?? Path.Combine(current, part);
            }
            return current;
        }

        private sealed class DownloadResponse : IDownloadResponse<FileMetadata>
        {
            private readonly string file;

            public DownloadResponse(FileMetadata response, string file)
            {
                Response = response;
                this.file = file;
            }

            public FileMetadata Response { get; }

            public Task<byte[]> GetContentAsByteArrayAsync() { return File.ReadAllBytesAsync(file); }

            public void Dispose() { }
        }
    }
}
