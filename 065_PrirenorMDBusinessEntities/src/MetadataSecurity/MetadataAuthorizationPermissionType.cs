/*
 * Eight permission kinds, numbered 0 to 7; FullAccess is the zero value and None is the last.
 */
namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Permission type.
    /// </summary>
    public enum MetadataAuthorizationPermissionType
    {
        FullAccess = 0,
        Modify = 1,
        Creation = 2,
        Delete = 3,
        View = 4,
        Refer = 5,
        Encryption = 6,
        None = 7
    }
}
