using PrireNor.DataServices.Analysis;
using PrireNor.DataServices.Catalog;
using PrireNor.DataServices.CaseMessages;
using PrireNor.DataServices.Clustering;
using PrireNor.DataServices.Deployment;
using PrireNor.DataServices.Entities;
using PrireNor.DataServices.Environments;
using PrireNor.DataServices.Favorites;
using PrireNor.DataServices.Forms;
using PrireNor.DataServices.Globalization;
using PrireNor.DataServices.ImportTemplates;
using PrireNor.DataServices.Organization;
using PrireNor.DataServices.Processes;
using PrireNor.DataServices.Rules;
using PrireNor.DataServices.Scheduling;
using PrireNor.DataServices.Scopes;
using PrireNor.DataServices.Security;
using PrireNor.DataServices.SmartFolder;
using PrireNor.DataServices.Systems;
using PrireNor.DataServices.Templates;
using PrireNor.DataServices.Testing;
using PrireNor.DataServices.WorkPortal;
using Vision.DA;
using Vision.Defs;
using Vision.Settings;
using PrireNor.DataServices.ECM;
using PrireNor.DataServices.Integration;
using PrireNor.DataServices.Jobs;
using PrireNor.DataServices.Authentication;

namespace PrireNor.DataServices
{
    /// <summary>
    /// Shared access point to the data facades of the default database.
    /// </summary>
    public static class DataContext
    {
        /// <summary>
        /// The unique CustomDataContext
        /// </summary>
        private static CustomDataContext _instance = new CustomDataContext();

        /// <summary>
        /// Gets the Analysis Data facade
        /// </summary>
        /// <value>The analysis data facade.</value>
        public static AnalysisDataFacade Analysis { get { return _instance.Analysis; } }

        /// <summary>
        /// Gets the Forms Data facade
        /// </summary>
        /// <value>The forms data facade.</value>
        public static FormsDataFacade Forms { get { return _instance.Forms; } }

        /// <summary>
        /// Gets the QueryForms Data facade
        /// </summary>
        /// <value>The QueryForms data facade.</value>
        public static QueryFormsDataFacade QueryForms { get { return _instance.QueryForms; } }

        /// <summary>
        /// Gets the FormMetadata Data facade
        /// </summary>
        /// <value>The FormMetadata data facade.</value>
        public static FormMetadataDataFacade FormMetadata { get { return _instance.FormMetadata; } }
        
        /// <summary>
        /// Gets the BAForms Data facade
        /// </summary>
        /// <value>The BAForms data facade.</value>
        public static BAFormDataFacade BAForms { get { return _instance.BAForms; } }

        /// <summary>
        /// Gets the BARenderCache Data facade
        /// </summary>
        /// <value>The BARenderCache data facade.</value>
        public static BARenderCacheFacade BARenderCache { get { return _instance.BARenderCache; } }

        /// <summary>
        /// Gets the EmailIntegration Data Facade
        /// </summary>
        /// <value>The Email Integration data facade.</value>
        public static EMailDataFacade EmailIntegration { get { return _instance.EmailIntegration; } }

        /// <summary>
        /// Gets the Integration Data Facade
        /// </summary>
        /// <value>The Integration data facade.</value>
        public static IntegrationDataFacade Integration { get { return _instance.Integration; } }

        /// <summary>
        /// Gets the Scopes data facade
        /// </summary>
        /// <value>The Scopes data facade.</value>
        public static ScopesDataFacade Scopes { get { return _instance.Scopes; } }

        /// <summary>
        /// Gets the Entity data Facade
        /// </summary>
        /// <value>The Entities data facade.</value>
        public static EntitiesDataFacade Entities { get { return _instance.Entities; } }

        /// <summary>
        /// Gets the Processes data facade
        /// </summary>
        /// <value>The Processes data facade.</value>
        public static ProcessesDataFacade Processes { get { return _instance.Processes; } }

        /// <summary>
        /// Gets the RecentProcesses data facade
        /// </summary>
        /// <value>The RecentProcesses data facade.</value>
        public static RecentProcessDataFacade RecentProcesses { get { return _instance.RecentProcesses; } }

