using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// upploadable service
    /// </summary>
    public interface IUploadable
    {
        /// <summary>
        /// Uploads the picture async.
        /// </summary>
        /// <returns>The picture async.</returns>
        /// <param name="albumId">Album identifier.</param>
        /// <param name="pictureInfo">Picture info.</param>
        Task<Picture> UploadPictureAsync(int albumId, PictureInfo pictureInfo);
    }
}
