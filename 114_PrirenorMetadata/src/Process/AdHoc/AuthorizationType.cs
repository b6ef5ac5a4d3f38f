namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Kind of an authorized item of a live process.
    /// </summary>
    public enum AuthorizationType
    {
        User,
        UserGroup
    }
}
