namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Permission access type.
    /// </summary>
    public enum MetadataAuthorizationPermissionAccess
    {
        /// <summary>
        /// Allow is value 0, so an unset access field reads as Allow.
        /// </summary>
        Allow = 0,
        Deny = 1,
        None = 2
    }
}
