using Families.Core.Models;
using Families.Core.Services;

namespace Families.Droid.Platform.Services
{
    /// <summary>
    /// The upload service as its bound clients see it: one upload job per album or event.
    /// </summary>
    internal interface IDroidUploadIntentService
    {
        IBackgroundUploadJob GetUploadJobByAlbum(ContainerType containerType, int albumId);
    }
}
