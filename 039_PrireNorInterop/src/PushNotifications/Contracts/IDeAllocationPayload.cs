namespace PrireNor.Interop.PushNotifications.Contracts
{
    /// <summary>
    /// Payload for a withdrawn task; it adds nothing to the base payload.
    /// </summary>
    public interface IDeAllocationPayload : IPayload
    {
    }
}
