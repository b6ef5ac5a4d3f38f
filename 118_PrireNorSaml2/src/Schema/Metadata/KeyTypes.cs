namespace PrireNor.Saml2.Schema.Metadata
{
    /// <summary>
    /// The "use" of a md:KeyDescriptor.
    /// </summary>
    public enum KeyTypes
    {
        Signing,
        Encryption
    }
}
