using System.Collections.Generic;
using Prirenor.Metadata.Authentication.OAuth2;

namespace Prirenor.Metadata.Security.Authentication.Multiple
{
    /// <summary>
    /// One authenticator of a multiple sign-in configuration.
    /// </summary>
    public class Authenticator
    {
        public List<Domain> Domains { get; set; }

        public string DisplayName { get; set; }

        public bool Enabled { get; set; }

        /// <summary>The authentication type name.</summary>
        public string Type { get; set; }

        /// <summary>The authentication sub type name.</summary>
        public string Subtype { get; set; }

        /// <summary>The options of the authenticator's own method, as name/value pairs.</summary>
        public List<KeyValuePair<string, string>> Options { get; set; }

        /// <summary>The OAuth2 flows of the authenticator's own method.</summary>
        public OAuth2MethodOptions OAuth2Options { get; set; }
    }
}
