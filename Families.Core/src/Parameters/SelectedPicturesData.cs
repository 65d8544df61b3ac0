/*
 * Snapshot of chosen local pictures: the internal constructor copies the sequence with ToList, so
 * later changes to the source are not seen, and a null source throws.
 */
using System.Collections.Generic;
using System.Linq;
using Families.Plugins.PictureChooser.Models;

namespace Families.Core.Parameters
{
    public class SelectedPicturesData
    {
        internal SelectedPicturesData(IEnumerable<LocalPictureInfo> selectedPictures)
        {
            SelectedPictures = selectedPictures.ToList();
        }

        public IEnumerable<LocalPictureInfo> SelectedPictures { get; }
    }
}
