using Prirenor.MD.Services.Systems.Connectors;
using Prirenor.Trace;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.WFES.Connectors.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;

namespace PrireNor.WFES.Connectors.DataServices
{
    /// <summary>
    /// Implements the sap conector connection by wrapping the actual implementation
    /// of the sap conection library
    /// </summary>
    [Prirenor.Injection.Attributes.DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class SapConnectorManager : ISapConnectorManager
    {
        #region Fields

        /// <summary>
        /// The connector services facade
        /// </summary>
        private IConnectorServicesFacade _connectorServiceFacade;

        /// <summary>
        /// The mapping controller, required by the mapping transformations for import and export
        /// </summary>
        private IMappingController _mappingController;

        /// <summary>
        /// The sap data loader
        /// </summary>
        private ISapConnectorDataLoader _sapDataLoader;

        /// <summary>
        /// The function executor
        /// </summary>
        private ISapFunctionExecutor _functionExecutor;

        /// <summary>
        /// The data handler
        /// </summary>
        private IDataHandler _dataHandler;

        /// <summary>
        /// The sap transaction manager
        /// </summary>
        private ISapTransactionManager _sapTransactionManager;

        /// <summary>
        /// The sap connector logger
        /// </summary>
        private ISapConnectorLogger _sapConnectorLogger;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SapConnectorManager" /> class with its
        /// required dependencies.
        /// </summary>
        /// <param name="connectorServiceFacade">The connector service facade.</param>
        /// <param name="mappingController">The mapping controller.</param>
        /// <param name="sapDataLoader">The sap data loader.</param>
        /// <param name="functionExecutor">The function executor.</param>
        /// <param name="dataHandler">The data handler.</param>
        /// <param name="transactionManager">The transaction manager.</param>
        public SapConnectorManager(
            IConnectorServicesFacade connectorServiceFacade,
            IMappingController mappingController,
            ISapConnectorDataLoader sapDataLoader,
            ISapFunctionExecutor functionExecutor,
            IDataHandler dataHandler,
            ISapTransactionManager transactionManager)
        {
            _connectorServiceFacade = connectorServiceFacade;
            _mappingController = mappingController;
            _sapDataLoader = sapDataLoader;
            _functionExecutor = functionExecutor;
            _dataHandler = dataHandler;
            _sapTransactionManager = transactionManager;
            // The logger is created here rather than injected, always bound to the runtime tracer.
            _sapConnectorLogger = new SapConnectorLogger(PrireNorTraces.Connectors_SAP);
        }

        #endregion Constructor

        #region ISapConnectorManager implementation

        /// <summary>
        /// Executes the specified sap connector specified in the connector data model.
        /// </summary>
        /// <param name="model">The connector data model.</param>
        public void Execute(ConnectorDataModel model)
        {
            // Passes false so the function call leaves the transaction open for a later Commit or
            // session end.
            this.InternalExecute(model, false);
        }

        /// <summary>
        /// Executes the sap call, assuming that a transaction has been opened, ands the function
        /// call will close.
        /// </summary>
        /// <param name="model">The connector data model.</param>
        public void ExecuteAndCommitFunction(ConnectorDataModel model)
        {
            // Passes true so the function executor runs and commits in a single call.
            this.InternalExecute(model, true);
        }

        /// <summary>
        /// Commits the sap transaction on the current open connection
        /// </summary>
        public void Commit()
        {
            _sapTransactionManager.Commit();
        }

        /// <summary>
        /// Ends the sap connections associated to the current thread for this request, in case that
        /// a commit has not yet been executed, a rollback will be performed as well.
        /// </summary>
        public void EndSAPSessionsIfExist()
        {
            _sapTransactionManager.EndSAPSessionsIfExist();
        }

        /// <summary>
        /// Gets the connector instance by the parent guid
        /// </summary>
        /// <param name="idParent">The guid parent</param>
        /// <returns>ConnectorInstance Guid</returns>
        public Guid GetConnectorInstanceByParentGuid(Guid idParent)
        {
            // An empty parent guid is rejected up front instead of being sent to the facade.
            if (idParent == Guid.Empty)
            {
                throw new ArgumentException("idParent");
            }

            var connectorInstance = _connectorServiceFacade.GetConnectorInstanceByParentId(idParent);
            if (connectorInstance != null)
            {
                return connectorInstance.Id;
            }

            // Guid.Empty signals that no instance exists for the parent, so callers must check for
            // it instead of catching an exception.
            return Guid.Empty;
        }

        #endregion ISapConnectorManager implementation

        #region Private functions

        /// <summary>
        /// Executes the sap function, tansactionAtOnce is just for the unit tests
        /// </summary>
        /// <param name="model">The model connector.</param>
        /// <param name="transactionAtOnce">if set to <c>true</c> [transaction at once], just for unit
        /// tests in order to commit at once and avoid api calling errors.</param>
        private void InternalExecute(ConnectorDataModel model, bool transactionAtOnce)
        {
            // Both mappings are tied to the case's application entity, so its guid is resolved
            // once and shared by import and export.
            Guid appEntityGuid = _sapDataLoader.GetEntityGuidById(model.ApplicationEntityId);

            // always call load connector instance
            var connector_instance = _sapDataLoader.GetConnectorInstance(model.GuidConnectorInstance);

            // now, load the mapping  guids
            Guid importMappingGuid = Guid.Parse(connector_instance.ImportMappingGuid);
            // Both guids are parsed before any SAP call, so a malformed mapping reference fails
            // before anything is sent to SAP.
            Guid exportMappingGuid = Guid.Parse(connector_instance.ExportMappingGuid);

            // The order matters: case data is mapped into inputs, the function runs, and only then
            // are outputs stored, so a failure in an earlier step leaves the case unchanged by
            // this call.
            var sapImportDictionaryValues = this.ExtractDataForSapImport(model, appEntityGuid, importMappingGuid, connector_instance.Name);

            var sapOutputParams = _functionExecutor.ExecuteFunction(connector_instance, sapImportDictionaryValues, transactionAtOnce);

            this.SaveSapExportsInPrirenor(model, appEntityGuid, exportMappingGuid, sapOutputParams, connector_instance.Name);
        }

        /// <summary>
        /// Creates the collection to be sent to SAP, after the mapping ouput manager has been executed.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="appEntityGuid">The application entity unique identifier.</param>
        /// <param name="importMappingGuid">The import mapping unique identifier.</param>
        /// <returns></returns>
        private Dictionary<string, object> ExtractDataForSapImport(ConnectorDataModel model, Guid appEntityGuid, Guid importMappingGuid, string SapFuctionName)
        {
            // Null becomes an empty string so the mapping controller never receives a null
            // context.
            string contextId = string.IsNullOrEmpty(model.ContextXpath) ? string.Empty : model.ContextXpath;
            // The tracer is tagged with the import phase, so its traces go to the import tracers.
            IMappingTracer mappingTracer = new SapConnectorTracer(SapPhase.Import, model.RadicationNumber, SapFuctionName);
            var mappingResult = _mappingController.ExtractFromPrirenor(model.Scopeable, contextId, appEntityGuid, importMappingGuid, mappingTracer, false, model.RadicationNumber, false);
            return _dataHandler.GetDataForSapFacade(mappingResult);
        }

        /// <summary>
        /// Saves the sap exports in Prirenor case.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="appEntityGuid">The application entity unique identifier.</param>
        /// <param name="tablesMappingGuid">The tables mapping unique identifier.</param>
        /// <param name="parameterValues">The parameter values.</param>
        private void SaveSapExportsInPrirenor(ConnectorDataModel model, Guid appEntityGuid, Guid tablesMappingGuid, List<SAPParameterValue> parameterValues, string SapFuctionName)
        {
            string contextId = string.IsNullOrEmpty(model.ContextXpath) ? string.Empty : model.ContextXpath;

            // Only Out and Both parameters are written back; input-only parameters are dropped, so
            // an In parameter never overwrites case data.
            var exportableParameters = parameterValues.FindAll(p => p.FunctionElement.Direction == Direction.Out || p.FunctionElement.Direction == Direction.Both);

            var json = _dataHandler.BuildJsonForMappingControl(exportableParameters);

            // The tracer is tagged with the export phase, so its traces go to the export tracers.
            IMappingTracer mappingTracer = new SapConnectorTracer(SapPhase.Export, model.RadicationNumber, SapFuctionName);

            _mappingController.StoreInPrirenor(model.Scopeable, contextId, appEntityGuid, tablesMappingGuid, json, mappingTracer, "", false);
        }

        #endregion Private functions
    }
}
