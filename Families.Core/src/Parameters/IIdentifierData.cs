namespace Families.Core.Parameters
{
    /// <summary>
    /// Interface identifier data.
    /// </summary>
    public interface IIdentifierData
    {
        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        int ItemIdentifier { get; set; }
    }
}
