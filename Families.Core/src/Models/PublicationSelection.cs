/*
 * Pairs a publication id with the id of one picture chosen from it; only the constructor sets
 * either value.
 */
namespace Families.Core.Models
{
    public class PublicationSelection
    {
        public PublicationSelection(int publicationId, int selectedPictureId)
        {
            PublicationId = publicationId;
            SelectedPictureId = selectedPictureId;
        }

        public int PublicationId { get; private set; }

        public int SelectedPictureId { get; private set; }
    }
}
