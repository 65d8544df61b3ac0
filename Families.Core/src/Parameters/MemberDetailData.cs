/*
 * Member id, name and an IsMe flag for opening that member's details.
 */
namespace Families.Core.Parameters
{
    public class MemberDetailData : IIdentifierData
    {
        public int ItemIdentifier { get; set; }
        public string Name { get; set; }
        public bool IsMe { get; set; }
    }
}
