/*
 * Pairs a success flag with one value: the success result's value, such as a registration id, or
 * else the error text.
 */
using PrireNor.Interop.PushNotifications.Contracts;

namespace PrireNor.Interop.PushNotifications.Implementations
{
    internal class RegisterResponse : IRegisterResponse
    {
        public bool IsSuccessful { get; }

        public object Value { get; }

        internal RegisterResponse(bool isSuccessful, object value)
        {
            IsSuccessful = isSuccessful;
            Value = value;
        }
    }
}
