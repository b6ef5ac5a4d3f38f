/*
 * Holds one imported authenticator definition as plain settable properties: its type and subtype,
 * display name, enabled flag, domain list, general options and OAuth2 options, with no logic or
 * validation of its own.
 */
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Security.Authentication.Multiple;
using System.Collections.Generic;

namespace PrireNor.Defs.Authentication.Multiple
{
    /// <summary>
    /// App 2 App Importer.
    /// </summary>
    public class AuthenticatorImported
    {
        public EAuthenticationType Type { get; set; }

        public string DisplayName { get; set; }

        public bool Enabled { get; set; }

        public EAuthenticationSubType Subtype { get; set; }

        public List<Domain> Domains { get; set; }

        public IAuthenticationOptions Options { get; set; }
        
        public IOAuth2Options OAuth2Options { get; set; }
    }
}
