namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// Whether a permission is granted on an object.
    /// </summary>
    public enum AuthorizationJsonPermissionStatus
    {
        NoDefined,
        Allow,
        Deny
    }
}
