using PrireNor.Saml2.ProtocolMessage;

namespace PrireNor.Saml2.DA.Model
{
    /// <summary>
    /// A SAML2 session (a row of BAASSERTIONSESSIONHANDLER): the assertion that opened it, the
    /// IdP, the hashed HTTP session id ("_" + SHA-256 of the authentication cookie), the IdP's
    /// SessionIndex and the "domain\username" signed in.
    /// </summary>
    public class AssertionSessionHandler
    {
        public Saml2AssertionLite Assertion { get; set; }

        public string AssertionId { get; set; }

        public string EntityId { get; set; }

        public string HttpSessionId { get; set; }

        /// <summary>
        /// When the assertion expires, in milliseconds since 1970-01-01 UTC.
        /// </summary>
        public double ExpirationTimeAssertion { get; set; }

        public string SessionIndex { get; set; }

        public string Username { get; set; }
    }
}
