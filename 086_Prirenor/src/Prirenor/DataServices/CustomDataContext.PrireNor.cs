using PrireNor.DataServices.Analysis;
using PrireNor.DataServices.Catalog;
using PrireNor.DataServices.CaseMessages;
using PrireNor.DataServices.Clustering;
using PrireNor.DataServices.DatabaseDictionary;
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
using PrireNor.DataServices.ECM;
using PrireNor.DataServices.Integration;
using Vision.DA;
using Vision.Persistence;
using PrireNor.DataServices.Jobs;
using PrireNor.DataServices.Authentication;

namespace PrireNor.DataServices
{
    /// <summary>
    /// Holds all the Data Facade pointers to refer them in a custom way.
    /// Used when need to execute an action in a custom databaseConfiguration.
    /// </summary>
    public class CustomDataContext
    {
        /// <summary>
        /// Every facade below is built on this one manager, so a transaction or reused connection
        /// started through this context covers calls made through any of its facades.
        /// </summary>
        private IPersistenceManager _persistenceManager;

        /// <summary>
        /// Each facade field is assigned once in the private constructor and only read afterwards,
        /// except the catalog facade, which the public Catalog setter can replace.
        /// </summary>
        private AnalysisDataFacade _analysisDataFacade;
        private FormsDataFacade _formsDataFacade;
        private QueryFormsDataFacade _queryFormsDataFacade;
        private FormMetadataDataFacade _formMetadataDataFacade;
        private BAFormDataFacade _baformsDataFacade;
        private BARenderCacheFacade _baRenderCacheFacade;
        private EnvironmentDataFacade _environmentsDataFacade;
        private ImportTemplatesFacade _importtemplates;
        private ScopesDataFacade _scopesDataFacade;
        private IntegrationDataFacade _integrationDataFacade;
        private EntitiesDataFacade _entitiesDataFacade;
        private EMailDataFacade _emailDataFacade;
        private ProcessesDataFacade _processesDataFacade;
        private RecentProcessDataFacade _recentProcessDataFacade;
        private SmartFolderDataFacade _smartFolderDataFacade;
        private CollaborationDiagramsDataFacade _collaborationDiagramsDataFacade;
        private OrganizationDataFacade _organizationDataFacade;
        private RulesDataFacade _rulesDataFacace;
        private GlobalizationDataFacade _globalizationDataFacade;
        private TestingDataFacade _testingDataFacade;
        private WorkPortalDataFacade _workPortalDataFacade;
        private ScheduleDataFacade _scheduleDataFacade;
        private ProjectDataFacade _projectDataFacade;
        private ECMDataFacade _ecmDataFacade;
        private ClusteringDataFacade _clusteringDataFacade;
        private DeploymentDataFacade _deploymentDataFacade;
        private TemplateDataFacade _templateDataFacade;
        private PrireNorSystemsFacade _systemDataFacade;
        private CatalogDataFacade _catalogDataFacade;
        private SecurityDataFacade _security;
        private FavoritesDataFacade _favoritesDataFacade;
        private CaseMessagesDataFacade _caseMessageDataFacade;
        /// <summary>
        /// This field is public, so callers can read or overwrite it directly as well as through
        /// the read-only AsyncECMJobDataFacade property.
        /// </summary>
        public AsyncECMJobDataFacade _asyncECMJobDataFacade;
        private AuthenticationDataFacade _authenticationDataFacade;

        /// <summary>
        /// Gets the Analysis Data facade
        /// </summary>
        /// <value>The analysis data facade.</value>
        public AnalysisDataFacade Analysis { get { return this._analysisDataFacade; } }

        /// <summary>
        /// Gets the Forms Data facade
        /// </summary>
        /// <value>The forms data facade.</value>
        public FormsDataFacade Forms { get { return this._formsDataFacade; } }

        /// <summary>
        /// Gets the QueryForms Data facade
        /// </summary>
        /// <value>The QueryForms data facade.</value>
        public QueryFormsDataFacade QueryForms { get { return this._queryFormsDataFacade; } }

