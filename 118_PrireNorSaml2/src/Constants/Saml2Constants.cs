namespace PrireNor.Saml2.Constants
{
    /// <summary>
    /// Namespaces, bindings and status codes of SAML 2.0 (core, bindings and metadata).
    /// </summary>
    public static class Saml2Constants
    {
        public const string Assertion = "urn:oasis:names:tc:SAML:2.0:assertion";
        public const string Protocol = "urn:oasis:names:tc:SAML:2.0:protocol";
        public const string Metadata = "urn:oasis:names:tc:SAML:2.0:metadata";
        public const string XmlDSig = "http://www.w3.org/2000/09/xmldsig#";
        public const string XmlEnc = "http://www.w3.org/2001/04/xmlenc#";

        public const string Version = "2.0";

        public const string BindingHttpRedirect = "urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect";
        public const string BindingHttpPost = "urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST";

        public const string RsaSha1 = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
        public const string RsaSha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        public const string Sha1 = "http://www.w3.org/2000/09/xmldsig#sha1";
        public const string Sha256 = "http://www.w3.org/2001/04/xmlenc#sha256";

        public const string StatusSuccess = "urn:oasis:names:tc:SAML:2.0:status:Success";

        /// <summary>
        /// xs:dateTime in UTC, as SAML requires for IssueInstant and the validity times.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";
    }
}
