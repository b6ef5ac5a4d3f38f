namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// Whether a permission is granted on an object.
    /// </summary>
    public enum AuthorizationJsonPermissionStatus
    {
        NoDefined,
        Allow,
        Deny,
        // Granted to the owner only (042 CProfilesAdminSearch)
        ByOwnership
    }
}
