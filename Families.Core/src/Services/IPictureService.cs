using System.Collections.Generic;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Picture service interface
    /// </summary>
    public interface IPictureService
    {
        /// <summary>
        /// Save the picture in local library
        /// </summary>
        /// <param name="picture">Picture to save</param>
        /// <returns>Task awaiting for save to finish</returns>
        Task SavePictureToLibrary(Picture picture);

        /// <summary>
        /// Gets the pictures from library async.
        /// </summary>
        /// <returns>The pictures from library async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<LocalPictureInfo>> GetPicturesFromLibraryAsync(int pageIndex, int pageSize);

        /// <summary>
        /// Gets the pictures info from local async.
        /// </summary>
        /// <returns>The pictures info from local async.</returns>
        /// <param name="localPicturesInfos">Local pictures infos.</param>
        Task<IEnumerable<PictureInfo>> GetPicturesInfoFromLocalAsync(IEnumerable<LocalPictureInfo> localPicturesInfos);

        /// <summary>
        /// Gets the picture info from local async.
        /// </summary>
        /// <returns>The picture info from local async.</returns>
        /// <param name="localPictureInfo">Local picture info.</param>
        Task<PictureInfo> GetPictureInfoFromLocalAsync(LocalPictureInfo localPictureInfo);
    }
}
