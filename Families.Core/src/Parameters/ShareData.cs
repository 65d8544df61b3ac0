/*
 * What to share: a ShareType and the id of the item.
 */
using Families.Core.Models;

namespace Families.Core.Parameters
{
    public class ShareData
    {
        public ShareType ShareType { get; set; }
        public int ItemIdentifier { get; set; }
    }
}
