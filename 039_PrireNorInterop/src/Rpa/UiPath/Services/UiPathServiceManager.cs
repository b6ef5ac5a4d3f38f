/*
 * Runs UiPath orchestration calls for one RPA process instance. InitializeServiceInstance resolves
 * the instance's process and connection, authenticates, and stores the client with its token;
 * every other public call forwards to that client with the stored token. The stored value is kept
 * per async flow through AsyncLocal, so the singleton can serve several process instances at once.
 * Connection details depend on the current business environment (test, development or production)
 * and on the connection type: the automation cloud uses account and tenant logical names with a
 * user key and client id, and any other type uses a server address with a decrypted password.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Injection.Attributes;
using PrireNor.Interop.Rpa.UiPath.Models;
using PrireNor.Interop.Utils;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.RPA.UiPath;
using PrireNor.Commons.CryptographyServices;
using PrireNor.PAL;
using Newtonsoft.Json;
using Prirenor.Commons.Clients.RPA.UiPath;
using Prirenor.Commons.Clients.RPA.UiPath.Model;

namespace PrireNor.Interop.Rpa.UiPath.Services
{
    /// <summary>
    /// This is a singleton, so InitializeServiceInstance stores the service instance per async flow.
    /// Concurrent process instances therefore keep their own tokens between a call to Initialize and the
    /// calls that follow it.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class UiPathServiceManager : IUiPathServiceManager
    {
        /// <summary>
        /// Supplies the current environment type, which chooses the test, development or production
        /// connection entry.
        /// </summary>
        private PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;
        /// <summary>
        /// Supplies the web proxy given to every UiPathService this class creates.
        /// </summary>
        private readonly IProxyUtil _proxyUtil;
        /// <summary>
        /// Built in the constructor from the injected cache and metadata managers rather than
        /// injected; reads process instances, processes and connections.
        /// </summary>
        private RPACacheManager _rpaCacheManager;
        /// <summary>
        /// A value set in one async flow is not seen by other flows, so tokens of concurrent
        /// callers stay apart.
        /// </summary>
        private readonly AsyncLocal<UiPathServiceInstance> _uiPathServiceInstance = new AsyncLocal<UiPathServiceInstance>();
        private UiPathServiceInstance UiPathServiceInstance
        {
            get { return _uiPathServiceInstance.Value; }
            set { _uiPathServiceInstance.Value = value; }
        }

        /// <summary>
        /// Initialize the UiPathServiceManager class
        /// </summary>
        /// <param name="metadataManager">The Metadata Manager</param>
        /// <param name="businessEnvironmentService">Business environment service</param>
        /// <param name="cacheManager">The cache manager instance.</param>
        public UiPathServiceManager(
            IMetadataManager metadataManager,
            IBusinessEnvironmentService businessEnvironmentService,
            ICacheManager cacheManager,
            IPasswordCryptographyService passwordCryptographyService, IProxyUtil proxyUtil)
        {
            _businessEnvironmentService = businessEnvironmentService;

            _proxyUtil = proxyUtil;

            _rpaCacheManager = new RPACacheManager(cacheManager, metadataManager, proxyUtil);
        }

        /// <summary>
        /// Must run before any other call in the same async flow; otherwise UiPathServiceInstance
        /// is null and the forwarding methods throw NullReferenceException. Each call authenticates
        /// again and replaces the stored instance.
        /// </summary>
        public void InitializeServiceInstance(Guid idProcessInstance)
        {
            UiPathServiceInstance = GetRpaService(idProcessInstance);
        }

        /// <summary>
        /// Gets the robots of UiPath.
        /// </summary>
        /// <returns>Collection of robots</returns>
        public Robots[] GetRobots()
        {
            // Like every forwarding method here, this uses the token obtained by
            // InitializeServiceInstance; nothing in this class renews it.
            return UiPathServiceInstance.UiPathService.GetRobots(UiPathServiceInstance.Token);
        }

        /// <summary>
        /// Gets the queue item response from UiPath 
        /// </summary>
        /// <param name="queueItemId">Id of queue item response</param>
        /// <returns>Queue item response</returns>
        public QueueItemResponse<Dictionary<string, dynamic>> GetQueueItemResponse(string queueItemId)
        {
            return UiPathServiceInstance.UiPathService.GetQueueItemResponse(UiPathServiceInstance.Token, queueItemId);
        }

        /// <summary>
        /// Starts the job.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        /// <param name="strategy">The strategy.</param>
        /// <param name="robotIds">The robot ids.</param>
        /// <param name="noOfRobots">The no of robots.</param>
        /// <returns>Job from uipath</returns>
        public Job StartJobWithStrategy(string releaseId, string strategy, int[] robotIds, int noOfRobots)
        {
            return UiPathServiceInstance.UiPathService.StartJobWithStrategy(UiPathServiceInstance.Token, releaseId, strategy, robotIds, noOfRobots);
        }

        /// <summary>
        /// Starts the job with strategy arguments.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        /// <param name="inputsArguments">The inputs arguments.</param>
        /// <param name="strategy">The strategy.</param>
        /// <param name="robotIds">The robot ids.</param>
        /// <param name="noOfRobots">The no of robots.</param>
        /// <returns>Job from uipath</returns>
        public Job StartJobWithStrategyArguments(string releaseId, string inputsArguments, string strategy, int[] robotIds, int noOfRobots)
        {
            return UiPathServiceInstance.UiPathService.StartJobWithStrategyArguments(UiPathServiceInstance.Token, releaseId, inputsArguments, strategy, robotIds, noOfRobots);
        }

        /// <summary>
        /// Sends the inputs dictionary as the queue item's content; the variant below also passes
        /// string system parameters.
        /// </summary>
        public QueueItemResponse<Dictionary<string, dynamic>> AddQueueItem(string queueId, Dictionary<string, dynamic> inputs)
        {
            return UiPathServiceInstance.UiPathService.AddQueueItem<Dictionary<string, dynamic>>(UiPathServiceInstance.Token, queueId, inputs);
        }
        public QueueItemResponse<Dictionary<string, dynamic>> AddQueueItemWithSystemParameters(string queueId, Dictionary<string, dynamic> inputs, Dictionary<string, string> systemParameters)
        {
            return UiPathServiceInstance.UiPathService.AddQueueItemWithSystemParameters<Dictionary<string, dynamic>>(UiPathServiceInstance.Token, queueId, inputs, systemParameters);
        }

        /// <summary>
        /// Gets a job by its id
        /// </summary>
        /// <param name="jobId">Job id</param>
        /// <returns>Job</returns>
        public Job GetJob(string jobId)
        {
            return UiPathServiceInstance.UiPathService.GetJob(UiPathServiceInstance.Token, jobId);
        }

        public QueueitemHistory[] GetQueueitemHistory(string initialQueueitemId)
        {
            return UiPathServiceInstance.UiPathService.GetQueueitemHistory(UiPathServiceInstance.Token, initialQueueitemId);
        }

        /// <summary>
        /// Sets the history log.
        /// </summary>
        /// <param name="scope">The scope.</param>
        public void SetHistoryLog(IScopeable scope)
        {
            // Reads the history log from the scope's base entity and applies it back to that
            // entity, fetching the entity through getBaseEntity(true) both times.
            var historyLog = scope.getBaseEntity(true).getHistoryLog();
            scope.getBaseEntity(true).applyChanges(historyLog);
        }

        /// <summary>
        /// Gets the rpa service instance.
        /// </summary>
        /// <returns>
        /// UiPath service instance.
        /// </returns>
        private UiPathServiceInstance GetRpaService(Guid idProcessInstance)
        {
            // Three lookups in a chain: the instance, then its process through RpaUiPathProcess,
            // then the connection through the process's ParentId. Either .Value throws
            // InvalidOperationException when its id is null, and a null cache result makes the
            // next member access throw.
            var rpaUiPathProcessInstance = _rpaCacheManager.GetUiPathProcessInstance(idProcessInstance);
            var rpaUiPathProcess = _rpaCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);
            var connection = BuildUiPathConnection(rpaUiPathProcess.ParentId.Value);

            var uipathInstance = new UiPathServiceInstance();

            // Cloud connections use the fixed platform address with the account and tenant logical
            // names, and authenticate with the user key and client id that BuildUiPathConnection
            // has already decrypted.
            if (connection.ConnectionType == ConnectionType.UiPathAutomationCloud)
            {
                uipathInstance.UiPathService = new UiPathService("https://platform.uipath.com/", connection.AccountLogicalName, connection.TenantLogicalName, this._proxyUtil.GetWebProxy());
                uipathInstance.Token = uipathInstance.UiPathService.CloudAuthentication(connection.UserKey, connection.ClientId);
            }
            else
            {
                // Every other connection type targets its configured server; the stored password
                // is decrypted here, just before Authenticate.
                uipathInstance.UiPathService = new UiPathService(connection.Server, this._proxyUtil.GetWebProxy());
                var uipathConnection = new Connection
                {
                    Password = PrireNor.Commons.Encryption.DecryptString(connection.Password),
                    Server = connection.Server,
                    TenancyName = connection.TenancyName,
                    UsernameOrEmailAddress = connection.UserNameOrEmailAddress
                };

                uipathInstance.Token = uipathInstance.UiPathService.Authenticate(uipathConnection);
            }

            return uipathInstance;
        }

        private InternalRpaConnection BuildUiPathConnection(Guid rpaProcessParentId)
        {
            // Returns the entry matching the current environment. If that entry is null, or the
            // environment type is none of the three cases, the result is the new
            // InternalRpaConnection created below.
            var rpaConnection = _rpaCacheManager.GetUiPathConnection(rpaProcessParentId);
            var rpaUipathConnection = new InternalRpaConnection();
            var currentEnv = _businessEnvironmentService.GetCurrentEnvironment();

            switch (currentEnv.EnvType)
            {
                case EnvironmentType.TEST:
                    if (rpaConnection.Test != null)
                    {
                        // The decrypted user key and client id are assigned back onto the fetched
                        // connection's entry, and that same entry is returned.
                        rpaConnection.Test.UserKey = RPAUtils.DencryptDataConnection(rpaConnection.Test.UserKey);
                        rpaConnection.Test.ClientId = RPAUtils.DencryptDataConnection(rpaConnection.Test.ClientId);
                        rpaUipathConnection = rpaConnection.Test;
                    }
                    break;
                case EnvironmentType.DEVELOPMENT:
                    if (rpaConnection.Development != null)
                    {
                        rpaConnection.Development.UserKey = RPAUtils.DencryptDataConnection(rpaConnection.Development.UserKey);
                        rpaConnection.Development.ClientId = RPAUtils.DencryptDataConnection(rpaConnection.Development.ClientId);
                        rpaUipathConnection = rpaConnection.Development;
                    }
                    break;
                case EnvironmentType.PRODUCTION:
                    if (rpaConnection.Production != null)
                    {
                        rpaConnection.Production.UserKey = RPAUtils.DencryptDataConnection(rpaConnection.Production.UserKey);
                        rpaConnection.Production.ClientId = RPAUtils.DencryptDataConnection(rpaConnection.Production.ClientId);
                        rpaUipathConnection = rpaConnection.Production;
                    }
                    break;
            }

            return rpaUipathConnection;
        }
    }
}
