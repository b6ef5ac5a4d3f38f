/*
 * Reads and writes OAuth2 server application definitions kept in the metadata catalog, converting
 * between the catalog's OAuth2ServerApplication and the OAuth2ServerApp model. Lookups by id, name
 * or client id go through three tiers in order: the per-key entries in the cache control, then the
 * dictionary of native applications, then a catalog read. The native dictionary is itself cached
 * as a whole and is built from the catalog, with settings overlaid by a web-config loader chosen
 * per id. A hit is stored back under the lookup key and a miss is not cached. Create, Update,
 * UpdateClientSecretKeys and Remove refuse native ids, return 1 after a write and 0 when nothing
 * is done, and audit each write; every public method logs any exception and rethrows it as
 * OAuth2ServerErrorException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.OAuth2.Cache;
using PrireNor.OAuth2.DA.Provisioning;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Traces;
using Prirenor.Catalog.XPath.Extensions;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Workspace;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Newtonsoft.Json;
using AdministratorActivity = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.AdministratorActivity;

namespace PrireNor.OAuth2.DA
{
    public class OAuth2ServerAppDataAccess : IOAuth2ServerAppDataAccess
    {
        private IOAuth2Tools _tools;
        /// <summary>
        /// Holds both the whole native-application dictionary and single applications keyed by id,
        /// by name and by client id; this class evicts only by id.
        /// </summary>
        private ICacheOAuth2Control _cacheControl;
        private IMetadataManager _metadataManager;
        /// <summary>
        /// Supplies the settings loader for a given native application id, used only while building
        /// the native dictionary.
        /// </summary>
        private readonly IWebConfigLoaderFactory _webConfigLoaderFactory;
        private readonly ICacheManager _cacheManager;
        private readonly IOAuth2Logger _oauth2Logger;

        /// <summary>
        /// Native applications keyed by id, rebuilt from the catalog and stored whenever the cache
        /// returns null; an empty catalog gives an empty dictionary rather than null.
        /// </summary>
        public Dictionary<Guid, OAuth2ServerApp> OAuth2NativeApplications
        {
            get
            {
                Dictionary<Guid, OAuth2ServerApp> applications = _cacheControl.GetOAuth2NativeApplications();

                if (applications == null)
                {
                    applications = GetOAuth2NativeApplicationsFromCatalog();
                    _cacheControl.StoreOAuth2NativeApplications(applications);
                }

                return applications;
            }
        }

        public OAuth2ServerAppDataAccess(IOAuth2Tools tools, ICacheOAuth2Control cacheControl, IMetadataManager metadataManager, IWebConfigLoaderFactory webConfigFactory, ICacheManager cacheManager)
        {
            _tools = tools;
            _cacheControl = cacheControl;
            _metadataManager = metadataManager;
            _webConfigLoaderFactory = webConfigFactory;
            _cacheManager = cacheManager;

            _oauth2Logger = new OAuth2Logger(Prirenor.Trace.PrireNorTraces.PRIRENOR_IDP);
        }

        public List<OAuth2ServerApp> FindAllNotNative()
        {
            try
            {
                // Passes false so that applications whose name starts with the SSO authentication
                // application name are left out of the list.
                return FindAllNotNative(false);
            }
            catch(Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->FindAllNotNative->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        public OAuth2ServerApp FindById(Guid id)
        {
            try
            {
                OAuth2ServerApp application = _cacheControl.GetOAuth2ServerApplicationById(id);

                // On a cache miss the native dictionary is tried before the catalog, so a native
                // id never reaches the catalog read here.
                if (application == null)
                {
                    if (!OAuth2NativeApplications.TryGetValue(id, out application))
                    {
                        application = FindByIdFromCatalog(id);

                        // An unknown id returns null without being cached, so every later call for
                        // it queries the catalog again.
                        if (application == null)
                        {
                            return null;
                        }
                    }

                    // Natives found in the dictionary are also stored per id, so the next call is
                    // served by the per-id cache entry.
                    _cacheControl.StoreOAuth2ServerApplicationById(id, application);
                }

                return application;
            }
            catch(Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->FindById {id.ToString()}->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        public OAuth2ServerApp FindByName(string name)
        {
            try
            {
                // A null or empty name returns null before any cache or catalog access.
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                OAuth2ServerApp application = _cacheControl.GetOAuth2ServerApplicationByName(name);

                if (application == null)
                {
                    // FirstOrDefault on a dictionary yields a default KeyValuePair when nothing
                    // matches, whose Value is null, so the catalog is tried next; matching is
                    // exact, case-sensitive string equality.
                    application = OAuth2NativeApplications.FirstOrDefault(x => name.Equals(x.Value.Name)).Value;

                    if (application == null)
                    {
                        application = FindByNameFromCatalog(name);

                        if (application == null)
                        {
                            return null;
                        }
                    }

                    // The result is cached under the name that was asked for, separately from the
                    // by-id entry.
                    _cacheControl.StoreOAuth2ServerApplicationByName(name, application);
                }

                return application;
            }
            catch(Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->FindByName {name}->Error: {e.Message}");
                throw new OAuth2ServerErrorException();
            }
        }

        public OAuth2ServerApp FindByClientId(string clientId)
        {
            try
            {
                // A null or empty client id returns null, which also keeps the catalog query below
                // from receiving a null value.
                if (string.IsNullOrEmpty(clientId))
                {
                    return null;
                }

                OAuth2ServerApp application = _cacheControl.GetOAuth2ServerApplicationByClientId(clientId);

                if (application == null)
                {
                    // Same native-then-catalog order as FindByName, matched on ClientId with
                    // exact, case-sensitive equality.
                    application = OAuth2NativeApplications.FirstOrDefault(x => clientId.Equals(x.Value.ClientId)).Value;

                    if (application == null)
                    {
                        application = FindByClientIdFromCatalog(clientId);

                        if (application == null)
                        {
                            return null;
                        }
                    }

                    _cacheControl.StoreOAuth2ServerApplicationByClientId(clientId, application);
                }

                return application;
            }
            catch(Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->FindByClientId {clientId}->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        public int Create(OAuth2ServerApp application)
        {
            try
            {
                //When update or creates a new application, it must be always parented under the selected workspace
                if (application != null)
                {
                    // Only an application that already carries an Id is created; without one, or
                    // when the id is native or the name is already used, nothing is written and 0
                    // is returned.
                    if (application.Id.HasValue)
                    {
                        // ApplicationNameExist can call FindAllNotNative, which may save and audit
                        // legacy records before this create goes ahead.
                        if (!IsNativeApplication(application.Id.Value) && !ApplicationNameExist(application.Name))
                        {
                            // Each created application gets a fresh random catalog name, while the
                            // visible name is kept in Name and written as ApplicationName.
                            application.CatalogName = Guid.NewGuid().ToString();
                            // The conversion reads AccessTokenLifetimeInMinutes.Value, so a model
                            // without a lifetime throws here and the caller receives
                            // OAuth2ServerErrorException.
                            OAuth2ServerApplication serverApplication = ParseOAuth2ServerAppToCatalogApplication(application);

                            // No cache eviction is needed after this write because misses are
                            // never cached by this class.
                            _metadataManager.ExecuteWithOwnChangeSet(serverApplication);

                            LogEvent(AdministratorActivity.CreateOAuthClientApp, application.Id);

                            return 1;
                        }
                    }
                }

                return 0;
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->Create->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        public int UpdateClientSecretKeys(Guid id, string clientId, string clientSecret)
        {
            try
            {
                // Both values must be non-empty, otherwise 0 is returned and nothing is read or
                // written.
                if (!String.IsNullOrEmpty(clientId) && !string.IsNullOrEmpty(clientSecret))
                {
                    OAuth2ServerApplication serverApplication = _metadataManager.GetOAuth2ServerApplication(id);

                    if (serverApplication != null)
                    {
                        if (!IsNativeApplication(serverApplication.Id.Value))
                        {
                            // Only the two credential fields change; every other field of the
                            // stored record is saved back as it was read.
                            serverApplication.ClientId = clientId;
                            serverApplication.ClientSecret = clientSecret;

                            _metadataManager.Save(serverApplication);

                            LogEvent(AdministratorActivity.UpdateOAuthKeys, serverApplication.Id);

                            //Remove the application from the cache for the next readings it takes it again from the catalog
                            _cacheControl.RemoveOAuth2ServerApplicationById(id);

                            return 1;
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->UpdateClientSecretKeys {id.ToString()}->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        public int Remove(Guid id)
        {
            try
            {
                // Native ids return 0 without touching the catalog; other ids are deleted with no
                // existence check made here first.
                if (!IsNativeApplication(id))
                {
                    _metadataManager.Delete(id, false);
                    LogEvent(AdministratorActivity.DeleteOAuthClientApp, id);

                    //Remove the application from the cache for the next readings it takes it again from the catalog
                    _cacheControl.RemoveOAuth2ServerApplicationById(id);

                    return 1;
                }

                return 0;
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->Remove {id.ToString()}->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        public int Update(OAuth2ServerApp newApp)
        {
            try
            {
                if (newApp == null)
                {
                    return 0;
                }

                // Requires an Id on newApp and an existing, non-native catalog record that has an
                // Id; any failed check returns 0.
                if (newApp.Id.HasValue)
                {
                    OAuth2ServerApplication serverApplication = _metadataManager.GetOAuth2ServerApplication(newApp.Id.Value);

                    if (serverApplication != null)
                    {
                        if (serverApplication.Id.HasValue)
                        {
                            if (!IsNativeApplication(serverApplication.Id.Value))
                            {
                                // A record without an application name gets a new random catalog
                                // name, which becomes its name below unless newApp supplies one.
                                if (string.IsNullOrEmpty(serverApplication.ApplicationName))
                                {
                                    serverApplication.CatalogName = Guid.NewGuid().ToString();
                                }

                                // Merge rule for the lines below: a null or empty value in newApp
                                // keeps the stored one, so fields cannot be cleared through this
                                // method. Example: a null Description keeps the stored text, while
                                // "New text" replaces it. Scopes change only when the list has at
                                // least one entry, and the lifetime only when it has a value.
                                serverApplication.AllowedScope = newApp.AllowedScope != null && newApp.AllowedScope.Count > 0 ? _tools.ParseScopes(newApp.AllowedScope) : serverApplication.AllowedScope;
                                serverApplication.AuthorizationGrantType = string.IsNullOrEmpty(newApp.AuthorizationGrantType) ? serverApplication.AuthorizationGrantType : newApp.AuthorizationGrantType;
                                // Name differs from the other fields: an empty newApp.Name sets
                                // ApplicationName to CatalogName instead of keeping the old name,
                                // so a stored name Sales with catalog name X becomes X.
                                serverApplication.ApplicationName = string.IsNullOrEmpty(newApp.Name) ? serverApplication.CatalogName :  newApp.Name;
                                serverApplication.DefaultUserDomain = string.IsNullOrEmpty(newApp.DefaultUserDomain) ? serverApplication.DefaultUserDomain : newApp.DefaultUserDomain;
                                serverApplication.DefaultUserName = string.IsNullOrEmpty(newApp.DefaultUserName) ? serverApplication.DefaultUserName : newApp.DefaultUserName;
                                serverApplication.Description = string.IsNullOrEmpty(newApp.Description) ? serverApplication.Description : newApp.Description;
                                serverApplication.RedirectUri = string.IsNullOrEmpty(newApp.RedirectUri) ? serverApplication.RedirectUri : newApp.RedirectUri;
                                serverApplication.RedirectUriStrategy = string.IsNullOrEmpty(newApp.RedirectUriStrategy) ? serverApplication.RedirectUriStrategy : newApp.RedirectUriStrategy;
                                serverApplication.TokenLifetimeInMinutes = newApp.AccessTokenLifetimeInMinutes.HasValue ? newApp.AccessTokenLifetimeInMinutes.Value : serverApplication.TokenLifetimeInMinutes;
                                serverApplication.UsernameCreator = string.IsNullOrEmpty(newApp.UsernameCreator) ? serverApplication.UsernameCreator : newApp.UsernameCreator;
                                serverApplication.Website = string.IsNullOrEmpty(newApp.Website) ? serverApplication.Website : newApp.Website;
                                serverApplication.AllowedScope = newApp.AllowedScope != null && newApp.AllowedScope.Count > 0 ? _tools.ParseScopes(newApp.AllowedScope) : serverApplication.AllowedScope;
                                //When update or creates a new application, it must be always parented under the selected workspace
                                serverApplication.ParentId = GetWorkspaceId();

                                // AllowedScope is a single space-separated string and Contains is
                                // a substring test, so scopes "profile" become "profile" plus a
                                // space plus the OPENID name, and later updates do not append it
                                // again.
                                if (!serverApplication.AllowedScope.Contains(OAuth2ScopeParser.Names.OPENID))
                                {
                                    //openname is required by admin browser (openid explicit in new metadata: package 7.10)
                                    serverApplication.AllowedScope = serverApplication.AllowedScope + " " + OAuth2ScopeParser.Names.OPENID;
                                }

                                _metadataManager.Save(serverApplication);

                                LogEvent(AdministratorActivity.UpdateOAuthClientApp, newApp.Id);

                                //Remove the application from the cache for the next readings it takes it again from the catalog
                                _cacheControl.RemoveOAuth2ServerApplicationById(serverApplication.Id.Value);

                                return 1;
                            }
                        }
                    }
                }

                return 0;
            }
            catch (Exception e)
            {
                // newApp cannot be null here because the null case returns before anything in the
                // try block can throw.
                _oauth2Logger.TraceError($"->OAuth2ServerAppDataAccess->Update {newApp.ToJson()}->Error: {e.Message}");

                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Fetches the current user's credential from the HTTP context; when there is none, no
        /// audit entry is written and the caller carries on normally.
        /// </summary>
        private void LogEvent(AdministratorActivity administratorActivity, Guid? applicationId)
        {
            IAuthenticationService service = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            PrireNor.Defs.ICredential ownerCredential = service.GetCurrentCredential(HttpContext.Current);

            if (ownerCredential != null)
            {
                // The payload holds only the id, e.g. {"ApplicationId": "..."}, or a JSON null
                // when the id is null.
                string applicationIdJson = JsonConvert.SerializeObject(new { ApplicationId = applicationId });

                AdministratorActivityEvent logCreated = new AdministratorActivityEvent(administratorActivity, applicationIdJson, ownerCredential.UserName, ownerCredential.Domain);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(logCreated);
            }      
        }

        /// <summary>
        /// Copies each model field onto a new catalog object. A missing ParentId falls back to the
        /// current workspace, the lifetime must have a value or .Value throws, and the lifetime
        /// type enum is turned into its catalog name.
        /// </summary>
        private OAuth2ServerApplication ParseOAuth2ServerAppToCatalogApplication(OAuth2ServerApp oauth2Application)
        {
            OAuth2ServerApplication catalogApplication = new OAuth2ServerApplication
            {
                AllowedScope = _tools.ParseScopes(oauth2Application.AllowedScope),
                AuthorizationGrantType = oauth2Application.AuthorizationGrantType,
                RedirectUri = oauth2Application.RedirectUri,
                ClientId = oauth2Application.ClientId,
                ClientSecret = oauth2Application.ClientSecret,
                UsernameCreator = oauth2Application.UsernameCreator,
                DefaultUserDomain = oauth2Application.DefaultUserDomain,
                DefaultUserName = oauth2Application.DefaultUserName,
                Description = oauth2Application.Description,
                Id = oauth2Application.Id,
                ParentId = oauth2Application.ParentId.HasValue ? oauth2Application.ParentId : GetWorkspaceId(),
                Website = oauth2Application.Website,
                TokenLifetimeInMinutes = oauth2Application.AccessTokenLifetimeInMinutes.Value,
                RedirectUriStrategy = oauth2Application.RedirectUriStrategy,
                CatalogName = oauth2Application.CatalogName,
                ApplicationName = oauth2Application.Name,
                DeployOnParent = false, //The application depends of the workspace, it's in the workspace and will move with it, don't move with the Solution
                TokenLifetimeType = TokenLifetimeTypeParser.ToName(oauth2Application.TokenLifetimeType)
            };

            return catalogApplication;
        }

        /// <summary>
        /// Reverse of the catalog conversion. Name falls back to CatalogName when ApplicationName
        /// is empty, ParentId falls back to the workspace, and scopes go back through the tools
        /// parser.
        /// </summary>
        private OAuth2ServerApp ParseCatalogApplicationToOAuth2ServerApp(OAuth2ServerApplication catalogApplication)
        {
            OAuth2ServerApp oauth2Application = new OAuth2ServerApp
            {
                AllowedScope = _tools.ParseScopes(catalogApplication.AllowedScope),
                AuthorizationGrantType = catalogApplication.AuthorizationGrantType,
                RedirectUri = catalogApplication.RedirectUri,
                ClientId = catalogApplication.ClientId,
                ClientSecret = catalogApplication.ClientSecret,
                UsernameCreator = catalogApplication.UsernameCreator,
                DefaultUserDomain = catalogApplication.DefaultUserDomain,
                DefaultUserName = catalogApplication.DefaultUserName,
                Description = catalogApplication.Description,
                Id = catalogApplication.Id,
                ParentId = catalogApplication.ParentId.HasValue ? catalogApplication.ParentId : GetWorkspaceId(),
                Name = !string.IsNullOrEmpty(catalogApplication.ApplicationName) ? catalogApplication.ApplicationName : catalogApplication.CatalogName,
                CatalogName = catalogApplication.CatalogName,
                Website = catalogApplication.Website,
                AccessTokenLifetimeInMinutes = catalogApplication.TokenLifetimeInMinutes,
                RedirectUriStrategy = catalogApplication.RedirectUriStrategy,
                ModifiedDate = catalogApplication.ModifiedDate,
                IsNative = false,
                TokenLifetimeType = TokenLifetimeTypeParser.ToType(catalogApplication.TokenLifetimeType)
            };

            // IsNative is decided here by the catalog name being in the native names list, unlike
            // IsNativeApplication, which checks the id list.
            if (OAuth2NativeApp.Names.Contains(oauth2Application.CatalogName))
            {
                oauth2Application.IsNative = true;
            }

            return oauth2Application;
        }

        private Guid? GetWorkspaceId()
        {
            // Returns a nullable id, so a missing workspace can flow into ParentId as null.
            return _metadataManager.GetWorkspaceId(_cacheManager);
        }

        /// <summary>
        /// Scans the full catalog list, keeps only native ids, and lets the loader registered for
        /// each id overlay values from settings before the entry is added. Dictionary.Add throws on
        /// a repeated id, and the public lookups then report that as OAuth2ServerErrorException.
        /// </summary>
        private Dictionary<Guid, OAuth2ServerApp> GetOAuth2NativeApplicationsFromCatalog()
        {
            Dictionary<Guid, OAuth2ServerApp> nativeApplications = new Dictionary<Guid, OAuth2ServerApp>();

            List<OAuth2ServerApplication> applications = _metadataManager.GetOAuth2ServerApplications();

            if (applications != null)
            {
                foreach (OAuth2ServerApplication catalogApplication in applications)
                {
                    if (IsNativeApplication(catalogApplication.Id.Value))
                    {
                        OAuth2ServerApp application = ParseCatalogApplicationToOAuth2ServerApp(catalogApplication);

                        application = _webConfigLoaderFactory.GetInstance(application.Id.Value).Supply(application);

                        nativeApplications.Add(application.Id.Value, application);
                    }
                }
            }

            return nativeApplications;
        }

        private bool IsNativeApplication(Guid id)
        {
            // Native status is membership of the id in the OAuth2NativeApp.IDs list; the write
            // methods rely on this to leave native applications untouched.
            return OAuth2NativeApp.IDs.Contains(id);
        }

        /// <summary>
        /// Natives are checked first, then the list from FindAllNotNative, which leaves out
        /// SSO-prefixed names, so such a name does not count as taken here. Matching is exact and
        /// case-sensitive.
        /// </summary>
        private bool ApplicationNameExist(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            OAuth2ServerApp application = OAuth2NativeApplications.FirstOrDefault(x => name.Equals(x.Value.Name)).Value;

            if (application != null)
            {
                if (application.Id.HasValue)
                {
                    return true;
                }
            }

            application = FindAllNotNative().FirstOrDefault(x => name.Equals(x.Name));

            if (application != null)
            {
                if (application.Id.HasValue)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsIdPAplication(string name)
        {
            if (name == null)
            {
                return false;
            }

            // Prefix test: any name that begins with the SSO authentication application name
            // counts, including that name followed by extra characters.
            return name.StartsWith(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME());
        }

        /// <summary>
        /// Reads all catalog applications, skips native ids and, unless asked to keep them,
        /// SSO-prefixed names, and returns the rest sorted by Name.
        /// </summary>
        private List<OAuth2ServerApp> FindAllNotNative(bool includeSSOAuthenticationApplication)
        {
            List<OAuth2ServerApp> output = new List<OAuth2ServerApp>();
            List<OAuth2ServerApplication> applications = _metadataManager.GetOAuth2ServerApplications();

            if (applications != null)
            {
                bool validApplication = true;

                foreach (OAuth2ServerApplication catalogApplication in applications)
                {
                    if (string.IsNullOrEmpty(catalogApplication.ApplicationName))
                    {
                        // Filled in on the loaded object before the SSO test, so the test, the
                        // conversion and any save below all see the catalog name.
                        catalogApplication.ApplicationName = catalogApplication.CatalogName;
                    }

                    // Reset for each application so that an exclusion does not carry over to the
                    // next one.
                    validApplication = true;

                    if( IsIdPAplication(catalogApplication.ApplicationName) && !includeSSOAuthenticationApplication)
                    {
                        validApplication = false;
                    }

                    if(!IsNativeApplication(catalogApplication.Id.Value) && validApplication)
                    {
                        // The converted copy is added before ParentId is filled in below; its
                        // ParentId already falls back to the workspace during conversion.
                        output.Add(ParseCatalogApplicationToOAuth2ServerApp(catalogApplication));

                        //Save of applications created in 110546 or previous, to get schema objects (owner and blob) 
                        //with the information of the name of the creator
                        //From now must be always saved with the name of the workspace
                        if (!catalogApplication.ParentId.HasValue)
                        {
                            // Listing can therefore write to the catalog. Each record without a
                            // ParentId is saved with the workspace id and any filled-in
                            // ApplicationName, then audited and evicted.
                            catalogApplication.ParentId = GetWorkspaceId();
                            _metadataManager.Save(catalogApplication);

                            LogEvent(AdministratorActivity.UpdateOAuthClientApp, catalogApplication.Id);

                            //Remove the application from the cache for the next readings it takes it again from the catalog
                            _cacheControl.RemoveOAuth2ServerApplicationById(catalogApplication.Id.Value);
                        }
                    }
                }
            }

            // OrderBy is stable and uses the default string comparer, so equal names keep their
            // catalog order.
            return output.OrderBy(w => w.Name).ToList();
        }

        private OAuth2ServerApp FindByIdFromCatalog(Guid id)
        {
            OAuth2ServerApp application = null;

            // Returns null when the catalog has no record for the id.
            OAuth2ServerApplication serverApplication = _metadataManager.GetOAuth2ServerApplication(id);

            if (serverApplication != null)
            {
                application = ParseCatalogApplicationToOAuth2ServerApp(serverApplication);
            }

            return application;
        }

        private OAuth2ServerApp FindByNameFromCatalog(string name)
        {
            OAuth2ServerApp application = null;
            // The name sits inside single quotes in a tag expression, so single quotes are doubled
            // first; the result is then JSON-escaped to fit inside the JSON string. Example:
            // O'Neil becomes O''Neil in the expression.
            List<OAuth2ServerApplication> serverApps = _metadataManager.GetByQuery<OAuth2ServerApplication>("{\"select\":[{\"type\": \"OAuth2ServerApplication\", \"data\": \"*\", \"where\": {\"tags\": \"applicationName = '" + EscapeQueryValue(name.Replace("'", "''")) + "'\"}}]}");

            //For legacy applications where the names were set in the DB column LABEL_OR_NAME that corresponds to the name
            if (serverApps == null || serverApps.Count <= 0)
            {
                // Here the value is a plain JSON string rather than a quoted expression, so only
                // JSON escaping is applied.
                serverApps = _metadataManager.GetByQuery<OAuth2ServerApplication>("{\"select\":[{\"type\": \"OAuth2ServerApplication\", \"data\": \"*\", \"where\": {\"name\": \"" + EscapeQueryValue(name) + "\"}}]}");
            }


            if (serverApps != null && serverApps.Count > 0)
            {
                // When several records match, the first one the query returns is used.
                application = ParseCatalogApplicationToOAuth2ServerApp(serverApps.First());
            }

            return application;
        }

        private OAuth2ServerApp FindByClientIdFromCatalog(string clientId)
        {
            OAuth2ServerApp application = null;
            // Same quoting as the name lookup, but with no second query when nothing matches.
            List<OAuth2ServerApplication> serverApps = _metadataManager.GetByQuery<OAuth2ServerApplication>("{\"select\":[{\"type\": \"OAuth2ServerApplication\", \"data\": \"*\", \"where\": {\"tags\": \"clientId = '" + EscapeQueryValue(clientId.Replace("'", "''")) + "'\"}}]}");
            
            if (serverApps != null && serverApps.Count > 0)
            {
                application = ParseCatalogApplicationToOAuth2ServerApp(serverApps.First());
            }

            return application;
        }

        private static string EscapeQueryValue(string value)
        {
            // JsonConvert.ToString yields a double-quoted JSON literal with inner characters
            // escaped. Null is treated as empty, giving an empty result.
            string quoted = JsonConvert.ToString(value ?? string.Empty);

            // Dropping the first and last characters removes the surrounding quotes and keeps only
            // the escaped body, e.g. a"b becomes a\"b.
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}
