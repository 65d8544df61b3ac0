/*
 * Carries the id of the family that a member is to be added to.
 */
namespace Families.Core.Parameters
{
    public class FamilyAddMemberData
    {
        public int FamilyId { get; set; }
    }
}
