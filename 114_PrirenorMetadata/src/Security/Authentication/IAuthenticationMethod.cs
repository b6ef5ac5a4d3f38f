namespace Prirenor.Metadata.Security.Authentication
{
    /// <summary>
    /// An authentication method of the catalog, from which the options builders make the sign-in options.
    /// </summary>
    public interface IAuthenticationMethod
    {
        /// <summary>The authentication type name (parsed into EAuthenticationType).</summary>
        string Type { get; set; }

        /// <summary>The authentication sub type name (parsed into EAuthenticationSubType).</summary>
        string Subtype { get; set; }
    }
}
