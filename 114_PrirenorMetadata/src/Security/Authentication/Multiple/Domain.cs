namespace Prirenor.Metadata.Security.Authentication.Multiple
{
    /// <summary>
    /// A domain an authenticator serves: its name and the name shown to the user.
    /// </summary>
    public class Domain
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }
    }
}
