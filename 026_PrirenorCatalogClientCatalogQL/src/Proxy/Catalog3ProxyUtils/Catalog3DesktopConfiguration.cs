/*
 * Builds and caches the settings the cloud catalog client uses to reach the catalog server and its
 * local database, with one entry per root and per cloud/on-premise flag. GetConfiguration returns
 * a cached entry when one exists. Otherwise it fills a new CatalogClientConfiguration from the
 * shared ICatalogQLSettingsManager, varying the endpoint, database provider, event hooks and file
 * name by client type and isCloud. It stores the entry first and only then applies the token,
 * notification and database-created hook, because those helpers look the entry up in the cache.
 * UpdateVolatileDataConfiguration refreshes the token and Notify header of a cached entry, and
 * ResetDefaultInstance drops an entry so the next GetConfiguration builds it afresh. The class is
 * registered as a singleton, so the cache lives as long as the container.
 */
using Prirenor.Cloud.Catalog.Client;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.EntityConverters;
using Prirenor.Cloud.Catalog.Common.Enum;

namespace Prirenor.Catalog.Client.CatalogQL.Proxy.Catalog3ProxyUtils
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class Catalog3DesktopConfiguration : ICatalogConfiguration
    {
        private const string CatalogDbFileName = "CatalogStorage.mdf";
        private const string NotificationsHeaderItemKey = "Notify";
        private const string CloudPrefix = "Cloud";
        private const string OnPremisePrefix = "OnPremise";
        /// <summary>
        /// Keyed by root, then by isCloud, so each root holds at most one cloud and one on-premise
        /// configuration.
        /// </summary>
        private Dictionary<Guid, Dictionary<bool, CatalogClientConfiguration>> _catalogConfigurations;
        private readonly ICatalogQLSettingsManager _catalogSettingsManager;
        private readonly ICloudAuthorizationResolver _cloudAuthorizationResolver;

        public Catalog3DesktopConfiguration(ICatalogQLSettingsManager catalogSettingsManager, ICloudAuthorizationResolver cloudAuthorizationResolver)
        {
            _catalogSettingsManager = catalogSettingsManager;
            _cloudAuthorizationResolver = cloudAuthorizationResolver;
            _catalogConfigurations = new Dictionary<Guid, Dictionary<bool, CatalogClientConfiguration>>();
        }

        public CatalogClientConfiguration GetConfiguration(Action actionOnDatabaseCreated, Guid root, bool isCloud, Action<List<Cloud.Catalog.Common.CatalogObject>> SyncData, Action<int, int> SyncSplit)
        {
            // A cache hit returns before any argument is used. Callbacks passed on later calls for
            // the same root and flag are therefore ignored and the token is not refreshed;
            // UpdateVolatileDataConfiguration handles the refresh.
            if (_catalogConfigurations.ContainsKey(root) &&
                _catalogConfigurations[root].ContainsKey(isCloud))
            {
                return _catalogConfigurations[root][isCloud];
            }

            // ObjectDefinitionDataVersion records the time this entry was built. Environment maps
            // the settings enum onto the client's enum by name, so Enum.Parse throws if the
            // settings value has no EnvironmentType member of the same name.
            var catalogConfiguration = new CatalogClientConfiguration(_catalogSettingsManager.BaseUrl, GetDatabaseFileName(isCloud))
            {
                ExecuteChangesetEndPoint = "api/executechangeset/{0}/{1}",
                ServerTimeout = 60000,
                ObjectDefinition = Catalog.Resources.Resource.RepositoryDefinition,
                UseInMemoryDB = false,
                UseDatabasePerRoot = true,
                ObjectDefinitionDataVersion = DateTime.Now,
                Environment = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), _catalogSettingsManager.CatalogEnvironment.ToString())
            };

            if (!string.IsNullOrWhiteSpace(_catalogSettingsManager.ClientVersion))
            {
                catalogConfiguration.ClientVersion = _catalogSettingsManager.ClientVersion;
            }

            // On-premise entries take the connection string from settings and pick Oracle or SQL
            // Server; cloud entries keep the configuration's own defaults for these.
            if (!isCloud)
            {
                catalogConfiguration.DatabaseConnectionString = _catalogSettingsManager.StringConnection;
                catalogConfiguration.Provider = _catalogSettingsManager.IsOracle ? DatabaseProvider.Oracle : DatabaseProvider.SqlServer;                
                catalogConfiguration.IsOnPremises = true;
                catalogConfiguration.UseTypesFromVersion_11_2 = true;
            }

            // Every client type except FileCatalog gets the three-placeholder change-set endpoint
            // and reference processing.
            if (_catalogSettingsManager.CatalogClientType != CatalogClientType.FileCatalog)
            {
                catalogConfiguration.ExecuteChangesetEndPoint = "api/executechangeset/{0}/{1}/{2}";
                catalogConfiguration.ProcessReferences = true;
            }

            // Studio clients forward change-set completion and tree-sync results to SyncData and
            // split progress to SyncSplit. These delegates are captured now, and the
            // transactionGuid header is fixed for as long as this entry stays cached.
            if (_catalogSettingsManager.CatalogClientType == CatalogClientType.Studio)
            {
                catalogConfiguration.ExecuteChangesetCompleteHandler += objects => SyncData.Invoke(objects);
                catalogConfiguration.OnSyncObjectsTree += objects => SyncData.Invoke(objects);
                catalogConfiguration.OnSyncSplit += (actualIteration, iterationCount) => SyncSplit.Invoke(actualIteration, iterationCount);
                catalogConfiguration.CustomRequestHeaders.Add("transactionGuid", Guid.NewGuid().ToString());
            }
            
            // The authorization hook is attached only when a token exists at build time. An entry
            // built without a token never gets the hook, even after a later
            // UpdateVolatileDataConfiguration.
            if (_catalogSettingsManager.TokenInformation != null)
            {
                catalogConfiguration.HandleAuthorizationIssue += _cloudAuthorizationResolver.HandleAuthorizationIssue;     
            }

            // The early return above guarantees isCloud is not yet present in the inner
            // dictionary, so Add cannot hit a duplicate key here.
            if (_catalogConfigurations.ContainsKey(root))
            {
                _catalogConfigurations[root].Add(isCloud, catalogConfiguration);
            }
            else
            {
                _catalogConfigurations.Add(root, new Dictionary<bool, CatalogClientConfiguration>
                    {
                        { isCloud, catalogConfiguration }
                    });
            }

            // These helpers index the cache by root and isCloud, so they must run after the entry
            // has been stored above.
            SetToken(root, isCloud);
            SetNotification(root, isCloud);
            SetSystemMetadata(actionOnDatabaseCreated, root, isCloud);

            return catalogConfiguration;
        }

        /// <summary>
        /// Removes only the inner entry; the root's inner dictionary stays behind, even if it is
        /// now empty.
        /// </summary>
        public void ResetDefaultInstance(Guid root, bool isCloud)
        {
            if (_catalogConfigurations.ContainsKey(root) && _catalogConfigurations[root].ContainsKey(isCloud))
            {
                _catalogConfigurations[root].Remove(isCloud);
            }
        }

        public void UpdateVolatileDataConfiguration(Guid root, bool isCloud)
        {
            // An unknown root or flag is a no-op, not an error.
            if (!_catalogConfigurations.ContainsKey(root) || !_catalogConfigurations[root].ContainsKey(isCloud))
            {
                return;
            }

            SetToken(root, isCloud);
            SetNotification(root, isCloud);
        }

        private String GetDatabaseFileName(bool isCloud)
        {
            // For example, a Studio client with isCloud true and database name "Main" gets
            // "<folder>/Cloud-MainCatalogStorage.mdf".
            return $"{CreateLocalApplicationDataDirectory()}/{GetCatalogDbFileName(isCloud)}";
        }

        private void SetNotification(Guid root, bool isCloud)
        {
            // The Notify key is always written, holding null when there is no notification, so a
            // value set earlier never lingers.
            if (_catalogSettingsManager.Notification != null)
            {
                _catalogConfigurations[root][isCloud].CustomRequestHeaders[NotificationsHeaderItemKey] = _catalogSettingsManager.Notification;
            }
            else
            {
                _catalogConfigurations[root][isCloud].CustomRequestHeaders[NotificationsHeaderItemKey] = null;
            }
        }

        private void SetToken(Guid root, bool isCloud)
        {
            // Token type and access token are copied together, and both are set to null when no
            // token is present, so an old token is cleared rather than kept.
            if (_catalogSettingsManager.TokenInformation != null)
            {
                _catalogConfigurations[root][isCloud].AuthorizationTokenType = _catalogSettingsManager.TokenInformation.TokenType;
                _catalogConfigurations[root][isCloud].AuthorizationToken = _catalogSettingsManager.TokenInformation.AccessToken;
            }
            else
            {
                _catalogConfigurations[root][isCloud].AuthorizationTokenType = null;
                _catalogConfigurations[root][isCloud].AuthorizationToken = null;
            }
        }

        private string CreateLocalApplicationDataDirectory()
        {
            var path = string.Empty;

            // Modeler clients keep the database in a PrirenorCatalog folder under the
            // application's base directory. Other clients use the per-user local application data
            // folder, then the company name, then the application name.
            if (_catalogSettingsManager.CatalogClientType == CatalogClientType.Modeler)
            {
                var assemblyPath = Assembly.GetExecutingAssembly().Location;
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrirenorCatalog");
            }
            else
            {
                path = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), Application.CompanyName), GetApplicationName());
            }

            // The folder is created on demand, so the database path is valid before the client
            // opens it.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        private string GetApplicationName()
        {
            // Falls back to the executable's file name when the product name is blank.
            if (Application.ProductName.Trim().Length > 0)
            {
                return Application.ProductName;
            }
            else
            {
                return Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            }
        }

        private string GetCatalogDbFileName(bool isCloud)
        {
            // Only Studio varies the file name. Every other client type shares one
            // CatalogStorage.mdf for both cloud and on-premise entries in the same folder.
            if (_catalogSettingsManager.CatalogClientType == CatalogClientType.Studio)
            {
                var DbFileName = _catalogSettingsManager.SQLLiteDatabaseName + CatalogDbFileName;
                return $"{(isCloud ? CloudPrefix : OnPremisePrefix)}-{DbFileName}";
            }

            return CatalogDbFileName;
        }

        private void SetSystemMetadata(Action actionOnDatabaseCreated, Guid root, bool isCloud)
        {
            if (_catalogConfigurations.ContainsKey(root))
            {
                // Adds one handler each time it runs, and it runs only when an entry is newly
                // built, so each cached entry carries exactly one handler.
                _catalogConfigurations[root][isCloud].DatabaseCreated += () => actionOnDatabaseCreated.Invoke();
            }
        }
    }
}
