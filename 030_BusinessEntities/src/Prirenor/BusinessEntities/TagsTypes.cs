/*
 * Tag kinds with explicit ids 10001 to 10003, and NONE at zero.
 */
namespace Prirenor.BusinessEntities
{
    public enum TagsTypes
    {
        NONE = 0,
        CASES = 10001,
        WFCLASS = 10002,
        IDUSER = 10003
    }
}
