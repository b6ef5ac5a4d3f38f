/*
 * Gives the whole application one shared CustomDataContext through static members. Each facade
 * property and each transaction method forwards to the current instance held in a private static
 * field. ChangeProvider writes new connection settings and then calls Reset, which resets
 * CConfiguration and swaps in a fresh instance, so every later static call reaches the new
 * context. GetCustomDataContext instead creates separate contexts that are not stored here.
 */
using Prirenor.DA.Defs;

using Prirenor.DataServices.Analysis;
using Prirenor.DataServices.Forms;
using Prirenor.DataServices.Integration;
using Prirenor.DataServices.Processes;
using Prirenor.DataServices.SmartFolder;
using Prirenor.DataServices.ImportTemplates;
using Prirenor.DataServices.Scopes;
using Prirenor.DataServices.Entities;
using Prirenor.DataServices.Organization;
using Prirenor.DataServices.Rules;
using Prirenor.DataServices.Globalization;
using Prirenor.DataServices.WorkPortal;
using Prirenor.DataServices.ECM;
using Prirenor.DataServices.Clustering;
using Prirenor.DataServices.Deployment;
using Prirenor.DataServices.Templates;
using Prirenor.DataServices.Catalog;
using Prirenor.DataServices.Triggers;
using Prirenor.DataServices.Security;
using Prirenor.DataServices.Favorites;
using Prirenor.DataServices.Jobs;
using Prirenor.Settings;
using Prirenor.DA;

namespace Prirenor.DataServices
{
    public static class DataContext
    {

        /// <summary>
        /// Created during type initialization, before any static member first uses it. If building
        /// the context throws, the runtime wraps the error in TypeInitializationException and every
        /// later use of the type fails the same way.
        /// </summary>
        private static CustomDataContext _instance = new CustomDataContext();


        #region Facade (properties)

        /// <summary>
        /// Every property reads _instance at call time, so after Reset it returns the new context's
        /// facade. A facade reference kept from before Reset still belongs to the old context and
        /// its manager.
        /// </summary>
        public static AnalysisDataFacade Analysis
        {
            get
            {
                return _instance.Analysis;
            }
        }

        public static FormsDataFacade Forms
        {
            get
            {
                return _instance.Forms;
            }
        }

        public static QueryFormsDataFacade QueryForms
        {
            get
            {
                return _instance.QueryForms;
            }
        }

        public static FormMetadataDataFacade FormMetadata
        {
            get
            {
                return _instance.FormMetadata;
            }
        }

        public static BAFormDataFacade BAForms
        {
            get
            {
                return _instance.BAForms;
            }
        }

        public static BARenderCacheFacade BARenderCache
        {
            get
            {
                return _instance.BARenderCache;
            }
        }

        public static EMailDataFacade EmailIntegration
        {
            get
            {
                return _instance.EmailIntegration;
            }
        }

        public static IntegrationDataFacade Integration
        {
            get
            {
                return _instance.Integration;
            }
        }

        public static ScopesDataFacade Scopes
        {
            get
            {
                return _instance.Scopes;
            }
        }

        public static EntitiesDataFacade Entities
        {
            get
            {
                return _instance.Entities;
            }
        }

        public static ProcessesDataFacade Processes
        {
            get
            {
                return _instance.Processes;
            }
        }

        public static RecentProcessDataFacade RecentProcesses
        {
            get
            {
                return _instance.RecentProcesses;
            }
        }

        public static CollaborationDiagramsDataFacade CollaborationDiagrams
        {
            get
            {
                return _instance.CollaborationDiagrams;
            }
        }

        /// <summary>
        /// Forwards to CustomDataContext.SmartFolders; only the static name is singular.
        /// </summary>
        public static SmartFolderDataFacade SmartFolder
        {
            get
            {
                return _instance.SmartFolders;
            }
        }
        
        public static FavoritesDataFacade Favorites
        {
            get
            {
                return _instance.Favorites;
            }
        }
        
        public static OrganizationDataFacade Organization
        {
            get
            {
                return _instance.Organization;
            }
        }

