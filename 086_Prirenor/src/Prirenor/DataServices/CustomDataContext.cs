/*
 * Builds one persistence manager and one instance of each domain data facade, and exposes the
 * facades through properties. Every facade is wired to that manager and back to this context. The
 * public constructors choose how the manager is made, either from factory defaults or from a given
 * CConfiguration, and both chain to a private constructor that creates the facades in a fixed
 * order. The transaction and reused-connection methods forward to the shared manager, so they
 * govern work done through any facade of the same context. A transaction begun here is therefore
 * ended by Commit or Rollback on this same context.
 */
using Prirenor.Persistence;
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
using Prirenor.DataServices.Clustering;
using Prirenor.DataServices.ECM;
using Prirenor.DataServices.Deployment;
using Prirenor.DataServices.Templates;
using Prirenor.DataServices.Catalog;
using Prirenor.DataServices.Triggers;
using Prirenor.DataServices.Security;
using Prirenor.DataServices.Favorites;
using Prirenor.DA;
using Prirenor.DataServices.Jobs;
using Prirenor.Settings;


namespace Prirenor.DataServices
{
    /// <summary>
    /// Holds its state per instance. The static DataContext wraps one shared instance, while
    /// DataContext.GetCustomDataContext hands out separate ones.
    /// </summary>
    public class CustomDataContext
    {
        #region Facades / DataContext

        /// <summary>
        /// The single manager given to every facade in the constructor. Nothing reassigns it
        /// afterwards, so all facades and the transaction methods act on the same object.
        /// </summary>
        private IPersistenceManager _persistenceManager;
        // References to the diferent facades
        // Analysis
        private AnalysisDataFacade _analysisDataFacade;

        /// <summary>
        /// Each facade property returns the field set once in the private constructor. Apart from
        /// Catalog and the two public fields further down, nothing changes these fields afterwards,
        /// so a fully constructed context returns non-null facades.
        /// </summary>
        public AnalysisDataFacade Analysis
        {
            get
            {
                return _analysisDataFacade;
            }
        }

        // Forms
        private FormsDataFacade _formsDataFacade;

        public FormsDataFacade Forms
        {
            get
            {
                return _formsDataFacade;
            }
        }

        // QryForms
        private QueryFormsDataFacade _queryFormsDataFacade;

        public QueryFormsDataFacade QueryForms
        {
            get
            {
                return _queryFormsDataFacade;
            }
        }

        // Forms
        private FormMetadataDataFacade _formMetadataDataFacade;

        public FormMetadataDataFacade FormMetadata
        {
            get
            {
                return _formMetadataDataFacade;
            }
        }

        // BAForms
        private BAFormDataFacade _baformsDataFacade;

        public BAFormDataFacade BAForms
        {
            get
            {
                return _baformsDataFacade;
            }
        }

        // BAForms
        private BARenderCacheFacade _baRenderCacheFacade;

        public BARenderCacheFacade BARenderCache
        {
            get
            {
                return _baRenderCacheFacade;
            }
        }

        // ImportTemplate
        private ImportTemplatesFacade _importtemplates;

        public ImportTemplatesFacade ImportTemplates
        {
            get
            {
                return _importtemplates;
            }
        }

        // Scopes
        private ScopesDataFacade _scopesDataFacade;

        public ScopesDataFacade Scopes
        {
            get
            {
                return _scopesDataFacade;
            }
        }

        // Integration
        private IntegrationDataFacade _integrationDataFacade;


        public IntegrationDataFacade Integration
        {
            get
            {
                return _integrationDataFacade;
            }
        }

        // EntitiesDataFacade
        private EntitiesDataFacade _entitiesDataFacade;

        // Email Integration ( Json Transaction Logging )
        private EMailDataFacade _emailDataFacade;

        /// <summary>
        /// The property is named EmailIntegration while its field is _emailDataFacade.
        /// DataContext.EmailIntegration forwards here.
        /// </summary>
        public EMailDataFacade EmailIntegration
        {
            get
            {
                return _emailDataFacade;
            }
        }

        // EntitiesDataFacade
        public EntitiesDataFacade Entities
        {
            get
            {
                return _entitiesDataFacade;
            }
        }

        // ProcessesDataFacade
        private ProcessesDataFacade _processesDataFacade;

        public ProcessesDataFacade Processes
        {
            get
            {
                return _processesDataFacade;
            }
        }

        // RecentProcessDataFacade
        private RecentProcessDataFacade _recentProcessDataFacade;

        public RecentProcessDataFacade RecentProcesses
        {
            get
            {
                return _recentProcessDataFacade;
            }
        }

