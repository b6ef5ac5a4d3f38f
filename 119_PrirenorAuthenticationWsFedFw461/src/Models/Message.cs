namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// The fault of a failed WS-Federation operation: a code of <see cref="WsFedFaultCodes"/> and
    /// its text.
    /// </summary>
    public class Message
    {
        public string Faultcode { get; set; }

        public string Faultstring { get; set; }
    }
}
