using System;
using Families.Core.Events;

namespace Families.Core.Services
{
    /// <summary>
    /// Upload background job class
    /// </summary>
    public interface IBackgroundUploadJob
    {
        /// <summary>
        /// Is job working
        /// </summary>
        bool IsWorking { get; }

        /// <summary>
        /// Job progress.
        /// </summary>
        int Progress { get; }

        /// <summary>
        /// Gets the picture container identifier.
        /// </summary>
        int PictureContainerId { get; }

        /// <summary>
        /// When a new Picture is uploaded alert the subscribers.
        /// </summary>
        EventHandler<PictureUploadedEventArgs> PictureAdded { get; set; }
    }
}
