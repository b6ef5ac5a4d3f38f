/*
 * Subprocess mapping modes; None is 1, so the default 0 names nothing.
 */
namespace PrireNor.Defs
{
    public enum ESubProcessMappingType
    {
        None = 1,
        MapAll = 2,
        UserDefinedMapping = 3,
    }
}
