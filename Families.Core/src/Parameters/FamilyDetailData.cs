/*
 * Family id plus a Name that only code in this assembly can set.
 */
namespace Families.Core.Parameters
{
    public class FamilyDetailData : IIdentifierData
    {
        public int ItemIdentifier { get; set; }
        public string Name { get; internal set; }
    }
}