        /// <summary>
        /// Gets the FormMetadata Data facade
        /// </summary>
        /// <value>The FormMetadata data facade.</value>
        public FormMetadataDataFacade FormMetadata { get { return this._formMetadataDataFacade; } }

        /// <summary>
        /// Gets the BAForms Data facade
        /// </summary>
        /// <value>The BAForms data facade.</value>
        public BAFormDataFacade BAForms { get { return this._baformsDataFacade; } }

        /// <summary>
        /// Gets the BARenderCache Data facade
        /// </summary>
        /// <value>The BARenderCache data facade.</value>
        public BARenderCacheFacade BARenderCache { get { return this._baRenderCacheFacade; } }

        /// <summary>
        /// Gets the Integration Data Facade
        /// </summary>
        /// <value>The Integration data facade.</value>
        public IntegrationDataFacade Integration { get { return this._integrationDataFacade; } }

        /// <summary>
        /// Gets the EmailIntegration Data Facade
        /// </summary>
        /// <value>The Email Integration data facade.</value>
        public EMailDataFacade EmailIntegration { get { return this._emailDataFacade; } }

        /// <summary>
        /// Gets the Scopes data facade
        /// </summary>
        /// <value>The Scopes data facade.</value>
        public ScopesDataFacade Scopes { get { return this._scopesDataFacade; } }

        /// <summary>
        /// Gets the Entity data Facade
        /// </summary>
        /// <value>The Entities data facade.</value>
        public EntitiesDataFacade Entities { get { return this._entitiesDataFacade; } }

        /// <summary>
        /// Gets the Processes data facade
        /// </summary>
        /// <value>The Processes data facade.</value>
        public ProcessesDataFacade Processes { get { return this._processesDataFacade; } }

        /// <summary>
        /// Gets the RecentProcesses data facade
        /// </summary>
        /// <value>The RecentProcesses data facade.</value>
        public RecentProcessDataFacade RecentProcesses { get { return this._recentProcessDataFacade; } }

        /// <summary>
        /// Gets the Collaboration Diagrams data facade
        /// </summary>
        /// <value>The Collaboration data facade.</value>
        public CollaborationDiagramsDataFacade CollaborationDiagrams { get { return this._collaborationDiagramsDataFacade; } }

        /// <summary>
        /// Gets the SmartFolder data facade
        /// </summary>
        /// <value>The SmartFolder data facade.</value>
        public SmartFolderDataFacade SmartFolders { get { return this._smartFolderDataFacade; } }

        /// <summary>
        /// Gets the Favorites data facade
        /// </summary>
        /// <value>The Favorites data facade.</value>
        public FavoritesDataFacade Favorites { get { return this._favoritesDataFacade; } }

        /// <summary>
        /// Gets the CaseMessages data facade.
        /// </summary>
        /// <value>The CaseMessages data facade.</value>
        public CaseMessagesDataFacade CaseMessageDataFacade { get { return this._caseMessageDataFacade; } }

        /// <summary>
        /// Gets the Organization data facade
        /// </summary>
        /// <value>The Organization data facade.</value>
        public OrganizationDataFacade Organization { get { return this._organizationDataFacade; } }

        /// <summary>
        /// Gets the Rules data facade
        /// </summary>
        /// <value>The Rules data facade.</value>
        public RulesDataFacade Rules { get { return this._rulesDataFacace; } }

        /// <summary>
        /// Gets the Globalization data facade
        /// </summary>
        /// <value>The Globalization data facade.</value>
        public GlobalizationDataFacade Globalization { get { return this._globalizationDataFacade; } }

        /// <summary>
        /// Gets the Testing data facade
        /// </summary>
        /// <value>The Testing data facade.</value>
        public TestingDataFacade Testing { get { return this._testingDataFacade; } }

        /// <summary>
        /// Gets the WorkPortal data facade
        /// </summary>
        /// <value>The WorkPortal data facade.</value>
        public WorkPortalDataFacade WorkPortal { get { return this._workPortalDataFacade; } }

        /// <summary>
        /// Gets the Scheduling data facade
        /// </summary>
        /// <value>The Scheduling data facade.</value>
        public ScheduleDataFacade Scheduling { get { return this._scheduleDataFacade; } }

