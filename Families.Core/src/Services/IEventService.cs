using System;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;

namespace Families.Core.Services
{
    /// <summary>
    /// Interface event service.
    /// </summary>
    public interface IEventService : ISlideShowService, IUploadable
    {
        /// <summary>
        /// Gets the events async.
        /// </summary>
        /// <returns>The events async.</returns>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Event>> GetEventsAsync(int pageIndex, int pageSize);

        /// <summary>
        /// Gets the event async.
        /// </summary>
        /// <returns>The event async.</returns>
        /// <param name="identifier">Identifier.</param>
        Task<Event> GetEventAsync(int identifier);

        /// <summary>
        /// Gets the event pictures async.
        /// </summary>
        /// <returns>The event pictures async.</returns>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Picture>> GetEventPicturesAsync(int eventId, int pageIndex, int pageSize);

        /// <summary>
        /// Gets the event comments async.
        /// </summary>
        /// <returns>The event comments async.</returns>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Comment>> GetEventCommentsAsync(int eventId, int pageIndex, int pageSize);

        /// <summary>
        /// Gets the event attendees async.
        /// </summary>
        /// <returns>The event attendees async.</returns>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<Member>> GetEventAttendeesAsync(int eventId, int pageIndex, int pageSize);

        /// <summary>
        /// Creates the event from code async.
        /// </summary>
        /// <returns>The event from code async.</returns>
        /// <param name="code">Code.</param>
        Task<Event> CreateEventFromCodeAsync(string code);

        /// <summary>
        /// Creates the event from name async.
        /// </summary>
        /// <returns>The event from name async.</returns>
        /// <param name="name">Name.</param>
        /// <param name="date">Date.</param>
        /// <param name="qrCodeEnabled">If set to <c>true</c> QR code enabled.</param>
        Task<Event> CreateEventFromNameAsync(string name, DateTime date, bool qrCodeEnabled);

        /// <summary>
        /// Uploads the picture async.
        /// </summary>
        /// <returns>The picture async.</returns>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="pictureInfo">Picture info.</param>
        Task<Picture> UploadPictureAsync(int eventId, PictureInfo pictureInfo);

        /// <summary>
        /// Deletes the event async.
        /// </summary>
        /// <returns>The event async.</returns>
        /// <param name="eventIdentifier">Event identifier.</param>
        Task DeleteEventAsync(int eventIdentifier);

        /// <summary>
        /// Gets the families share by event async.
        /// </summary>
        /// <returns>The families share by event async.</returns>
        /// <param name="eventId">Identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<FamilyShare>> GetFamiliesShareByEventAsync(int eventId, int pageIndex, int pageSize);

        /// <summary>
        /// Gets the members share by event async.
        /// </summary>
        /// <returns>The members share by event async.</returns>
        /// <param name="eventId">Identifier.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        Task<PaginationResult<MemberShare>> GetMembersShareByEventAsync(int eventId, int pageIndex, int pageSize);


        /// <summary> 
        /// Shares the event to members async. 
        /// </summary> 
        /// <returns>The event to members async.</returns> 
        /// <param name="eventId">Event identifier.</param> 
        /// <param name="membersId">Identifier.</param> 
        Task ShareEventToMembersAsync(int eventId, params int[] membersId);

        /// <summary> 
        /// Shares the event to families async. 
        /// </summary> 
        /// <returns>The event to families async.</returns> 
        /// <param name="eventId">Event identifier.</param> 
        /// <param name="familiesIds">Identifier.</param> 
        Task ShareEventToFamiliesAsync(int eventId, params int[] familiesIds);


        /// <summary> 
        /// Unshares the event to members async. 
        /// </summary> 
        /// <returns>The event to members async.</returns> 
        /// <param name="eventId">Event identifier.</param> 
        /// <param name="membersId">Identifier.</param> 
        Task UnshareEventToMembersAsync(int eventId, params int[] membersId);

        /// <summary>
        /// Leaves the event. 
        /// </summary>
        /// <returns>The event async.</returns>
        /// <param name="eventIdentifier">Event identifier.</param>
        Task LeaveEventAsync(int eventIdentifier);

        /// <summary> 
        /// Unshares the event to families async. 
        /// </summary> 
        /// <returns>The event to families async.</returns> 
        /// <param name="eventId">Event identifier.</param> 
        /// <param name="familiesIds">Identifier.</param> 
        Task UnshareEventToFamiliesAsync(int eventId, params int[] familiesIds);

        /// <summary>
        /// Updates the cover async.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="pictureId">Picture identifier.</param>
        Task<Uri> UpdateCoverAsync(int eventId, int pictureId);

        /// <summary>
        /// Updates the cover event
        /// </summary>
        /// <param name="event">Event.</param>
        /// <param name="pictureId">Picture identifier.</param>
        void UpdateCover(Event @event, int pictureId);

        /// <summary>
        /// Deletes the picture from the event
        /// </summary>
        /// <param name="eventId">event identifier from where to remove picture</param>
        /// <param name="pictureId">picture identifier.</param>
        Task DeletePictureFromEventAsync(int eventId, int pictureId);

        /// <summary>
        /// Is the photo mine.
        /// </summary>
        /// <returns><c>true</c>, if photo mine was ised, <c>false</c> otherwise.</returns>
        /// <param name="pictureToCheck">Picture to check.</param>
        bool IsPhotoMine(Picture pictureToCheck);
    }
}
