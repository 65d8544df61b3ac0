/*
 * Base opener parameter; it holds only the OpeningType.
 */
namespace Families.Core.Parameters
{
    public class OpenerData
    {
        public OpeningType OpeningType { get; set; }
    }
}