        /// <summary>
        /// Gets the project data facade.
        /// </summary>
        /// <value>The projects.</value>
        public ProjectDataFacade Projects { get { return this._projectDataFacade; } }
        
        /// <summary>
        /// Gets the ECM data facade.
        /// </summary>
        /// <value>The ECM data facade.</value>
        public ECMDataFacade ECM { get { return this._ecmDataFacade; } }
        
        /// <summary>
        /// Gets the Clustering data facade.
        /// </summary>
        /// <value>The Clustering data facade.</value>
        public ClusteringDataFacade Clustering { get { return this._clusteringDataFacade; } }

        /// <summary>
        /// Gets the Environments data facade
        /// </summary>
        /// <value>The Environments data facade.</value>
        public EnvironmentDataFacade Environments { get { return this._environmentsDataFacade; } }

        /// <summary>
        /// Gets the Deployment data facade
        /// </summary>
        /// <value>The Deployment data facade.</value>
        public DeploymentDataFacade Deployment { get { return this._deploymentDataFacade; } }

        /// <summary>
        /// Gets the Template.
        /// </summary>
        /// <value>The Template.</value>
        public TemplateDataFacade Template { get { return this._templateDataFacade; } }

        /// <summary>
        /// Gets the Systems.
        /// </summary>
        /// <value>The Systems.</value>
        public PrireNorSystemsFacade Systems { get { return this._systemDataFacade; } }

        /// <summary>
        /// Gets the Security data facade
        /// </summary>
        /// <value>The Security data facade.</value>
        public SecurityDataFacade Security { get { return this._security; } }

        /// <summary>
        /// Gets the ImportTemplates data facade
        /// </summary>
        /// <value>The ImportTemplates data facade.</value>
        public ImportTemplatesFacade ImportTemplates { get { return this._importtemplates; } }

        /// <summary>
        /// Gets the CatalogDataFacade data facade
        /// </summary>
        /// <value>The CatalogDataFacade data facade.</value>
        public CatalogDataFacade Catalog { get { return this._catalogDataFacade; } set { this._catalogDataFacade = value; } }

        /// <summary>
        /// Gets the Async Jobs Data Facade
        /// </summary>
        /// <value>The Async Jobs Data Facade</value>
        public AsyncECMJobDataFacade AsyncECMJobDataFacade { get { return this._asyncECMJobDataFacade; } }

