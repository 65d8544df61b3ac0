using System.Collections.Generic;
using System.Threading.Tasks;
using Families.Core.Events;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface background upload service
    /// </summary>
    public interface IUploadBackgroundService
    {
        /// <summary>
        /// Gets upload job by id.
        /// </summary>
        /// <returns>The upload job by album identifier.</returns>
        /// <param name="containerType">container type.</param>
        /// <param name="albumId">Album identifier.</param>
        Task<IBackgroundUploadJob> GetUploadJobByAlbumIdAsync(ContainerType containerType, int albumId);

        /// <summary>
        /// Generate upload job for the specified picturesToUpload.
        /// </summary>
        /// <param name="containerType">container type.</param>
        /// <param name="pictureContainer">Picture container.</param>
        /// <param name="picturesToUpload">Pictures to upload.</param>
        void GenerateUploadJobAsync(ContainerType containerType, IPictureContainer pictureContainer, IEnumerable<LocalPictureInfo> picturesToUpload);
    }
}
