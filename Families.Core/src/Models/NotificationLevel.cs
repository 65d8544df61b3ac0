using System.Runtime.Serialization;

namespace Families.Core.Models
{
    /// <summary>
    /// Enum notification level.
    /// </summary>
    [DataContract()]
    public enum NotificationLevel
    {
        /// <summary>
        /// The total.
        /// </summary>
        [EnumMember(Value = "TOTAL")]
        Total,
        /// <summary>
        /// The partial.
        /// </summary>
        [EnumMember(Value = "PARTIAL")]
        Partial,
        /// <summary>
        /// The disabled.
        /// </summary>
        [EnumMember(Value = "DISABLED")]
        Disabled
    }
}
