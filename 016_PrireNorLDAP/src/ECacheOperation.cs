/*
 * Lists the two kinds of change a cache operation can carry.
 */
namespace Prirenor.LDAP
{
    public enum ECacheOperation
    {
        Add,
        Remove
    }
}
