namespace Families
{
    /// <summary>
    /// The codes an editing page passes to its UpdateDelegate: Delete when the item was deleted,
    /// Rename when it was changed, Refresh when the list it came from should be read again.
    /// </summary>
    public static class UpdateType
    {
        public const int Delete = 0;
        public const int Rename = 1;
        public const int Refresh = 2;
    }

    /// <summary>
    /// The update codes as the receiving lists test them.
    /// </summary>
    public static class Update
    {
        public enum Action { Remove = UpdateType.Delete, Finish = UpdateType.Refresh }
    }
}
