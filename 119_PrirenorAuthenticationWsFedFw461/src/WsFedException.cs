using System;

namespace Prirenor.Authentication.WsFed.Fw461
{
    /// <summary>
    /// A WS-Federation step that failed, with the fault code (<see cref="Models.WsFedFaultCodes"/>)
    /// the result reports for it.
    /// </summary>
    public class WsFedException : Exception
    {
        public WsFedException(string faultcode, string message, Exception innerException = null) : base(message, innerException)
        {
            Faultcode = faultcode;
        }

        public string Faultcode { get; private set; }
    }
}
