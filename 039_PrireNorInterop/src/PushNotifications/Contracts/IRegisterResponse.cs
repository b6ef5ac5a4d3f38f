/*
 * Outcome of a registration call, a success flag plus an untyped value.
 */
namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IRegisterResponse
    {
        bool IsSuccessful { get; }

        object Value { get; }
    }
}
