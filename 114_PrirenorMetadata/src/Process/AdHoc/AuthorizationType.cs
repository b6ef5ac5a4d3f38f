namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Kind of an authorized item of a live process.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum AuthorizationType
    {
        User,
        UserGroup
    }
}
