/*
 * Parameter object with no members, passed where no data is needed.
 */
namespace Families.Core.Parameters
{
    public class EmptyData
    {
        public EmptyData()
        {
        }
    }
}
