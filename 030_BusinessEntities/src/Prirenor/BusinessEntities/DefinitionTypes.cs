namespace Prirenor.BusinessEntities
{
    /// <summary>
    /// Values start at 10000, apart from the small ids used in other enums.
    /// </summary>
    public enum DefinitionTypes
    {
        FAVORITES = 10000,

        // Object types of the favorites' tag definitions; 10001 to 10003 are TagsTypes ids.
        Cases = 10004,
        Workflow = 10005,
        Users = 10006
    }
}
