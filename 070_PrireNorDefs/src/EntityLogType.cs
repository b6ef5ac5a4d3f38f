/*
 * Logged entity change kinds: add 1, update 2, delete 3.
 */
namespace PrireNor.Defs
{
    public enum EntityLogType
    {
        Add = 1,
        Update = 2,
        Delete = 3
    }
}
