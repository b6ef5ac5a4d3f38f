namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Values of a catalog object's Deleted flag, as the relational tables store it (DELETED = 0 / 1).
    /// </summary>
    internal static class IntEntityState
    {
        public const int ACTIVE = 0;

        public const int DELETED = 1;
    }
}