        /// <summary>
        /// Gets the Authentication Data facade
        /// </summary>
        /// <value>The authentication data facade.</value>
        public AuthenticationDataFacade Authentication { get { return _authenticationDataFacade; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDataContext"/> class.
        /// </summary>
        public CustomDataContext() : this(PersistenceManagerFactory.CreatePersistenceManager())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDataContext"/> class with a custom databaseConfiguration.
        /// </summary>
        public CustomDataContext(CConfiguration databaseConfiguration)
            : this(PersistenceManagerFactory.CreatePersistenceManager(databaseConfiguration))
        {
        }

        /// <summary>
        /// Both public constructors end here, so the default and the per-configuration contexts are
        /// wired the same way. Only the persistence manager they get differs.
        /// </summary>
        private CustomDataContext(IPersistenceManager persistenceManager)
        {
            // Must be assigned before any facade is built, because every facade constructor below
            // reads this field. If it were moved later, every facade would receive null.
            this._persistenceManager = persistenceManager;
            // Each facade gets this context as its parent so it can reach its sibling facades on
            // the same database instead of going through the shared DataContext.
            this._analysisDataFacade = new AnalysisDataFacade(this._persistenceManager, this);
            this._formsDataFacade = new FormsDataFacade(this._persistenceManager, this);
            this._queryFormsDataFacade = new QueryFormsDataFacade(this._persistenceManager, this);
            this._formMetadataDataFacade = new FormMetadataDataFacade(this._persistenceManager, this);
            this._baformsDataFacade = new BAFormDataFacade(this._persistenceManager, this);
            this._baRenderCacheFacade = new BARenderCacheFacade(this._persistenceManager, this);
            this._environmentsDataFacade = new EnvironmentDataFacade(this._persistenceManager, this);
            this._importtemplates = new ImportTemplatesFacade(this._persistenceManager, this);
            this._scopesDataFacade = new ScopesDataFacade(this._persistenceManager, this);
            this._integrationDataFacade = new IntegrationDataFacade(this._persistenceManager, this);
            this._emailDataFacade = new EMailDataFacade(this._persistenceManager, this);
            this._entitiesDataFacade = new EntitiesDataFacade(this._persistenceManager, this);
            this._processesDataFacade = new ProcessesDataFacade(this._persistenceManager, this);
            this._recentProcessDataFacade = new RecentProcessDataFacade(this._persistenceManager, this);
            this._smartFolderDataFacade = new SmartFolderDataFacade(this._persistenceManager, this);
            this._favoritesDataFacade = new FavoritesDataFacade(this._persistenceManager, this);
            this._caseMessageDataFacade = new CaseMessagesDataFacade(this._persistenceManager, this);
            this._collaborationDiagramsDataFacade = new CollaborationDiagramsDataFacade(this._persistenceManager, this);
            this._organizationDataFacade = new OrganizationDataFacade(this._persistenceManager, this);
            this._rulesDataFacace = new RulesDataFacade(this._persistenceManager, this);
            this._globalizationDataFacade = new GlobalizationDataFacade(this._persistenceManager, this);
            this._testingDataFacade = new TestingDataFacade(this._persistenceManager, this);
            this._workPortalDataFacade = new WorkPortalDataFacade(this._persistenceManager, this);
            this._scheduleDataFacade = new ScheduleDataFacade(this._persistenceManager, this);
            this._projectDataFacade = new ProjectDataFacade(this._persistenceManager, this);
            this._ecmDataFacade = new ECMDataFacade(this._persistenceManager, this);
            this._clusteringDataFacade = new ClusteringDataFacade(this._persistenceManager, this);
            this._deploymentDataFacade = new DeploymentDataFacade(this._persistenceManager, this);
            this._templateDataFacade = new TemplateDataFacade(this._persistenceManager, this);
            this._systemDataFacade = new PrireNorSystemsFacade(this._persistenceManager, this);
            // The catalog facade built here is only the initial value. The public Catalog setter
            // can swap it later, while the other facades keep the same manager.
            this._catalogDataFacade = new CatalogDataFacade(this._persistenceManager, this);
            this._security = new SecurityDataFacade(this._persistenceManager, this);
            // Like every facade here, the async job facade shares the manager, so its work joins
            // any transaction open on this context.
            this._asyncECMJobDataFacade = new AsyncECMJobDataFacade(this._persistenceManager, this);
            this._authenticationDataFacade = new AuthenticationDataFacade(this._persistenceManager, this);
        }

        /// <summary>
        /// Begins a the transaction.
        /// </summary>
        public void BeginTransaction()
        {
            // The transaction is owned by the shared persistence manager. Every facade of this
            // context takes part in it until Commit or Rollback is called on this same context.
            this._persistenceManager.BeginTransaction();
        }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        public void Commit()
        {
            // Commits whatever the facades of this context wrote since BeginTransaction. Another
            // context has its own manager and is not affected.
            this._persistenceManager.Commit();
        }

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        public void Rollback()
        {
            // Undoes the writes made through this context's facades since BeginTransaction. Writes
            // made through a different context or the shared DataContext are kept.
            this._persistenceManager.Rollback();
        }

        /// <summary>
        /// Starts the reused connection.
        /// </summary>
        public void StartReusedConnection()
        {
            // Keeps one connection open across several calls on this context. Each call to this
            // should be paired with EndReusedConnection on the same instance.
            this._persistenceManager.StartReusedConnection();
        }

        /// <summary>
        /// Ends the reused connection.
        /// </summary>
        public void EndReusedConnection()
        {
            // Must be called on the same context that started the reused connection, since the
            // connection state lives in that context's persistence manager.
            this._persistenceManager.EndReusedConnection();
        }
    }
}
