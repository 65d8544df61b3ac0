namespace Families.Core.Models
{
    /// <summary>
    /// Interface IDismissDialog.
    /// </summary>
    public interface IDismissDialog
    {
        /// <summary>
        /// Dismiss this instance.
        /// </summary>
        void Dismiss();
    }
}
