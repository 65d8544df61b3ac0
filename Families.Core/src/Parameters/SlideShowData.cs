/*
 * Slide-show parameters: kind, item, picture and album ids, and a page to fetch that starts at 1.
 */
using Families.Core.Models;

namespace Families.Core.Parameters
{
    public class SlideShowData
    {
        public SlideShowType SlideShowType { get; set; }
        public int ItemIdentifier { get; set; }
        public int PictureId { get; set; }
        public int AlbumIdentifier { get; set; }
        public int PageToFetch { get; set; } = 1;
    }
}
