/*
 * Declares the two collaboration states, checked out (0) and checked in (1).
 */
namespace Prirenor.MD.BusinessEntities.Common
{
    public enum ECollaborationStatus
    {
        CheckOut = 0,
        CheckIn = 1
    }
}
