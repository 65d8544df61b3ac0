namespace Families.Core.Services
{
    /// <summary>
    /// Ownership check shared by services that must decide whether the current user owns an object.
    /// </summary>
    public interface IOauthServiceBase
    {
        /// <summary>
        /// Is object mine
        /// </summary>
        /// <param name="id">Identifier of object owner</param>
        /// <returns>True if owner is me</returns>
        bool IsObjectMine(int id);
    }
}
