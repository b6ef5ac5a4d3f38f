/*
 * SameSite cookie modes stored as sbyte; None = 0 is the default.
 */
namespace PrireNor.Defs
{
    public enum ESameSite : sbyte
    {
        None = 0,
        Lax = 1,
        Strict = 2,
    }
}
