using System;

namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// Outcome of a WS-Federation operation: the result when it succeeded, else the fault
    /// (<see cref="Message"/>) and the exception that caused it.
    /// </summary>
    public class WsFedResult<T>
    {
        public bool Succeeded { get; private set; }

        public T Result { get; private set; }

        public Exception Failure { get; private set; }

        public Message Message { get; private set; }

        public static WsFedResult<T> Success(T result)
        {
            return new WsFedResult<T> { Succeeded = true, Result = result };
        }

        public static WsFedResult<T> Fail(string faultcode, Exception failure)
        {
            return new WsFedResult<T>
            {
                Succeeded = false,
                Failure = failure,
                Message = new Message { Faultcode = faultcode, Faultstring = failure.Message }
            };
        }
    }
}
