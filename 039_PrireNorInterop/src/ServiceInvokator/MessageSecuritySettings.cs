namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// A message security setting of an interface: its kind ("PlainHeaderToken",
    /// "SecureConversationHeaderToken", "BasicHttpAuthentication", ...) and the credentials it uses.
    /// </summary>
    public class MessageSecuritySettings
    {
        public string Type { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>How the service certificate is validated (as the interface's message security gives it).</summary>
        public string Authenticationcertificatevalidationmode { get; set; }
    }
}
