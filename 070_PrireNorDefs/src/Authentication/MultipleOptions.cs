/*
 * Holds the authenticators set up for multiple-authentication mode and answers lookups by domain
 * or by authenticator type. Type lookups by domain use a lower-cased domain map that
 * CalculateDomains builds once from Authenticators and then reuses. GetAuthenticatorByDomain and
 * GetDomainsByAuthenticatorType scan the list on each call instead. Because the map is built only
 * once, authenticators added or replaced after the first GetAuthenticatorTypeByDomain or
 * GetAllAuthenticatorTypes call are not reflected in those two methods.
 */
using PrireNor.Defs.Authentication.Multiple;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Security.Authentication.Multiple;
using System;
using System.Collections.Generic;

namespace PrireNor.Defs.Authentication
{
    public class MultipleOptions : IAuthenticationOptions
    {
        private EAuthenticationType _authenticationType;
        private EAuthenticationSubType _authenticationSubType;
        private List<AuthenticatorImported> _authenticators;
        /// <summary>
        /// Null until the first map lookup, then kept for the life of the instance.
        /// </summary>
        private Dictionary<string, TargetAuthenticationType> _domains;

        public MultipleOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            _authenticationType = authenticationType;
            _authenticationSubType = authenticationSubType;
        }

        public EAuthenticationType AuthenticationType
        {
            get
            {
                return _authenticationType;
            }
        }

        public EAuthenticationSubType AuthenticationSubType
        {
            get
            {
                return _authenticationSubType;
            }
        }
        /// <summary>
        /// The getter creates an empty list when none is set, including after null is assigned, so
        /// callers never get null.
        /// </summary>
        public List<AuthenticatorImported> Authenticators
        {
            get
            {
                if (this._authenticators == null)
                {
                    this._authenticators = new List<AuthenticatorImported>();
                }
                return this._authenticators;
            }
            set
            {
                this._authenticators = value;
            }
        }

        /// <summary>
        /// The domain is lower-cased before lookup, so a null domain throws. An unknown domain
        /// returns a new default TargetAuthenticationType rather than null.
        /// </summary>
        public TargetAuthenticationType GetAuthenticatorTypeByDomain(string domain)
        {
            CalculateDomains();
            if (this._domains.TryGetValue(domain.ToLower(), out TargetAuthenticationType targetAuthenticationType))
            {
                return targetAuthenticationType;
            }
            return new TargetAuthenticationType();
        }

        /// <summary>
        /// Returns the cached dictionary itself, so changes a caller makes to it affect later
        /// lookups by domain.
        /// </summary>
        public Dictionary<string, TargetAuthenticationType> GetAllAuthenticatorTypes()
        {
            CalculateDomains();
            return this._domains;
        }

        /// <summary>
        /// Compares names case-insensitively with the invariant culture and returns the first
        /// authenticator in list order that lists the domain, or null.
        /// </summary>
        public AuthenticatorImported GetAuthenticatorByDomain(string domain)
        {
            foreach (AuthenticatorImported authenticator in this.Authenticators)
            {
                foreach (Domain d in authenticator.Domains)
                {
                    if (d.Name.Equals(domain, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return authenticator;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both type and subtype must match exactly. Names keep their original case, and a domain
        /// listed twice appears twice.
        /// </summary>
        public List<string> GetDomainsByAuthenticatorType(EAuthenticationType type, EAuthenticationSubType subType)
        {
            List<string> result = new List<string>();
            foreach (AuthenticatorImported authenticator in this.Authenticators)
            {
                if (authenticator.Type == type && authenticator.Subtype == subType)
                {
                    foreach (Domain d in authenticator.Domains)
                    {
                        result.Add(d.Name);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When two authenticators list the same name in any case, the first one in list order
        /// wins. With "Corp" under A and "corp" under B, the key "corp" maps to A's type, subtype
        /// and display name. This agrees with GetAuthenticatorByDomain, which also returns the
        /// first match.
        /// </summary>
        private Dictionary<string, TargetAuthenticationType> CalculateDomains()
        {
            if (this._domains == null)
            {
                this._domains = new Dictionary<string, TargetAuthenticationType>();
                foreach (AuthenticatorImported authenticator in this.Authenticators)
                {
                    foreach (Domain domain in authenticator.Domains)
                    {
                        if (!this._domains.ContainsKey(domain.Name.ToLower()))
                        {
                            TargetAuthenticationType targetLogin = new TargetAuthenticationType();
                            targetLogin.Type = authenticator.Type;
                            targetLogin.Subtype = authenticator.Subtype;
                            targetLogin.DomainDisplayName = domain.DisplayName;
                            this._domains.Add(domain.Name.ToLower(), targetLogin);
                        }
                    }
                }
            }
            return this._domains;
        }
    }
}
