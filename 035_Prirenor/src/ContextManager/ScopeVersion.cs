/*
 * Numbers the versions of stored scope content from 1 to 5; no member has value 0, so
 * default(ScopeVersion) is not a named value.
 */
namespace PrireNor.ContextManager
{
    public enum ScopeVersion
    {
        Version1 = 1,
        Version2 = 2,
        Version3 = 3,
        Version4 = 4,
        Version5 = 5
    }
}
