/*
 * Album id and picture id that together identify one picture.
 */
namespace Families.Core.Parameters
{
    public class PictureData
    {
        public int AlbumId { get; set; }

        public int PictureId { get; set; }
    }
}
