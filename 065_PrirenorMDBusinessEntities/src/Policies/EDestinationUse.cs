/*
 * Get or Set use of a destination; Set is implicitly 2, and default 0 names no member.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public enum EDestinationUse
    {
        Get = 1,
        Set
    }
}
