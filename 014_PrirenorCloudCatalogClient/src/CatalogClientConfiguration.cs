/*
 * Holds the settings the catalog client reads. These are the server base URL and local database
 * name fixed at construction, relative endpoint templates with composite-format placeholders,
 * timeouts, changeset batching thresholds, authorization and database options, and five callback
 * slots. A lazily created shared instance is available through Instance. It is built with the
 * internal parameterless constructor, so its BaseUrl and LocalDatabaseName stay null. Most values
 * are mutable properties over private fields with defaults, so callers adjust a configuration
 * after creating it. Each event accessor adds a handler only when that same delegate is not
 * already subscribed.
 */
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Enum;
using Prirenor.Modeler.HttpClientService;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Client
{
    public class CatalogClientConfiguration
    {
        #region Internal Fields

        /// <summary>
        /// Set only by the constructor that takes baseUrl; being readonly it cannot change
        /// afterward, and it stays null for instances made any other way.
        /// </summary>
        private readonly string _baseUrl;
        /// <summary>
        /// Assigned only when a constructor receives a non-null name; otherwise it stays null.
        /// </summary>
        private readonly string _localDatabaseName;
        /// <summary>
        /// Never initialized here, so it holds the enum's default (zero) value until Environment is
        /// set.
        /// </summary>
        private EnvironmentType _environment;
        /// <summary>
        /// Backing field for the lazily created shared instance; nothing in this class resets it.
        /// </summary>
        private static CatalogClientConfiguration _instance;
        /// <summary>
        /// Relative endpoint templates follow. The {n} markers are composite-format slots, and some
        /// templates carry fixed query strings, such as splitSync=true on the tree sync route.
        /// </summary>
        private string _getPackageEndPoint = "api/getPackage/{0}";
        private string _moveShardLetsEndPoint = "api/moveShardLets";
        private string _synchronizeTreeEndPoint = "api/synctree/{0}/{1}?splitSync=true";
        private string _synchronizeObjectsEndPoint = "api/synccontent/{0}";
        private string _synchronizeIndexesAndTagsEndPoint = "api/syncindexes/{0}/{1}";
        private string _objectDefinitionEndPoint = "api/objectdefinition/{0}?dataVersion={1}&workspaceId={2}";
        private string _executeChangesetEndPoint = "api/executechangeset/{0}/{1}/{2}";
        private string _markMetadataEndPoint = "api/markmetadata/{0}/{1}/{2}/{3}";
        private string _metadataStateEndPoint = "api/metadatastate/{0}";
        private string _registerExceptionEndPoint = "api/registerexception";
        private string _storeDataBaseEndPoint = "api/storedatabase";
        private string _queryEndPoint = "api/query";
        private string _sourceObjectReferencesEndPoint = "api/sourceObjectReferences/{0}/";
        private string _targetObjectReferencesEndPoint = "api/targetObjectReferences/{0}/";
        private string _validateReferencesEndPoint = "api/validateReferences/{0}/";
        private string _canBeDeletedEndpoint = "api/canbedeleted{0}/";
        /// <summary>
        /// Distinct from _getPackageEndPoint: this template takes three slots, and it is exposed as
        /// GetPackageEndpoint, whose name differs from GetPackageEndPoint only by letter case. {1}
        /// and {2} sit side by side, so any separator between them must come from the substituted
        /// values.
        /// </summary>
        private string _getPackage = "api/getPackage/{0}/{1}{2}";
        private string _executeDeploymentExport = "api/executeDeploymentExport/{0}";
        private string _checkDeploymentExport = "api/checkDeploymentExport/{0}";
        private string _queryDeploymentExport = "api/queryDeploymentExport/{0}";
        private string _queryDeploymentExportByStream = "api/queryDeploymentExportByStream/{0}";
        private string _resolveContentEndpoint = "api/v2/resolveContent/{0}";
        private string _startUploadPackageEndpoint = "api/uploadPackage/{0}/start/{1}";
        private string _confirmUploadPackageEndpoint = "api/uploadPackage/{0}/file/{1}/confirm/{2}";
        private string _confirmUploadChangesetEndpoint = "api/UploadChangeset/{0}/file/{1}/confirm/{2}/{3}/{4}";
        private string _getPackageInfoEndpoint = "api/uploadPackage/{0}/file/{1}/Info";
        private string _pragmasentences = "PRAGMA synchronous=OFF;";
        private string _getUploadPackageEndpoint = "api/uploadPackage/{0}?cleanTargetEnviroment={1}";
        /// <summary>
        /// The field name gives milliseconds, so the default 500000 is 500 seconds (about 8.3
        /// minutes); ServerTimeout exposes it without a unit in its name.
        /// </summary>
        private int _serverTimeoutMilliseconds = 500000;
        /// <summary>
        /// Starts empty rather than null, so callers can add headers straight away; the
        /// CustomRequestHeaders setter can replace the whole dictionary.
        /// </summary>
        private Dictionary<string, string> _customRequestHeaders = new Dictionary<string, string>();
        /// <summary>
        /// Changeset batching defaults: 30 objects, a time threshold of 2000 and a maximum pending
        /// time of 5000. The two double values carry no unit in their names.
        /// </summary>
        private int _changesetobjectsthreshold = 30;
        private double _changesettimethreshold = 2000;
        private double _changesetmaxpendingtime = 5000;
        private int _autoSaveTimerInterval = 3000;
        #endregion

        #region Public Fields

        /// <summary>
        /// Public backing delegates for the custom events below. Because they are fields, code can
        /// invoke them directly, and assigning one replaces every subscriber and skips the
        /// duplicate check in the event accessors.
        /// </summary>
        public DatabaseCreatedHandler DatabaseCreatedHandler;
        public InstancePerRootCreatedHandler InstancePerRootCreatedHandler;
        public ExecuteChangesetCompleteHandler ExecuteChangesetCompleteHandler;
        public OnSyncObjectsTree OnSyncObjectsTreeHandler;
        public OnSyncSplitHandler OnSyncSplitHandler;
        #endregion

        #region Public Properties

        /// <summary>
        /// Defaults to true, unlike the auto-implemented bool properties below, which start false.
        /// </summary>
        public bool UseLocalDataBase { get; set; } = true;
        /// <summary>
        /// Creates the shared instance on first read and returns that same object afterward. It
        /// uses the internal parameterless constructor, so BaseUrl and LocalDatabaseName are null
        /// on it and other settings must be assigned through its mutable properties.
        /// </summary>
        public static CatalogClientConfiguration Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CatalogClientConfiguration();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public List<Guid> Instances { get; set; } = new List<Guid>();

        public int MaxChangeSetLength { get; set; } = 3072;

        /// <summary>
        /// Within this assembly, a call with no arguments resolves here rather than to the
        /// optional-parameter constructor, because C# overload resolution prefers a candidate that
        /// needs no default values substituted.
        /// </summary>
        internal CatalogClientConfiguration()
        {
        }

        /// <summary>
        /// The only way to set BaseUrl. A call with one string argument does not reach this
        /// constructor: C# prefers the single-parameter overload below, which treats that string as
        /// the local database name.
        /// </summary>
        public CatalogClientConfiguration(string baseUrl, string localDatabaseName = null)
        {
            _baseUrl = baseUrl;
            if (localDatabaseName != null)
            {
                _localDatabaseName = localDatabaseName;
            }
        }

        /// <summary>
        /// Example: new CatalogClientConfiguration("x") lands here, giving LocalDatabaseName "x"
        /// and BaseUrl null. Outside this assembly a call with no arguments also lands here, since
        /// the parameterless constructor is internal.
        /// </summary>
        public CatalogClientConfiguration(string localDatabaseName = null)
        {
            if (localDatabaseName != null)
            {
                _localDatabaseName = localDatabaseName;
            }
        }

        public string PragmaSentences { get => _pragmasentences; set => _pragmasentences = value; }

        public string SynchronizeTreeEndPoint { get => _synchronizeTreeEndPoint; set => _synchronizeTreeEndPoint = value; }
        public string GetPackageEndPoint { get => _getPackageEndPoint; set => _getPackageEndPoint = value; }
        public string SynchronizeObjectsEndPoint { get => _synchronizeObjectsEndPoint; set => _synchronizeObjectsEndPoint = value; }
        public string SynchronizeIndexesAndTagsEndPoint { get => _synchronizeIndexesAndTagsEndPoint; set => _synchronizeIndexesAndTagsEndPoint = value; }
        public string ObjectDefinitionEndPoint { get => _objectDefinitionEndPoint; set => _objectDefinitionEndPoint = value; }
        public string RegisterExceptionEndPoint { get => _registerExceptionEndPoint; set => _registerExceptionEndPoint = value; }
        public string StoreDataBaseEndPoint { get => _storeDataBaseEndPoint; set => _storeDataBaseEndPoint = value; }
        public string ExecuteChangesetEndPoint { get => _executeChangesetEndPoint; set => _executeChangesetEndPoint = value; }
        public string MarkMetadataEndPoint { get => _markMetadataEndPoint; set => _markMetadataEndPoint = value; }
        public string MetadataStateEndPoint { get => _metadataStateEndPoint; set => _metadataStateEndPoint = value; }
        public string MoveShardLetsEndPoint { get => _moveShardLetsEndPoint; set => _moveShardLetsEndPoint = value; }
        public string QueryEndPoint { get => _queryEndPoint; set => _queryEndPoint = value; }

        public string SourceObjectReferencesEndPoint { get => _sourceObjectReferencesEndPoint; set => _sourceObjectReferencesEndPoint = value; }
        public string TargetObjectReferencesEndPoint { get => _targetObjectReferencesEndPoint; set => _targetObjectReferencesEndPoint = value; }
        public string ValidateReferencesEndPoint { get => _validateReferencesEndPoint; set => _validateReferencesEndPoint = value; }
        public string CanBeDeletedEndpoint { get => _canBeDeletedEndpoint; set => _canBeDeletedEndpoint = value; }
        public string GetPackageEndpoint { get => _getPackage; set => _getPackage = value; }
        public string ExecuteDeploymentExportEndpoint { get => _executeDeploymentExport; set => _executeDeploymentExport = value; }
        public string CheckDeploymentExportEndpoint { get => _checkDeploymentExport; set => _checkDeploymentExport = value; }

        public string QueryDeploymentExportEndpoint { get => _queryDeploymentExport; set => _queryDeploymentExport = value; }
        public string QueryDeploymentExportByStreamEndpoint { get => _queryDeploymentExportByStream; set => _queryDeploymentExportByStream = value; }
        public string ResolveContentEndpoint { get => _resolveContentEndpoint; set => _resolveContentEndpoint = value; }
        public string StartUploadPackageEndpoint { get => _startUploadPackageEndpoint; set => _startUploadPackageEndpoint = value; }
        public string ConfirmUploadPackageEndpoint { get => _confirmUploadPackageEndpoint; set => _confirmUploadPackageEndpoint = value; }
        public string ConfirmUploadChangesetEndpoint { get => _confirmUploadChangesetEndpoint; set => _confirmUploadChangesetEndpoint = value; }
        public string GetPackageInfoEndpoint { get => _getPackageInfoEndpoint; set => _getPackageInfoEndpoint = value; }
        public string GetUploadPackageEndpoint { get => _getUploadPackageEndpoint; set => _getUploadPackageEndpoint = value; }

        public string BaseUrl { get => _baseUrl; }
        public string LocalDatabaseName { get => _localDatabaseName; }
        public int ServerTimeout { get => _serverTimeoutMilliseconds; set => _serverTimeoutMilliseconds = value; }
        /// <summary>
        /// Gets or sets the changeset server threshold.
        /// </summary>
        /// <value>The changeset threshold.</value>
        public int ChangesetObjectsThreshold { get => _changesetobjectsthreshold; set => _changesetobjectsthreshold = value; }
        public double ChangesetTimeThreshold { get => _changesettimethreshold; set => _changesettimethreshold = value; }
        public double ChangesetMaxPendingTime { get => _changesetmaxpendingtime; set => _changesetmaxpendingtime = value; }

        public Dictionary<string, string> CustomRequestHeaders { get => _customRequestHeaders; set => _customRequestHeaders = value; }
        public EnvironmentType Environment { get => _environment; set => _environment = value; }
        public string AuthorizationTokenType { get; set; }
        public string AuthorizationToken { get; set; }
        public bool UseInMemoryDB { get; set; }
        public Func<CatalogClientConfiguration, bool> HandleAuthorizationIssue { get; set; }
        public string ObjectDefinition { get; set; }
        public DateTime ObjectDefinitionDataVersion { get; set; }
        /// <summary>
        /// If true, instances will be created per Root, not per Instance
        /// </summary>
        public bool UseDatabasePerRoot { get; set; }
        public bool UseIndexProcessorWithoutCache { get; set; }
        public bool ValidateObjType { get; set; }
        public int AutoSaveTimerInterval { get => _autoSaveTimerInterval; set => _autoSaveTimerInterval = value; }

        /// <summary>
        /// In automatic resolve mode, the developer will not needed to manually set resolve mode to priority tenant.
        /// </summary>
        public bool AutomaticResolveMode
        {
            get
            {
                // The setting is read from application settings on every access, so it is not
                // cached; a missing key yields true.
                string automaticResolveMode = ConfigurationManager.AppSettings["AutomaticResolveMode"];
                if (automaticResolveMode == null) return true;

                // Boolean.Parse accepts only true or false, ignoring case and surrounding white
                // space; any other text, including an empty value, throws FormatException to
                // whoever reads this property.
                return Boolean.Parse(automaticResolveMode);
            }
        }
        #endregion

        #region Public Events

        public event DatabaseCreatedHandler DatabaseCreated
        {
            add
            {
                // Adds the handler only when the invocation list holds no equal delegate (same
                // method and target), so subscribing the same handler twice still invokes it once
                // per raise.
                if (DatabaseCreatedHandler == null || !DatabaseCreatedHandler.GetInvocationList().Contains(value))
                {
                    DatabaseCreatedHandler += value;
                }
            }
            remove
            {
                // Removing a handler that was never added leaves the delegate unchanged; removing
                // the last one sets the field to null, which the null test in the add accessor
                // covers.
                DatabaseCreatedHandler -= value;
            }
        }

        public event InstancePerRootCreatedHandler InstancePerRootCreated
        {
            add
            {
                // Same duplicate guard as DatabaseCreated, applied to the per-root callback.
                if (InstancePerRootCreatedHandler == null || !InstancePerRootCreatedHandler.GetInvocationList().Contains(value))
                {
                    InstancePerRootCreatedHandler += value;
                }
            }
            remove
            {
                InstancePerRootCreatedHandler -= value;
            }
        }

        public event ExecuteChangesetCompleteHandler ExecuteChangesetComplete
        {
            add
            {
                // Same duplicate guard, so a changeset completion handler is registered at most
                // once.
                if (ExecuteChangesetCompleteHandler == null || !ExecuteChangesetCompleteHandler.GetInvocationList().Contains(value))
                {
                    ExecuteChangesetCompleteHandler += value;
                }
            }
            remove
            {
                ExecuteChangesetCompleteHandler -= value;
            }
        }

        public event OnSyncObjectsTree OnSyncObjectsTree
        {
            add
            {
                // Same duplicate guard for tree synchronization callbacks.
                if (OnSyncObjectsTreeHandler == null || !OnSyncObjectsTreeHandler.GetInvocationList().Contains(value))
                {
                    OnSyncObjectsTreeHandler += value;
                }
            }
            remove
            {
                OnSyncObjectsTreeHandler -= value;
            }
        }
        public event OnSyncSplitHandler OnSyncSplit
        {
            add
            {
                // Same duplicate guard for split synchronization callbacks.
                if (OnSyncSplitHandler == null || !OnSyncSplitHandler.GetInvocationList().Contains(value))
                {
                    OnSyncSplitHandler += value;
                }
            }
            remove
            {
                OnSyncSplitHandler -= value;
            }
        }

        public string ClientVersion { get; set; }

        /// <summary>
        /// Determines whether this instance's catalog is on premises. That means that the catalog server won't
        /// be used and the database won't be synced i.e there is no database on Azure to talk to
        /// </summary>
        /// <value><c>true</c> if this instance is on premises; otherwise, <c>false</c>.</value>
        public bool IsOnPremises { get; set; }

        public string DatabaseConnectionString { get; set; }

        public DatabaseProvider Provider { get; set; }

        public bool ProcessReferences { get; set; }

        public bool EnableCascadeDelete { get; set; }

        public bool EvaluateDeploymentStateOnDelete { get; set; }

        public bool UseTypesFromVersion_11_2 { get; set; }
        public ProxySettings HttpClientProxySettings { get; set; }

        public bool DisableReIndexation { get; set; }
        public int NumOfRowsToSplitPackage { get; set; }
        public bool EnableTraces { get; set; }
        public bool EnableServerTraces { get; set; }

        #endregion

    }
}
