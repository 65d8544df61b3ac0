using Families.Core.Models;
using Newtonsoft.Json.Linq;

namespace Families.Core.Converters
{
    /// <summary>
    /// Has no Create override and therefore stays abstract.
    /// </summary>
    internal class NotificationJsonCreationConverter : JsonCreationConverterBase<Notification>
    {
    }
}
