namespace PrireNor.Saml2.Exceptions
{
    /// <summary>
    /// The NameID (an email) matches several users. Username is that email; there is no domain.
    /// </summary>
    public class Saml2EmailDuplicateException : Saml2Exception
    {
        public string Domain { get; private set; }

        public string Username { get; private set; }

        public Saml2EmailDuplicateException(string email) : base(_errors.EmailDuplicateError(email))
        {
            Domain = string.Empty;
            Username = email;
        }
    }
}