        // SmartFolderDataFacade
        private SmartFolderDataFacade _smartFolderDataFacade;

        /// <summary>
        /// The name here is plural, while the static wrapper exposes the same facade as
        /// DataContext.SmartFolder.
        /// </summary>
        public SmartFolderDataFacade SmartFolders
        {
            get
            {
                return _smartFolderDataFacade;
            }
        }

        // Favorites Data Facade
        private FavoritesDataFacade _favoritesDataFacade;

        public FavoritesDataFacade Favorites
        {
            get
            {
                return _favoritesDataFacade;
            }
        }

        // CollaborationDiagramDataFacade
        private CollaborationDiagramsDataFacade _collaborationDiagramsDataFacade;

        public CollaborationDiagramsDataFacade CollaborationDiagrams
        {
            get
            {
                return _collaborationDiagramsDataFacade;
            }
        }

        // Organization data facade
        private OrganizationDataFacade _organizationDataFacade;

        public OrganizationDataFacade Organization
        {
            get
            {
                return _organizationDataFacade;
            }
        }

        // Rules
        private RulesDataFacade _rulesDataFacace;

        public RulesDataFacade Rules
        {
            get
            {
                return _rulesDataFacace;
            }
        }

        // GlobalizationDataFacace
        private GlobalizationDataFacade _globalizationDataFacade;

        public GlobalizationDataFacade Globalization
        {
            get
            {
                return _globalizationDataFacade;
            }
        }

        // WorkPortalDataFacade
        private WorkPortalDataFacade _workPortalDataFacade;

        public WorkPortalDataFacade WorkPortal
        {
            get
            {
                return _workPortalDataFacade;
            }
        }

        // ProjectDataFacade
        private ProjectDataFacade _projectDataFacade;

        public ProjectDataFacade Projects
        {
            get
            {
                return _projectDataFacade;
            }
        }

        // ECMDataFacade
        private ECMDataFacade _ecmDataFacade;

        public ECMDataFacade ECM
        {
            get
            {
                return _ecmDataFacade;
            }
        }

        // ClusterDataFacade
        private ClusteringDataFacade _clusteringDataFacade;

        public ClusteringDataFacade Clustering
        {
            get
            {
                return _clusteringDataFacade;
            }
        }

        // DeploymentDataFacade
        private DeploymentDataFacade _deploymentDataFacade;

        public DeploymentDataFacade Deployment
        {
            get
            {
                return _deploymentDataFacade;
            }
        }

        // TemplateDataFacade
        private TemplateDataFacade _templateDataFacade;

        public TemplateDataFacade Template
        {
            get
            {
                return _templateDataFacade;
            }
        }

        // SecurityDataFacade
        private SecurityDataFacade _security;

        public SecurityDataFacade Security
        {
            get
            {
                return _security;
            }
        }

        // CatalogDataFacade
        private CatalogDataFacade _catalogDataFacade;

        /// <summary>
        /// The only facade property with a setter. Assigning to it changes what Catalog returns for
        /// this context, and also for DataContext when this is its shared instance. Any code that
        /// stored the old reference keeps the old facade, and assigning null makes later reads
        /// return null.
        /// </summary>
        public CatalogDataFacade Catalog
        {
            get
            {
                return _catalogDataFacade;
            }
            set
            {
                _catalogDataFacade = value;
            }
        }

        // AsyncECMJobDataFacade
        public AsyncECMJobDataFacade _asyncECMJobDataFacade;

        /// <summary>
        /// The backing field is public, so code outside the class can replace it as well. This
        /// property returns whatever is stored at the moment it is read.
        /// </summary>
        public AsyncECMJobDataFacade AsyncECMJobDataFacade
        {
            get
            {
                return _asyncECMJobDataFacade;
            }
        }

        // ProcessTriggerDataFacade
        public ProcessTriggerDataFacade _processTriggerDataFacade;

        /// <summary>
        /// Like AsyncECMJobDataFacade, this reads a public field that outside code can reassign.
        /// </summary>
        public ProcessTriggerDataFacade ProcessTriggerDataFacade
        {
            get
            {
                return _processTriggerDataFacade;
            }
        }

        #endregion Facades / DataContext

        #region Constructor

        /// <summary>
        /// Gets the manager from the factory's parameterless overload. DataContext uses this
        /// constructor for its shared instance, for Reset and for GetCustomDataContext without
        /// arguments.
        /// </summary>
        public CustomDataContext()
            : this(PersistenceManagerFactory.CreatePersistenceManager())
        {
        }