        /// <summary>
        /// Gets the Collaboration Diagrams data facade
        /// </summary>
        /// <value>The Collaboration data facade.</value>
        public static CollaborationDiagramsDataFacade CollaborationDiagrams { get { return _instance.CollaborationDiagrams; } }

        /// <summary>
        /// Gets the SmartFolder data facade
        /// </summary>
        /// <value>The SmartFolder data facade.</value>
        public static SmartFolderDataFacade SmartFolder { get { return _instance.SmartFolders; } }

        /// <summary>
        /// Gets the Favorites data facade
        /// </summary>
        /// <value>The Favorites data facade.</value>
        public static FavoritesDataFacade Favorites { get { return _instance.Favorites; } }

        /// <summary>
        /// Gets the CaseMessages data facade
        /// </summary>
        /// <value>The CaseMessages data facade.</value>
        public static CaseMessagesDataFacade CaseMessageDataFacade { get { return _instance.CaseMessageDataFacade; } }

        /// <summary>
        /// Gets the Organization data facade
        /// </summary>
        /// <value>The Organization data facade.</value>
        public static OrganizationDataFacade Organization { get { return _instance.Organization; } }

        /// <summary>
        /// Gets the Rules data facade
        /// </summary>
        /// <value>The Rules data facade.</value>
        public static RulesDataFacade Rules { get { return _instance.Rules; } }

        /// <summary>
        /// Gets the Globalization data facade
        /// </summary>
        /// <value>The Globalization data facade.</value>
        public static GlobalizationDataFacade Globalization { get { return _instance.Globalization; } }

        /// <summary>
        /// Gets the Testing data facade
        /// </summary>
        /// <value>The Testing data facade.</value>
        public static TestingDataFacade Testing { get { return _instance.Testing; } }

        /// <summary>
        /// Gets the WorkPortal data facade
        /// </summary>
        /// <value>The WorkPortal data facade.</value>
        public static WorkPortalDataFacade WorkPortal { get { return _instance.WorkPortal; } }

        /// <summary>
        /// Gets the Scheduling data facade
        /// </summary>
        /// <value>The Scheduling data facade.</value>
        public static ScheduleDataFacade Scheduling { get { return _instance.Scheduling; } }

        /// <summary>
        /// Gets the Project data facade
        /// </summary>
        /// <value>The Projects data facade.</value>
        public static ProjectDataFacade Projects { get { return _instance.Projects; } }
        
        /// <summary>
        /// Gets the ECM data facade.
        /// </summary>
        /// <value>The ECM.</value>
        public static ECMDataFacade ECM { get { return _instance.ECM; } }
        
        /// <summary>
        /// Gets the Clustering data facade.
        /// </summary>
        /// <value>The Clustering.</value>
        public static ClusteringDataFacade Clustering { get { return _instance.Clustering; } }

        /// <summary>
        /// Gets the Environments data facade
        /// </summary>
        /// <value>The Environments data facade.</value>
        public static EnvironmentDataFacade Environments { get { return _instance.Environments; } }

        /// <summary>
        /// Gets the Deployment data facade
        /// </summary>
        /// <value>The Deployment data facade.</value>
        public static DeploymentDataFacade Deployment { get { return _instance.Deployment; } }

        /// <summary>
        /// Gets the Template.
        /// </summary>
        /// <value>The Template.</value>
        public static TemplateDataFacade Template { get { return _instance.Template; } }

        /// <summary>
        /// Gets the ImportTemplates.
        /// </summary>
        /// <value>The ImportTemplates.</value>
        public static ImportTemplatesFacade ImportTemplates { get { return _instance.ImportTemplates; } }


        /// <summary>
        /// Gets the Systems.
        /// </summary>
        /// <value>The Systems.</value>
        public static PrireNorSystemsFacade Systems { get { return _instance.Systems; } }

        /// <summary>
        /// Gets the Security data facade
        /// </summary>
        /// <value>The Security data facade.</value>
        public static SecurityDataFacade Security { get { return _instance.Security; } }

