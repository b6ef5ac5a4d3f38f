/*
 * Kind of push payload, either an allocation or a de-allocation notice.
 */
namespace PrireNor.Interop.PushNotifications.Contracts
{
    public enum ENotificationType
    {
        Allocation,
        DeAllocation
    }
}
