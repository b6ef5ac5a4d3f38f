using System;

namespace PrireNor.Saml2.Schema.Core
{
    /// <summary>
    /// saml:Conditions of an assertion: the validity window (UTC; null when the attribute is
    /// absent), the audiences of AudienceRestriction and whether OneTimeUse is present.
    /// </summary>
    public class Conditions
    {
        public DateTime? NotBefore { get; set; }

        public DateTime? NotOnOrAfter { get; set; }

        public bool OneTimeUse { get; set; }

        public System.Collections.Generic.List<string> Audiences { get; set; }
    }
}
