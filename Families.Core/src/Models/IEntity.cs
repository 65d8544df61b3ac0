namespace Families.Core.Models
{
    /// <summary>
    /// IEntity has an Id member
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Gets the Id.
        /// </summary>
        int Id { get; }
    }
}
