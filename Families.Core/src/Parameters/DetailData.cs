/*
 * Identifies an item by id; IsMine starts true unless a caller clears it.
 */
namespace Families.Core.Parameters
{
    public class DetailData : IIdentifierData
    {
        public DetailData()
        {
            IsMine = true;
        }
        public bool IsMine { get; set; }

        public int ItemIdentifier { get; set; }
    }
}
