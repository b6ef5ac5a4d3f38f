namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// Defines type of authorization item
    /// </summary>
    public enum AuthorizationItemType
    {
        UserGroup = 0,
        /// <summary>
        /// Role is implicitly 1 and Stakeholder 2; inserting a member shifts them.
        /// </summary>
        Role,
        Stakeholder
    }
}
