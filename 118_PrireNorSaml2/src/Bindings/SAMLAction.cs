namespace PrireNor.Saml2.Bindings
{
    /// <summary>
    /// The form field a message travels in.
    /// </summary>
    public enum SAMLAction
    {
        SAMLRequest,
        SAMLResponse
    }
}
