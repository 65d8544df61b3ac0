/*
 * Maps any picture container to a DetailData, copying only its IsMine flag and its Id as the item
 * identifier.
 */
using Families.Core.Models;
using Families.Core.Parameters;

namespace Families.Core.Extensions
{
    public static class PictureContainerExtensions
    {
        public static DetailData ToDetailData(this IPictureContainer pictureContainer)
        {
            return new DetailData()
            {
                IsMine = pictureContainer.IsMine,
                ItemIdentifier = pictureContainer.Id
            };
        }
    }
}
