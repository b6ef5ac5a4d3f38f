namespace Prirenor.Metadata.Authentication.OAuth2
{
    /// <summary>
    /// A name/value property of an OAuth2 flow (client id, secret, redirect URI, ...).
    /// </summary>
    public class Property
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