        /// <summary>
        /// Gets the Catalog data facade
        /// </summary>
        /// <value>The Catalog data facade.</value>
        public static CatalogDataFacade Catalog { get { return _instance.Catalog; } }

        /// <summary>
        /// Gets the Async Jobs Data Facade
        /// </summary>
        /// <value>The Async Jobs Data Facade</value>
        public static AsyncECMJobDataFacade AsyncECMJobDataFacade { get { return _instance.AsyncECMJobDataFacade; } }

        /// <summary>
        /// Gets the Authentication Data Facade
        /// </summary>
        /// <value>The Authentication Data Facade</value>
        public static AuthenticationDataFacade Authentication { get { return _instance.Authentication; } }

        /// <summary>
        /// Begins a transaction with the current DataContext.
        /// </summary>
        public static void BeginTransaction()
        {
            // Opens the transaction on the current shared instance. If Reset or ChangeProvider
            // runs before Commit or Rollback, the instance is replaced and the later calls go to a
            // new context that holds no such transaction.
            _instance.BeginTransaction();
        }

        /// <summary>
        /// Starts a reused connection with the current DataContext.
        /// </summary>
        public static void StartReusedConnection()
        {
            // Applies only to the instance held at this moment. A later Reset swaps the instance,
            // and the matching EndReusedConnection would then reach the new one.
            _instance.StartReusedConnection();
        }

        /// <summary>
        /// Ends the reused connection with the current DataContext.
        /// </summary>
        public static void EndReusedConnection()
        {
            // Must pair with StartReusedConnection on the same shared instance, so no Reset should
            // happen between the two calls.
            _instance.EndReusedConnection();
        }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        public static void Commit()
        {
            // Commits through whatever instance is current when this is called, which must be the
            // one that began the transaction.
            _instance.Commit();
        }

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        public static void Rollback()
        {
            // Rolls back on the current instance only. A transaction begun on an instance since
            // replaced by Reset is not reached from here.
            _instance.Rollback();
        }

        /// <summary>
        /// Changes the provider.
        /// </summary>
        /// <param name="configuration">The databaseConfiguration.</param>
        public static void ChangeProvider(CConfiguration configuration)
        {
            // Only the connection string and provider type are taken from the configuration. Any
            // other setting it carries is not applied to the shared context.
            ChangeProvider(configuration.ConnectionString, configuration.ProviderType);
        }

        /// <summary>
        /// Changes the provider.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerType">Type of the provider.</param>
        public static void ChangeProvider(string connectionString, EProviderType providerType)
        {
            // The password in the connection string is encrypted before it is stored in the global
            // settings. The settings therefore never hold the plain password written by this
            // method.
            CSettingsFactory.Settings["DSNDB"] = CConfiguration.EncryptConnectionStringPassword(connectionString);
            // The provider is stored by its enum name, for example EProviderType.X becomes "X".
            // Whatever reads the setting must parse it back by name.
            CSettingsFactory.Settings["PROVIDERTYPE"] = providerType.ToString();
            // Must run after both settings are written, so the new context is built from the new
            // connection string and provider type and not from the previous values.
            Reset();
        }

        /// <summary>
        /// Gets a custom DataContext.
        /// </summary>
        public static CustomDataContext GetCustomDataContext()
        {
            // Returns a separate context with its own persistence manager on the default
            // configuration. Its transactions are independent of the shared instance.
            return new CustomDataContext();
        }

        /// <summary>
        /// Gets a custom DataContext.
        /// </summary>
        /// <param name="databaseConfiguration">The databaseConfiguration.</param>
        public static CustomDataContext GetCustomDataContext(CConfiguration databaseConfiguration)
        {
            // Gives a context bound to the given database, with facades that never touch the
            // shared instance's connection or transaction.
            return new CustomDataContext(databaseConfiguration);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public static void Reset()
        {
            // The cached configuration is cleared first, so the context built next reads the
            // current settings, such as those just written by ChangeProvider.
            CConfiguration.Reset();
            // Replaces the shared instance without ending its work. Any transaction or reused
            // connection still open on the old instance can no longer be reached through
            // DataContext.
            _instance = new CustomDataContext();
        }
    }
}
