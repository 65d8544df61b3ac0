using System.Runtime.Serialization;

namespace Families.Core.Models
{
    /// <summary>
    /// Enum premium account type.
    /// </summary>
    public enum PremiumAccountType
    {
        /// <summary>
        /// The four k.
        /// </summary>
        [EnumMember(Value = "FOURK")]
        FourK,
        /// <summary>
        /// The unlimited.
        /// </summary>
        [EnumMember(Value = "UNLIMITED")]
        Unlimited
    }
}
