namespace System.Data.Linq.Mapping
{
    /// <summary>
    /// Automatic sync enumeration
    /// </summary>
    public enum AutoSync
    {
        /// <summary>
        /// Explicit values. Code that stores or compares these numbers depends on them staying
        /// fixed.
        /// </summary>
        Default = 0,
        Always = 1,
        Never = 2,
        OnInsert = 3,
        OnUpdate = 4,
    }

    /// <summary>
    /// Concurren check enumeration
    /// </summary>
    public enum UpdateCheck
    {
        Always = 0,
        Never = 1,
        WhenChanged = 2,
    }
}
