namespace PrireNor.Web.Interfaces.MappingComponent.Model
{
    public enum MappingVersion
    {
        /// <summary>
        /// Starts at 1, so default(MappingVersion) is 0 and is not a named version.
        /// </summary>
        Version01 = 1,
        Version02,
        Version03,
        // The versions 017 compares with (Version56, Static and later, Debug).
        Version56,
        Static,
        Debug
    }
}
