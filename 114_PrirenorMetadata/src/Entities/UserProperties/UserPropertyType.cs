namespace Prirenor.Metadata.Entities.UserProperties
{
    /// <summary>
    /// Who defined a user property; the names match PrireNor.Defs.EUserPropertyType, which callers parse them into.
    /// </summary>
    public enum UserPropertyType
    {
        System = 1,
        User = 2
    }
}
