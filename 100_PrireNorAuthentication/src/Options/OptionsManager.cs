/*
 * Reads the authentication settings catalog object from metadata and builds at most one
 * AuthenticationMethod per authentication type, then serves lookups over the result. Options goes
 * through the authentication cache: a cached AuthenticationOptions is returned as is, otherwise it
 * is rebuilt from metadata and stored. Every public lookup reads Options, so any call may hit the
 * cache or trigger a rebuild. When the active method is "mixed", forms-authentication cookie
 * settings from the mixed options are copied onto the PrireNor method and onto the type the mixed
 * options name as the other method. LDAP environment configuration is fetched separately on each
 * access.
 */
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.LDAP;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Security.Authentication;
using PrireNor.Authentication.Options.Build;
using PrireNor.Authentication.Util;
using PrireNor.Authentication.Cache;
using PrireNor.EntityManager.Util;
using System.Linq;
using PrireNor.Defs.Authentication.OAuth2;
using Prirenor.Metadata.Security.Authentication.Multiple;
using EnvironmentType = Prirenor.Metadata.Configuration.Environment.EnvironmentType;

namespace PrireNor.Authentication.Options
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Default)]
    public class OptionsManager : IOptionsManager
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IAuthenticationOptionsBuilderFactory _optionsBuilderFactory;
        private readonly IAuthenticationUtilities _authenticationUtilities;
        private readonly ICacheAuthenticationControl _cacheControl;
        private readonly ICacheManager _cacheManager;
        /// <summary>
        /// Fixed metadata id of the AuthenticationSettings catalog object read in
        /// GetAuthenticationOptions.
        /// </summary>
        private readonly Guid _authenticationGuid = new Guid("EBAF872B-E2D3-430F-A8A4-97228536D24A");
        private readonly Guid _ldapConfiguration = new Guid("C90FBA3B-0734-468E-9281-059A977AAB56");
        /// <summary>
        /// Instance lock taken in GetMethodList; the cache check and store in Options happen
        /// outside it.
        /// </summary>
        private readonly object objetcLock = new object();
        
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="optionsBuilderFactory">Optios builder factory object</param>
        /// <param name="authenticationUtilities">Authentication utilities object</param>
        /// <param name="metadataManager">Metadata manager object</param>
        /// <param name="cacheControl">Cache control object</param>
        /// <param name="cacheManager">Cache manager object</param>
        public OptionsManager(IAuthenticationOptionsBuilderFactory optionsBuilderFactory, IAuthenticationUtilities authenticationUtilities, IMetadataManager metadataManager, ICacheAuthenticationControl cacheControl, ICacheManager cacheManager)
        {
            _optionsBuilderFactory = optionsBuilderFactory;
            _metadataManager = metadataManager;
            _authenticationUtilities = authenticationUtilities;
            _cacheControl = cacheControl;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// Gets Authentication options.
        /// </summary>
        public AuthenticationOptions Options
        {
            get
            {
                // A null from the cache is treated as a miss. The rebuilt options are stored so
                // later reads skip the metadata work.
                var options = _cacheControl.GetAuthenticationOptions();

                if (options != null)
                {
                    return options;
                }

                // Throws AuthenticationOptionsNotFoundException when the settings object is
                // missing; nothing is stored in that case.
                options = GetAuthenticationOptions();
                _cacheControl.StoreAuthenticationOptions(options);
                return options;
            }
        }

        public LdapEnvironment LdapConfiguration
        {
            get
            {
                // Nothing is kept by this class: every read parses the environment name again and
                // asks metadata for the configuration.
                return GetLdapConfiguration();
            }
        }

        /// <summary>
        /// Gets a specific AuthenticationMethod options.
        /// </summary>
        /// <typeparam name="T">Type of method to return.</typeparam>
        /// <returns>The authentication method requested</returns>
        public T GetOptions<T>()
            where T : class, IAuthenticationOptions
        {
            Type typeParameterType = typeof(T);
            // Matching uses the exact runtime type of each method's options. Asking for a base
            // type or interface returns null rather than a derived instance.
            return GetOptionsByType(typeParameterType, this.Options) as T;
        }


        /// <summary>
        /// Gets a specific AuthenticationMethod OAuth2 options.
        /// </summary>
        /// <typeparam name="T">Type of method to return.</typeparam>
        /// <returns>The authentication method requested</returns>
        public T GetOAuth2Options<T>()
        where T : class, IOAuth2Options
        {
            Type typeParameterType = typeof(T);
            return GetOAuth2OptionsByType(typeParameterType, this.Options) as T;
        }

        /// <summary>
        /// Gets a specific AuthenticationMethod options.
        /// </summary>
        /// <param name="authenticationType">Authentication type</param>
        /// <returns>The authentication method options requested</returns>
        public IAuthenticationOptions GetOptions(EAuthenticationType authenticationType)
        {
            // First throws InvalidOperationException when no method matches the type. A match
            // whose Options is null returns null.
            return Options.Methods
                .Cast<AuthenticationMethod>()
                .Where(method => _authenticationUtilities.MethodNameComparator(method, authenticationType))
                .Select(method => method.Options)
                .First();
        }

        /// <summary>
        /// Gets a specific authentication method based in the type and subtype
        /// </summary>
        /// <param name="authenticationType">Authentication type</param>
        /// <param name="authenticationSubtype">Authentication subtype</param>
        /// <returns></returns>
        public IAuthenticationOptions GetOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubtype)
        {
            // Subtype is checked after the options are projected, so a matching method with null
            // options is skipped.
            return Options.Methods
                .Cast<AuthenticationMethod>()
                .Where(method => _authenticationUtilities.MethodNameComparator(method, authenticationType))
                .Select(method => method.Options)
                .Where(x => x != null && x.AuthenticationSubType == authenticationSubtype)
                .First();
        }

        /// <summary>
        /// Gets a specific AuthenticationMethod OAuth2 options.
        /// </summary>
        /// <param name="authenticationType">Authentication type</param>
        /// <returns>The authentication method options requested</returns>
        public IOAuth2Options GetOAuth2Options(EAuthenticationType authenticationType)
        {
            // Same matching as GetOptions by type: no match throws, and a matched method without
            // OAuth2 settings yields null.
            return Options.Methods
                .Cast<AuthenticationMethod>()
                .Where(method => _authenticationUtilities.MethodNameComparator(method, authenticationType))
                .Select(method => method.OAuth2Options)
                .First();
        }

        private IAuthenticationOptions GetOptionsByType(Type typeParameterType, AuthenticationOptions authenticationOptions)
        {
            IAuthenticationOptions options = null;
            // The first method whose options object is exactly of the requested type wins; null
            // when none is.
            var item = authenticationOptions.Methods.FirstOrDefault(m => m.Options != null && m.Options.GetType() == typeParameterType);
            if (item != null)
                options = item.Options;
            return options;
        }

        private IOAuth2Options GetOAuth2OptionsByType(Type typeParameterType, AuthenticationOptions authenticationOptions)
        {
            IOAuth2Options options = null;
            var item = authenticationOptions.Methods.FirstOrDefault(m => m.OAuth2Options != null && m.OAuth2Options.GetType() == typeParameterType);
            if (item != null)
                options = item.OAuth2Options;
            return options;
        }

        private AuthenticationOptions GetAuthenticationOptions()
        {
            // Null here means no authentication settings exist, which ends in the exception below.
            var catalogObject = _metadataManager.GetById<AuthenticationSettings>(_authenticationGuid);

            if (catalogObject != null)
            {
                // Active and ActiveSubtype are stored as strings and parsed into enums.
                var activeMethod = EAuthenticationTypeParser.ToType(catalogObject.Active);
                var activeSubtype = EAuthenticationSubTypeParser.ToSubType(catalogObject.ActiveSubtype);

                var methods = GetMethodList(catalogObject);

                // The imported authenticators are passed along only for the Multiple type; a
                // missing MultipleMethod passes null.
                if (activeMethod == EAuthenticationType.Multiple)
                    return new AuthenticationOptions(activeMethod, activeSubtype, methods, catalogObject.MultipleMethod?.Authenticators);
                
                return new AuthenticationOptions(activeMethod, activeSubtype, methods);
            }

            throw new PrireNor.Defs.AuthenticationOptionsNotFoundException();
        }

        private List<AuthenticationMethod> GetMethodList(AuthenticationSettings catalogObject)
        {
            lock (objetcLock)
            {
                // Every value of EAuthenticationType is tried, and types for which the utilities
                // return null are left out. The dictionary holds at most one method per type.
                var types = Enum.GetValues(typeof(EAuthenticationType));
                var authenticationMethodDictionary = new Dictionary<EAuthenticationType, AuthenticationMethod>();

                foreach (EAuthenticationType menuItem in types)
                {
                    var option = _authenticationUtilities.GetMethodOptions(menuItem, catalogObject, _optionsBuilderFactory);

                    if (option != null)
                    {
                        authenticationMethodDictionary.Add(menuItem, option);
                    }
                }

                // The raw Active string is compared case-insensitively, so "Mixed" and "MIXED"
                // both trigger the copy.
                if (catalogObject.Active.Equals("mixed", StringComparison.InvariantCultureIgnoreCase))
                {
                    SetFormsAuthenticationSettingsInImportedMethods(authenticationMethodDictionary);
                }

                return authenticationMethodDictionary.Values.ToList();
            }
        }

        private LdapEnvironment GetLdapConfiguration()
        {
            // Enum.Parse throws if the environment name does not match an EnvironmentType member;
            // the match is case-sensitive.
            var environment = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), PrirenorInfoUtil.GetEnvironment());

            return _metadataManager.GetConfiguration(environment, _cacheManager);
        }

        private void SetFormsAuthenticationSettingsInImportedMethods(Dictionary<EAuthenticationType, AuthenticationMethod> methods)
        {
            // Nothing is copied unless a Mixed method was built.
            if (methods.TryGetValue(EAuthenticationType.Mixed, out var mixedAuthentication))
            {
                var mixedOptions = mixedAuthentication.Options as MixedOptions;

                if (methods.TryGetValue(EAuthenticationType.PrireNor, out var prirenorAuthentication))
                {
                    var prirenorOptions = prirenorAuthentication.Options as PrirenorOptions;

                    // The cookie domain, cookie name and enabled flag are copied from the mixed
                    // options onto the PrireNor options object in place.
                    prirenorOptions.FormsAuthenticationCookieDomain = mixedOptions.FormsAuthenticationCookieDomain;
                    prirenorOptions.FormsAuthenticationCookieName = mixedOptions.FormsAuthenticationCookieName;
                    prirenorOptions.FormsAuthenticationEnabled = mixedOptions.FormsAuthenticationEnabled;

                    // The entry is reinserted under the same key, holding the same object.
                    methods.Remove(EAuthenticationType.PrireNor);
                    methods.Add(EAuthenticationType.PrireNor, prirenorAuthentication);
                }

                // OtherAuthenticationType names the method paired with PrireNor. Only Custom, LDAP
                // and Windows receive the settings; any other type is left untouched.
                var otherAuthenticationMethodType = EAuthenticationTypeParser.ToType(mixedOptions.OtherAuthenticationType);

                if (methods.TryGetValue(otherAuthenticationMethodType, out var otherAuthentication))
                {
                    switch (otherAuthenticationMethodType)
                    {
                        case EAuthenticationType.Custom:
                            var customOptions = otherAuthentication.Options as CustomOptions;

                            customOptions.FormsAuthenticationCookieDomain = mixedOptions.FormsAuthenticationCookieDomain;
                            customOptions.FormsAuthenticationCookieName = mixedOptions.FormsAuthenticationCookieName;
                            customOptions.FormsAuthenticationEnabled = mixedOptions.FormsAuthenticationEnabled;

                            methods.Remove(EAuthenticationType.Custom);
                            methods.Add(EAuthenticationType.Custom, otherAuthentication);
                            break;

                        case EAuthenticationType.LDAPAuthentication:
                            var ldapOptions = otherAuthentication.Options as LdapOptions;

                            ldapOptions.FormsAuthenticationCookieDomain = mixedOptions.FormsAuthenticationCookieDomain;
                            ldapOptions.FormsAuthenticationCookieName = mixedOptions.FormsAuthenticationCookieName;
                            ldapOptions.FormsAuthenticationEnabled = mixedOptions.FormsAuthenticationEnabled;

                            methods.Remove(EAuthenticationType.LDAPAuthentication);
                            methods.Add(EAuthenticationType.LDAPAuthentication, otherAuthentication);
                            break;

                        case EAuthenticationType.Windows:
                            var windowsOptions = otherAuthentication.Options as WindowsOptions;
                            windowsOptions.FormsAuthenticationCookieDomain = mixedOptions.FormsAuthenticationCookieDomain;
                            windowsOptions.FormsAuthenticationCookieName = mixedOptions.FormsAuthenticationCookieName;
                            windowsOptions.FormsAuthenticationEnabled = mixedOptions.FormsAuthenticationEnabled;

                            methods.Remove(EAuthenticationType.Windows);
                            methods.Add(EAuthenticationType.Windows, otherAuthentication);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the builder for the type, looks up its catalog method by the builder's MethodName,
        /// and runs both builds. Both builds run even when the catalog method is null, in which
        /// case the builders see null input, but null is still returned.
        /// </summary>
        private AuthenticationMethod GetMethodOptions(EAuthenticationType type, AuthenticationSettings catalogObject)
        {
            AuthenticationMethod option = null;

            if (_optionsBuilderFactory.TryGetInstance(type, out IAuthenticationOptionsBuilder builder))
            {
                var method = _authenticationUtilities.GetCatalogMethod(catalogObject, builder.MethodName);

                var options = builder.BuildOptions(method);
                var oauth2Options = builder.BuildOAuth2Options(method);

                if (method != null)
                {
                    option = new AuthenticationMethod(method.Type, method.Subtype, options, oauth2Options);
                }
            }

            return option;
        }

        /// <summary>
        /// Get Active type
        /// </summary>
        /// <returns></returns>
        public EAuthenticationType GetActive()
        {
            // Reads Options, so this may trigger a cache rebuild or throw when no settings exist.
            return Options.Active;
        }

        /// <summary>
        /// Gets the active authentication subtype
        /// </summary>
        /// <returns></returns>
        public EAuthenticationSubType GetActiveSubType()
        {
            // Same path as GetActive: the subtype comes from the cached or rebuilt options.
            return Options.ActiveSubtype;
        }
    }
}