        public static RulesDataFacade Rules
        {
            get
            {
                return _instance.Rules;
            }
        }

        public static GlobalizationDataFacade Globalization
        {
            get
            {
                return _instance.Globalization;
            }
        }

        public static WorkPortalDataFacade WorkPortal
        {
            get
            {
                return _instance.WorkPortal;
            }
        }

        public static ProjectDataFacade Projects
        {
            get
            {
                return _instance.Projects;
            }
        }

        public static ECMDataFacade ECM
        {
            get
            {
                return _instance.ECM;
            }
        }

        public static ClusteringDataFacade Clustering
        {
            get
            {
                return _instance.Clustering;
            }
        }

        public static DeploymentDataFacade Deployment
        {
            get
            {
                return _instance.Deployment;
            }
        }

        public static TemplateDataFacade Template
        {
            get
            {
                return _instance.Template;
            }
        }

        public static ImportTemplatesFacade ImportTemplates
        {
            get
            {
                return _instance.ImportTemplates;
            }
        }

        public static SecurityDataFacade Security
        {
            get
            {
                return _instance.Security;
            }
        }

        public static CatalogDataFacade Catalog
        {
            get
            {
                return _instance.Catalog;
            }
        }

        public static AsyncECMJobDataFacade AsyncECMJobDataFacade
        {
            get
            {
                return _instance.AsyncECMJobDataFacade;
            }
        }

        public static ProcessTriggerDataFacade ProcessTriggerDataFacade
        {
            get
            {
                return _instance.ProcessTriggerDataFacade;
            }
        }

        #endregion Facade (properties)

        #region Database Management

        /// <summary>
        /// Starts the transaction on the current shared instance. Call Commit or Rollback before
        /// any Reset or ChangeProvider, because afterwards these methods reach the new instance and
        /// the old transaction can no longer be reached through DataContext.
        /// </summary>
        public static void BeginTransaction()
        {
            _instance.BeginTransaction();
        }

        /// <summary>
        /// Call EndReusedConnection before any Reset, so that both calls reach the same instance.
        /// </summary>
        public static void StartReusedConnection()
        {
            _instance.StartReusedConnection();
        }

        public static void EndReusedConnection()
        {
            _instance.EndReusedConnection();
        }

        public static void Commit()
        {
            _instance.Commit();
        }

        public static void Rollback()
        {
            _instance.Rollback();
        }

        /// <summary>
        /// Reads ConnectionString and ProviderType from the configuration, so a null argument
        /// throws NullReferenceException here.
        /// </summary>
        public static void ChangeProvider(CConfiguration configuration)
        {
            ChangeProvider(configuration.ConnectionString, configuration.ProviderType);
        }

        /// <summary>
        /// Writes the settings before calling Reset, so the replacement context is constructed only
        /// after the new values are in place.
        /// </summary>
        public static void ChangeProvider(string connectionString, EProviderType providerType)
        {
            // Stores the string returned by CConfiguration.EncryptConnectionStringPassword under
            // DSNDB. ToString on the enum stores the provider's member name under PROVIDERTYPE.
            CSettingsFactory.Settings["DSNDB"] = CConfiguration.EncryptConnectionStringPassword(connectionString);
            CSettingsFactory.Settings["PROVIDERTYPE"] = providerType.ToString();
            Reset();
        }

        /// <summary>
        /// Returns a new context on each call, built by the same parameterless constructor as
        /// _instance but never stored. Its facades are separate objects from the shared ones, and
        /// its transaction calls go to its own manager field.
        /// </summary>
        public static CustomDataContext GetCustomDataContext()
        {
            return new CustomDataContext();
        }

        public static CustomDataContext GetCustomDataContext(CConfiguration databaseConfiguration)
        {
            return new CustomDataContext(databaseConfiguration);
        }

        /// <summary>
        /// CConfiguration.Reset runs first, so the new context is built after it. The old instance
        /// is dropped without Commit or Rollback being called on it.
        /// </summary>
        public static void Reset()
        {
            CConfiguration.Reset();
            _instance = new CustomDataContext();
        }

        #endregion Database Management
    }
}
