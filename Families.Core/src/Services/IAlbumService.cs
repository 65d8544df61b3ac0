using System;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface album service.
    /// </summary>
    public interface IAlbumService : ISlideShowService, IUploadable
    {
        /// <summary>
        /// Gets the albums async.
        /// </summary>
        /// <returns>The albums async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Album>> GetAlbumsAsync(int pageIndex, int pageSize);

        /// <summary>
        /// Gets the album async.
        /// </summary>
        /// <returns>The album async.</returns>
        /// <param name="identifier">Identifier.</param>
        Task<Album> GetAlbumAsync(int identifier);

        /// <summary>
        /// Gets the album pictures async.
        /// </summary>
        /// <returns>The album pictures async.</returns>
        /// <param name="albumId">Album identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Picture>> GetAlbumPicturesAsync(int albumId, int pageIndex, int pageSize);

        /// <summary>
        /// Gets the album comments async.
        /// </summary>
        /// <returns>The album comments async.</returns>
        /// <param name="albumId">Album identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Comment>> GetAlbumCommentsAsync(int albumId, int pageIndex, int pageSize);

        /// <summary>
        /// Uploads the picture async.
        /// </summary>
        /// <returns>The picture async.</returns>
        /// <param name="albumId">Album identifier.</param>
        /// <param name="pictureInfo">Picture info.</param>
        Task<Picture> UploadPictureAsync(int albumId, PictureInfo pictureInfo);

        /// <summary>
        /// Gets the upload picture URI.
        /// </summary>
        /// <returns>The upload picture URI.</returns>
        /// <param name="albumId">Album identifier.</param>
        Uri GetUploadPictureUri(int albumId);

        /// <summary>
        /// Deletes the album async.
        /// </summary>
        /// <returns>The album async.</returns>
        /// <param name="albumIdentifier">Album identifier.</param>
        Task DeleteAlbumAsync(int albumIdentifier);

        /// <summary>
        /// Updates the cover async.
        /// </summary>
        /// <param name="albumIdentifier">Album identifier.</param>
        /// <param name="pictureId">Picture identifier.</param>
        Task<Uri> UpdateCoverAsync(int albumIdentifier, int pictureId);

        /// <summary>
        /// Updates the cover album
        /// </summary>
        /// <param name="album">Album.</param>
        /// <param name="pictureId">Picture identifier.</param>
        void UpdateCover(Album album, int pictureId);

        /// <summary>
        /// Creates the album async.
        /// </summary>
        /// <returns>The album async.</returns>
        /// <param name="name">Name.</param>
        /// <param name="date">Date.</param>
        Task<Album> CreateAlbumAsync(string name, DateTime date);

        /// <summary>
        /// Gets the families share by album async.
        /// </summary>
        /// <returns>The families share by album async.</returns>
        /// <param name="albumId">Identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<FamilyShare>> GetFamiliesShareByAlbumAsync(int albumId, int pageIndex, int pageSize);

        /// <summary>
        /// Gets the members share by album async.
        /// </summary>
        /// <returns>The members share by album async.</returns>
        /// <param name="albumId">Identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<MemberShare>> GetMembersShareByAlbumAsync(int albumId, int pageIndex, int pageSize);


        /// <summary> 
        /// Shares the album to members async. 
        /// </summary> 
        /// <returns>The album to members async.</returns> 
        /// <param name="albumId">Album identifier.</param> 
        /// <param name="membersId">Identifier.</param> 
        Task ShareAlbumToMembersAsync(int albumId, params int[] membersId);

        /// <summary> 
        /// Shares the album to families async. 
        /// </summary> 
        /// <returns>The album to families async.</returns> 
        /// <param name="albumId">Album identifier.</param> 
        /// <param name="familiesIds">Identifier.</param> 
        Task ShareAlbumToFamiliesAsync(int albumId, params int[] familiesIds);


        /// <summary> 
        /// Unshares the album to members async. 
        /// </summary> 
        /// <returns>The album to members async.</returns> 
        /// <param name="albumId">Album identifier.</param> 
        /// <param name="membersId">Identifier.</param> 
        Task UnshareAlbumToMembersAsync(int albumId, params int[] membersId);

        /// <summary> 
        /// Unshares the album to families async. 
        /// </summary> 
        /// <returns>The album to families async.</returns> 
        /// <param name="albumId">Album identifier.</param> 
        /// <param name="familiesIds">Identifier.</param> 
        Task UnshareAlbumToFamiliesAsync(int albumId, params int[] familiesIds);

        /// <summary>
        /// Gets the families albums async
        /// </summary>
        /// <returns>Albums</returns>
        /// <param name="relativeId">relative identifier</param>
        /// <param name="pageIndex">page index</param>
        /// <param name="pageSize">pagesize</param>
        Task<PaginationResult<Album>> GetAlbumsByRelativeAsync(int relativeId, int pageIndex, int pageSize);

        /// <summary>
        /// Updates the album
        /// </summary>
        /// <returns>The album</returns>
        /// <param name="albumId">identifier of the album</param>
        /// <param name="name">new name</param>
        /// <param name="date">new date</param>
        Task<Album> UpdateAlbumAsync(int albumId, string name, DateTime date);

        /// <summary>
        /// Deletes the picture from the album
        /// </summary>
        /// <param name="albumId">album identifier from where to remove picture</param>
        /// <param name="pictureId">picture identifier.</param>
        Task DeletePictureFromAlbumAsync(int albumId, int pictureId);
    }
}
