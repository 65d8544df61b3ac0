/*
 * JSON-mapped picture container that the upload service reads from the UploadData intent extra;
 * the ownsAlbum field maps to IsMine.
 */
using Families.Core.Models;
using Newtonsoft.Json;

namespace Families.Droid.Platform.Services
{
    internal class DroidPictureContainer : IPictureContainer
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("ownsAlbum")]
        public bool IsMine { get; set; }
    }
}
