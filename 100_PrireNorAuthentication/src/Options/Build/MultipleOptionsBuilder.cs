/*
 * Builds options for the "multiple" authentication method, which bundles several imported
 * authenticators. For each imported entry it copies the descriptive fields, then wraps the entry's
 * type, subtype, options and OAuth2 options in a fresh AuthenticationObjectMethod. The shared
 * utilities then run the matching builder from the factory, so each authenticator's options come
 * from the same builder a standalone method of that type would use. The resulting list is stored
 * in a new MultipleOptions, which also becomes the builder's Options.
 */
using System;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Security.Authentication;
using PrireNor.Authentication.Util;
using System.Collections.Generic;
using PrireNor.Defs.Authentication.Multiple;
using Prirenor.Metadata.Security.Authentication.Multiple;

namespace PrireNor.Authentication.Options.Build
{
    internal class MultipleOptionsBuilder : IAuthenticationOptionsBuilder
    {
        private const string BuilderName = "multiple";
        private const string Authenticators = "authenticators";

        private readonly IAuthenticationUtilities _authenticationUtilities;
        private IAuthenticationOptions _options;
        private IOAuth2Options _oauth2Options;
        private readonly IAuthenticationOptionsBuilderFactory _optionsBuilderFactory;

        /// <summary>
        /// Authentication options built by this builder
        /// </summary>
        public IAuthenticationOptions Options => _options;

        /// <summary>
        /// Method's name that will be support by this builder
        /// </summary>
        public string MethodName => BuilderName;

        /// <summary>
        /// Class instantiates using a given utilities class
        /// </summary>
        /// <param name="authenticationUtilities">Authentication utilities</param>
        /// <param name="optionsBuilderFactory">Options builder factory</param>
        public MultipleOptionsBuilder(
            IAuthenticationUtilities authenticationUtilities,
            IAuthenticationOptionsBuilderFactory optionsBuilderFactory)
        {
            _authenticationUtilities = authenticationUtilities;
            _optionsBuilderFactory = optionsBuilderFactory;
        }

        /// <summary>
        /// Build the options for the given method
        /// </summary>
        /// <param name="method">Authentication method to build format</param>
        /// <returns>Authentication options built by the builder</returns>
        public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
        {
            // Null or non-MultipleMethod input returns the previously built options without
            // changing them; that is null before any successful build.
            if (method == null || !(method is MultipleMethod))
            {
                return _options;
            }

            var multipleMethod = method as MultipleMethod;

            // The casts reach the Type and Subtype strings through the IAuthenticationMethod
            // interface; the parsers turn them into enums.
            var securityType = EAuthenticationTypeParser.ToType(((IAuthenticationMethod)multipleMethod).Type);
            var subType = EAuthenticationSubTypeParser.ToSubType(((IAuthenticationMethod)multipleMethod).Subtype);
            var options1 = new List<AuthenticatorImported>();

            // Null Authenticators yields a MultipleOptions with an empty list rather than a null
            // list.
            if (multipleMethod.Authenticators != null)
            {
                foreach (var imported in multipleMethod.Authenticators)
                {
                    var authenticator = new AuthenticatorImported();
                    
                    authenticator.Domains = imported.Domains;
                    authenticator.DisplayName = imported.DisplayName;
                    authenticator.Enabled = imported.Enabled;
                    authenticator.Type = EAuthenticationTypeParser.ToType(imported.Type);
                    authenticator.Subtype = EAuthenticationSubTypeParser.ToSubType(imported.Subtype);
                    
                    // A separate method object lets the utilities treat the imported entry like a
                    // standalone catalog method of its own type.
                    var authenticatorMethod = new Prirenor.Metadata.Authentication.AuthenticationObjectMethod();
                    ((IAuthenticationMethod)authenticatorMethod).Type = imported.Type;
                    ((IAuthenticationMethod)authenticatorMethod).Subtype = imported.Subtype;
                    authenticatorMethod.Options = imported.Options;
                    authenticatorMethod.OAuth2Options = imported.OAuth2Options;

                    // The factory is passed so the utilities can pick the builder for
                    // authenticator.Type. When null comes back, the authenticator is still added,
                    // with Options and OAuth2Options left unset.
                    var authenticationMethod = _authenticationUtilities.GetMethodOptions(authenticator.Type, authenticatorMethod, _optionsBuilderFactory);

                    if (authenticationMethod != null)
                    {
                        if (authenticator.Type == EAuthenticationType.LDAPAuthentication)
                        {
                            var ldapOptions = authenticationMethod.Options as LdapOptions;
                            // LDAP authenticators inside a multiple method have
                            // UseIntegrationOptions switched off. This is done on the options
                            // object returned by the LDAP builder.
                            ldapOptions.UseIntegrationOptions = false;
                            authenticator.Options = ldapOptions;
                            authenticator.OAuth2Options = authenticationMethod.OAuth2Options;
                        } else
                        {
                            authenticator.Options = authenticationMethod.Options;
                            authenticator.OAuth2Options = authenticationMethod.OAuth2Options;
                        }
                    }

                    // Every imported entry is added, whatever its Enabled value and whether or not
                    // options were built for it.
                    options1.Add(authenticator);
                }
            }
         
            // Each valid call replaces _options with a fresh MultipleOptions.
            _options = new MultipleOptions(securityType, subType)
            {
                Authenticators = options1
            };
              
            return _options;
        }

        /// <summary>
        /// Build OAuth2 options for the given method
        /// </summary>
        /// <param name="method">Authentication method where to take options from</param>
        /// <returns>OAuth2 options for the given method</returns>
        public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
        {
            // The multiple method has no OAuth2 settings of its own; each authenticator's OAuth2
            // options are set in BuildOptions.
            return null;
        }
    }
}