        /// <summary>
        /// initialize data context by services layer call 
        /// </summary>
        /// <param name="databaseConfiguration"></param>
        public CustomDataContext(CConfiguration databaseConfiguration)
            : this(PersistenceManagerFactory.CreatePersistenceManager(databaseConfiguration))
        {
        }

        /// <summary>
        /// Every construction path ends here. Facades are created in the order listed, and each
        /// receives this context before the constructor finishes. A facade constructor that read
        /// another facade property from its parent would therefore see null for any facade created
        /// after it. The BaseDataFacade constructor only stores the two references.
        /// </summary>
        private CustomDataContext(IPersistenceManager persistenceManager)
        {
            _persistenceManager = persistenceManager;

            _analysisDataFacade = new AnalysisDataFacade(_persistenceManager, this);
            _formsDataFacade = new FormsDataFacade(_persistenceManager, this);
            _queryFormsDataFacade = new QueryFormsDataFacade(_persistenceManager, this);
            _formMetadataDataFacade = new FormMetadataDataFacade(_persistenceManager, this);
            _baformsDataFacade = new BAFormDataFacade(_persistenceManager, this);
            _baRenderCacheFacade = new BARenderCacheFacade(_persistenceManager, this);
            _importtemplates = new ImportTemplatesFacade(_persistenceManager, this);
            _scopesDataFacade = new ScopesDataFacade(_persistenceManager, this);
            _integrationDataFacade = new IntegrationDataFacade(_persistenceManager, this);
            _emailDataFacade = new EMailDataFacade(_persistenceManager, this);
            _entitiesDataFacade = new EntitiesDataFacade(_persistenceManager, this);
            _processesDataFacade = new ProcessesDataFacade(_persistenceManager, this);
            // The RecentProcess, Favorites, AsyncECMJob and ProcessTrigger facades take a third
            // argument, passed as null here. For ProcessTriggerDataFacade, a null key generator
            // makes it fall back to the global IKeyGenerator service on each use.
            _recentProcessDataFacade = new RecentProcessDataFacade(_persistenceManager, this, null);
            _smartFolderDataFacade = new SmartFolderDataFacade(_persistenceManager, this);
            _favoritesDataFacade = new FavoritesDataFacade(_persistenceManager, this, null);
            _collaborationDiagramsDataFacade = new CollaborationDiagramsDataFacade(_persistenceManager, this);
            _organizationDataFacade = new OrganizationDataFacade(_persistenceManager, this);
            _rulesDataFacace = new RulesDataFacade(_persistenceManager, this);
            _globalizationDataFacade = new GlobalizationDataFacade(_persistenceManager, this);
            _workPortalDataFacade = new WorkPortalDataFacade(_persistenceManager, this);
            _projectDataFacade = new ProjectDataFacade(_persistenceManager, this);
            _ecmDataFacade = new ECMDataFacade(_persistenceManager, this);
            _clusteringDataFacade = new ClusteringDataFacade(_persistenceManager, this);
            _deploymentDataFacade = new DeploymentDataFacade(_persistenceManager, this);
            _templateDataFacade = new TemplateDataFacade(_persistenceManager, this);
            // Catalog is created here like the rest, but its public setter can swap it later.
            _catalogDataFacade = new CatalogDataFacade(_persistenceManager, this);
            _security = new SecurityDataFacade(_persistenceManager, this);
            _asyncECMJobDataFacade = new AsyncECMJobDataFacade(_persistenceManager, this, null);
            _processTriggerDataFacade = new ProcessTriggerDataFacade(_persistenceManager, this, null);
        }

        #endregion Constructor

        #region Data Context Management

        /// <summary>
        /// Forwards to the shared manager, so work done through any facade of this context joins
        /// the transaction. End it with Commit or Rollback on this same context, because another
        /// CustomDataContext holds its own manager field.
        /// </summary>
        public void BeginTransaction()
        {
            _persistenceManager.BeginTransaction();
        }

        /// <summary>
        /// Forwards to the same manager BeginTransaction used, so it ends only the transaction
        /// started through this context.
        /// </summary>
        public void Commit()
        {
            _persistenceManager.Commit();
        }

        /// <summary>
        /// Like Commit, this forwards to the manager shared by all of this context's facades.
        /// </summary>
        public void Rollback()
        {
            _persistenceManager.Rollback();
        }


        /// <summary>
        /// Pairs with EndReusedConnection. Both forward to the shared manager, so the reuse covers
        /// every facade of this context rather than a single facade.
        /// </summary>
        public void StartReusedConnection()
        {
            _persistenceManager.StartReusedConnection();
        }

        public void EndReusedConnection()
        {
            _persistenceManager.EndReusedConnection();
        }

        #endregion Data Context Management
    }
}
