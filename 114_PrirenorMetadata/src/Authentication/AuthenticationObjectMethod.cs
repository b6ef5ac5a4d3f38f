using System.Collections.Generic;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Metadata.Security.Authentication;

namespace Prirenor.Metadata.Authentication
{
    /// <summary>
    /// One authentication method of the catalog's authentication settings: its type and sub type
    /// names, its options as name/value pairs and, for OAuth2, its flows.
    /// </summary>
    public class AuthenticationObjectMethod : IAuthenticationMethod
    {
        public string Type { get; set; }

        public string Subtype { get; set; }

        public List<KeyValuePair<string, string>> Options { get; set; }

        public OAuth2MethodOptions OAuth2Options { get; set; }
    }
}
