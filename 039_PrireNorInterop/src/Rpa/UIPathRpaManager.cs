/*
 * Starts UiPath robot work for a process step and maps the robot's results or errors back through
 * the RPA data manager. ExecuteRpaBot runs synchronously: it starts a job or queue item, then runs
 * a response monitor whose callback maps the outputs. ExecuteRpaBotAsync only starts the work and
 * returns a step-code dictionary, which CheckAndMappingResultsRpaBot later reads to poll the job
 * or queue item. Both paths look up the instance and process through the cache managers and choose
 * a robot strategy. They then authenticate a client for the current environment's connection.
 * Failures are thrown, returned as a transition, or written as bzRpaExternalError output.
 */
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Interop.InterfaceConnectors.Model;
using PrireNor.Interop.Rpa.Logger;
using PrireNor.Interop.Rpa.UiPath.Cache;
using PrireNor.Interop.Rpa.UiPath.Models;
using PrireNor.Interop.Utils;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using Prirenor.Commons.Clients.RPA.UiPath;
using Prirenor.Commons.Clients.RPA.UiPath.Model;
using Prirenor.DataServices.Rpa.UiPath;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.RPA.UiPath;
using Prirenor.Trace;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.Web.Interfaces.Rpa.Model;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// Registered as a singleton, so one instance serves every caller. Fields are assigned only in
    /// the constructor, and all per-run state travels in parameters, locals and the step-code
    /// dictionary.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class UIPathRpaManager : IRpaManager
    {
        /// <summary>
        /// The Rpa Data Manager
        /// </summary>
        private readonly IRpaDataManager _rpaDataManager;

        /// <summary>
        /// The Rpa Cache Manager
        /// </summary>
        private readonly IUiPathCacheManager _uipathCacheManager;

        /// <summary>
        /// The log manager
        /// </summary>
        private IRpaLog LogManager;

        /// <summary>
        /// The Event Log Service
        /// </summary>
        private IEventLogService _eventLogService;

        /// <summary>
        /// The Rpa Cache Manager
        /// </summary>
        private readonly RPACacheManager _rpaCacheManager;

        /// <summary>
        /// The ProxyUtil
        /// </summary>
        private readonly IProxyUtil _proxyUtil;

        /// <summary>
        /// Read only in BuildUiPathConnection. There, its current environment type picks the
        /// Production, Test or Development connection block.
        /// </summary>
        private IBusinessEnvironmentService _businessEnvironmentService;

        /// <summary>
        /// metadataManager and cacheManager are not kept as fields. They only feed the
        /// RPACacheManager built here, which GetRpaConnection and BuildUiPathConnection use for
        /// connection lookups. Process and instance lookups elsewhere go through
        /// _uipathCacheManager.
        /// </summary>
        public UIPathRpaManager(IRpaDataManager rpaDataManager, IMetadataManager metadataManager, IBusinessEnvironmentService businessEnvironmentService, ICacheManager cacheManager, IUiPathCacheManager uipathCacheManager, IEventLogService eventLogService, IProxyUtil proxyUtil)
        {
            _rpaDataManager = rpaDataManager;
            _uipathCacheManager = uipathCacheManager;
            _eventLogService = eventLogService;
            // Log lines go through an RpaLogManager tagged "UiPath" on the UIPATH_INTERFACE trace,
            // not through an injected logger.
            LogManager = new RpaLogManager("UiPath", TraceManager.GetTrace(PrireNorTraces.UIPATH_INTERFACE));
            _proxyUtil = proxyUtil;
            _rpaCacheManager = new RPACacheManager(cacheManager, metadataManager, proxyUtil);
            _businessEnvironmentService = businessEnvironmentService;
        }

        /// <summary>
        /// Execute RPA Bot with Backend
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="idWorkItem">The id work item</param>
        public void ExecuteRpaBot(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            // Synchronous path. ExecuteBotRpaUiPath turns any failure into an exception, an error
            // transition or a mapped error output, and the monitor callbacks map successful
            // results.
            ExecuteBotRpaUiPath(scope, appEntityGuid, idProcessInstance, idWorkItem);
        }

        /// <summary>
        /// Execute RPA Bot with Backend
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>The stepCode with the bot information</returns>
        public Dictionary<string, string> ExecuteRpaBotAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, Dictionary<string, string> stepCode)
        {
            // The result is a freshly built dictionary. It is null after a fire-and-forget start
            // or an error mapped into outputs. It holds a single Error entry with the error
            // transition guid when no error mapping is allowed. Otherwise it is the step code
            // written by SetJsonCode, which later polling calls read back.
            return ExecuteBotRpaUiPathAsync(scope, appEntityGuid, idProcessInstance);
        }

        /// <summary>
        /// Execute Step RPA Bot with Backend
        /// </summary>
        /// <param name="stepCode">The step code with all the information</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <returns>The information to do the transition and clear the Step Code</returns>
        public ResponseRpaCheck CheckAndMappingResultsRpaBot(Dictionary<string, string> stepCode, IScopeable scope, Guid? appEntityGuid)
        {
            // Runs outside the try block, so a missing idInstance key, a malformed guid or a cache
            // failure propagates to the caller instead of being mapped as a bot error. The catch
            // below also relies on this instance to map errors.
            var rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(new Guid(stepCode["idInstance"]));
            ResponseRpaCheck responseRpaCheck = new ResponseRpaCheck();
            try
            {
                // retries is the countdown stored by SetJsonCode as Retries + 1, or 2 when Retries
                // is 0. Once it reaches zero or below, polling stops and the end of retries is
                // reported.
                string retries = stepCode["retries"];
                var rpaUiPathProcess = _uipathCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);
                if (Convert.ToInt32(retries) <= 0)
                {
                    // With error mapping allowed, the exhausted-retries text is written as
                    // bzRpaExternalError output and the step is reported Successful. Otherwise
                    // Status is Error and the warning text is kept as the message.
                    var retryMessage = MappingBotErrorWithoutException("RPA Error: The number of retries has ended.", scope, appEntityGuid, rpaUiPathProcessInstance, RPAUtils.GetQueueitemId(stepCode));
                    responseRpaCheck.RpaMessage = "RPA Warning: The number of retries has ended";
                    if (retryMessage == "Successful")
                    {
                        responseRpaCheck.Status = "Successful";
                        responseRpaCheck.RpaMessage = "Successful";
                    }
                    else
                    {
                        responseRpaCheck.Status = "Error";
                    }

                    return responseRpaCheck;
                }

                string rpaResponse = string.Empty;

                // SetJsonCode stores queueItemId as a JSON list, so a job-only start is saved as
                // [""]. That value, or an empty string, sends the check down the job branch;
                // anything else is treated as a queue item.
                if (stepCode["queueItemId"] == "" || stepCode["queueItemId"] == "[\"\"]")
                {
                    responseRpaCheck.Status = GetJobResponse(stepCode, scope, appEntityGuid, rpaUiPathProcessInstance, out rpaResponse);
                    if (string.IsNullOrEmpty(rpaResponse))
                    {
                        // Worked example: Retries 3 is stored as retries "4", and 3 - 4 = -1 gives
                        // "Retry number 0"; a stored "3" gives "Retry number 1". With Retries 0
                        // the stored "2" gives -2, so the text falls back to the
                        // no-definitive-status message.
                        int retry = rpaUiPathProcessInstance.Retries - int.Parse(retries);
                        rpaResponse = retry >= -1 ? $"UiPath Job - Retry number {retry + 1}" : "Job without definitive status";
                    }

                    responseRpaCheck.RpaMessage = rpaResponse;
                    return responseRpaCheck;
                }
                else
                {
                    // The queue branch returns the whole ResponseRpaCheck. It may carry a new
                    // QueueitemId when the queue item history points to a later item than the one
                    // stored.
                    responseRpaCheck = GetQueueItemResponse(stepCode, scope, appEntityGuid, rpaUiPathProcessInstance, out rpaResponse);
                    if (string.IsNullOrEmpty(rpaResponse))
                    {
                        int retry = rpaUiPathProcessInstance.Retries - int.Parse(retries);
                        rpaResponse = retry >= -1 ? $"UiPath Queue - Retry number {retry + 1}" : "Queue without definitive status";
                    }

                    responseRpaCheck.RpaMessage = rpaResponse;
                    return responseRpaCheck;
                }
            }
            catch (Exception ex)
            {
                // Any failure while polling, such as a client call or a missing step-code key, is
                // logged and then treated as a bot error. Status becomes Successful or Error
                // depending on AllowErrorMapping, and no queue item id is passed for system
                // parameters.
                LogManager.WriteError($"Error in CheckAndMappingResultsRpaBot Details: {ex.Message}");
                responseRpaCheck.Status = MappingBotErrorWithoutException(ex.Message, scope, appEntityGuid, rpaUiPathProcessInstance, "");
                responseRpaCheck.RpaMessage = ex.Message;

                return responseRpaCheck;
            }
        }

        /// <summary>
        /// Processing Inbound WebSocket Callback.
        /// </summary>
        /// <param name="credentials">Credentials.</param>
        /// <param name="scope">The scope</param>
        /// <param name="processInfo">Process Info.</param>
        /// <param name="payload">Raw Content.</param>
        public void ProcessCallback(ICredential credentials, IScopeable scope, Dictionary<string, object> processInfo, Dictionary<string, object> payload)
        {
            // NA
        }

        /// <summary>
        /// Method to get the job response
        /// </summary>
        /// <param name="stepCode">The step code with all the information</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="rpaMessage">The procces message for the result</param>
        /// <returns>The string with the result</returns>
        private string GetJobResponse(Dictionary<string, string> stepCode, IScopeable scope, Guid? appEntityGuid, RpaUiPathProcessInstance rpaUiPathProcessInstance, out string rpaMessage)
        {
            // A new authenticated client is built for this check, as GetUiPathServiceInstance does
            // on every call.
            var uiPathServiceInstance = GetUiPathServiceInstance(rpaUiPathProcessInstance.Id.Value);

            var jobData = uiPathServiceInstance.UiPathService.GetJob(uiPathServiceInstance.Token, stepCode["jobId"]);

            rpaMessage = string.Empty;
            LogManager.WriteInfo("Checking Job: " + stepCode["jobId"] + " Status: " + jobData.State);
            // State comparisons are exact and case-sensitive. Any state other than Successful,
            // Error, Failed or Faulted returns Pending with an empty message, so the caller fills
            // in a retry text.
            if (jobData.State.Equals("Successful"))
            {
                // Output mapping runs before success is reported. MappingResults prefers a
                // non-empty queue item id over the job id, so the job's OutputArguments are read
                // only when GetQueueitemId yields empty text.
                MappingResults(scope, appEntityGuid, new Guid(stepCode["idInstance"]), RPAUtils.GetQueueitemId(stepCode), stepCode["jobId"]);
                rpaMessage = jobData.State;
                return jobData.State;
            }
            else if (jobData.State.Equals("Error") || jobData.State.Equals("Failed") || jobData.State.Equals("Faulted"))
            {
                rpaMessage = GetJobErrorMessage(jobData);
                // The returned status comes from MappingBotErrorWithoutException. A failed job
                // therefore reads Successful when the instance maps errors into outputs, while the
                // message keeps the job's Info text.
                return MappingBotErrorWithoutException(GetJobErrorMessage(jobData), scope, appEntityGuid, rpaUiPathProcessInstance, "");
            }

            return "Pending";
        }

        /// <summary>
        /// Transforms list of names into list of Uipath robot ids
        /// </summary>
        /// <param name="robotNames">List of Uipath robots names</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>List of Uipath robot ids</returns>
        private List<int> GetIdRobotsByName(List<string> robotNames, Guid idProcessInstance)
        {
            // Every robot known to the connection is fetched once, then matched by exact,
            // case-sensitive name.
            UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);
            Robots[] robots = uiPathServiceInstance.UiPathService.GetRobots(uiPathServiceInstance.Token);
            List<int> robotSpecific = new List<int>();

            // Result order follows robotNames. A name shared by several robots adds each of their
            // ids, and a name with no match adds nothing, so the list can be empty.
            foreach (var nameRobot in robotNames)
            {
                foreach (Robots robot in robots)
                {
                    if (robot.Name == nameRobot)
                    {
                        robotSpecific.Add(robot.Id);
                    }
                }
            }


            return robotSpecific;
        }

        /// <summary>
        /// Method to get the queue item response
        /// </summary>
        /// <param name="stepCode">The step code with all the information</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="rpaMessage">The procces message for the result</param>
        /// <returns>The string with the status</returns>
        private ResponseRpaCheck GetQueueItemResponse(Dictionary<string, string> stepCode, IScopeable scope, Guid? appEntityGuid, RpaUiPathProcessInstance rpaUiPathProcessInstance, out string rpaMessage)
        {
            rpaMessage = string.Empty;
            // queueId is the item created at start. queueIdLastRequestSent starts equal to it and
            // may move to the newest entry of the item's history.
            string queueId = RPAUtils.GetQueueitemId(stepCode);
            string queueIdLastRequestSent = queueId;
            bool reasingToNewQueue = false;
            ResponseRpaCheck responseRpaCheck = new ResponseRpaCheck();
            UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(rpaUiPathProcessInstance.Id.Value);

            var robots = uiPathServiceInstance.UiPathService.GetRobots(uiPathServiceInstance.Token);
            var queueItemHistories = uiPathServiceInstance.UiPathService.GetQueueitemHistory(uiPathServiceInstance.Token, queueId);

            // Only a history with more than one entry changes the item being polled. Example:
            // history [A, B] for stored A switches polling to B and marks the step as reassigned;
            // a one-entry history keeps A.
            if (queueItemHistories.Length > 1)
            {
                if (queueIdLastRequestSent != queueItemHistories[queueItemHistories.Length - 1].Id.ToString())
                {
                    queueIdLastRequestSent = queueItemHistories[queueItemHistories.Length - 1].Id.ToString();
                }
            }

            if (queueId != queueIdLastRequestSent)
            {
                reasingToNewQueue = true;
            }

            // Status is read for the current item, either the stored one or the last history
            // entry.
            var queueItemResponse = uiPathServiceInstance.UiPathService.GetQueueItemResponse(uiPathServiceInstance.Token, queueIdLastRequestSent);

            LogManager.WriteInfo("Checking QueueItem: " + queueIdLastRequestSent + " Status: " + queueItemResponse.Status);
            if (queueItemResponse.Status.Equals("Successful"))
            {
                // Outputs are mapped from the current item. The new id is put in the response only
                // when it differs from the stored one, which lets the caller store it for later
                // checks.
                MappingResults(scope, appEntityGuid, new Guid(stepCode["idInstance"]), queueIdLastRequestSent, stepCode["jobId"]);
                responseRpaCheck.Status = queueItemResponse.Status;
                if (reasingToNewQueue == true)
                {
                    responseRpaCheck.QueueitemId = queueIdLastRequestSent;
                }

                rpaMessage = responseRpaCheck.Status;
            }
            else if (queueItemResponse.Status.Equals("Error") || queueItemResponse.Status.Equals("Failed") || queueItemResponse.Status.Equals("Faulted"))
            {
                // Error, Failed and Faulted are handled alike. The ProcessingException text is
                // mapped as error output when allowed, and the returned status is Successful or
                // Error accordingly.
                var message = MappingBotErrorWithoutException(GetErrorMessage(queueItemResponse), scope, appEntityGuid, rpaUiPathProcessInstance, queueIdLastRequestSent);
                rpaMessage = GetErrorMessage(queueItemResponse);
                responseRpaCheck.Status = message;
                if (reasingToNewQueue == true)
                {
                    responseRpaCheck.QueueitemId = queueIdLastRequestSent;
                }
            }
            else if (queueItemResponse.Status.Equals("DELETED", StringComparison.CurrentCultureIgnoreCase))
            {
                responseRpaCheck.Status = "Pending";
                rpaMessage = "The queue is in the deleted status";
            }
            else
            {
                // Any other status, such as one still in progress, keeps Pending with an empty
                // message. It always echoes an item id, preferring the reassigned one over the
                // stored one.
                responseRpaCheck.Status = "Pending";
                responseRpaCheck.QueueitemId = RPAUtils.GetQueueitemId(stepCode);
                if (reasingToNewQueue == true)
                {
                    responseRpaCheck.QueueitemId = queueIdLastRequestSent;
                }

                return responseRpaCheck;
            }


            return responseRpaCheck;
        }

        /// <summary>
        /// Execute Rpa Bot UiPath with asynchronous
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        private Dictionary<string, string> ExecuteBotRpaUiPathAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance)
        {
            // Declared outside the try so the catch can pass whatever was loaded, possibly null,
            // to ThrowBotExceptionAsync.
            RpaUiPathProcessInstance rpaUiPathProcessInstance = null;
            try
            {
                rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(idProcessInstance);
                if (rpaUiPathProcessInstance == null)
                {
                    throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
                }

                Dictionary<string, string> scopeBot = new Dictionary<string, string>();

                // transitionGuid is always the first step-code entry, with empty text when no
                // error transition is configured. SetJsonCode adds the remaining keys to this same
                // dictionary.
                if (rpaUiPathProcessInstance.TransitionErrorGuid != null)
                {
                    scopeBot.Add("transitionGuid", rpaUiPathProcessInstance.TransitionErrorGuid.Value.ToString());
                }
                else
                {
                    scopeBot.Add("transitionGuid", "");
                }

                return ExecuteBotRpaUiPathAsync(scope, appEntityGuid, idProcessInstance, rpaUiPathProcessInstance, scopeBot);
            }
            catch (Exception ex)
            {
                // The log line carries the message and stack trace of both the exception and its
                // inner exception, while the event log gets only the outer message.
                string message = $"Error in ExecuteBotRpaUiPathAsync Details: {ex.Message}{ex.StackTrace}{(ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace)}";
                LogManager.WriteError(message);
                _eventLogService.WriteErrorInEventLog(ex.Message);
                // Errors become the returned step code rather than an exception. The exception
                // case is an instance that neither maps errors nor has an error transition.
                return ThrowBotExceptionAsync(scope, appEntityGuid, ex, rpaUiPathProcessInstance, "");
            }
        }

        /// <summary>
        /// Execute RPA Bot UiPath with asynchronous
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="scopeBot">The step code with all the information</param>
        /// <returns>The stepCode with the information of the bot</returns>
        private Dictionary<string, string> ExecuteBotRpaUiPathAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, RpaUiPathProcessInstance rpaUiPathProcessInstance, Dictionary<string, string> scopeBot)
        {
            // The process definition decides the route, and its ReleaseId must have a value for
            // every job start below.
            RpaUiPathProcess rpaUiPathProcess = _uipathCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);

            // Without an input mapping nothing is read from the case. A job starts with the
            // default All strategy and no arguments.
            if (rpaUiPathProcessInstance.InputMapping == null)
            {
                var uipathStrategy = new UiPathStrategy
                {
                    RobotIds = new int[] { },
                    Strategy = "All",
                    NoOfRobots = 0,
                };

                return StartJob(rpaUiPathProcessInstance, uipathStrategy, scopeBot, rpaUiPathProcess);
            }


            // The mapped input JSON is expected to hold a Queueinputs object. Only its
            // Queueinputs.inputs.input part is passed on, and "{}" is used when Queueinputs has no
            // children.
            string dataJSON = _rpaDataManager.GetJsonDataFromPrirenor(scope, rpaUiPathProcessInstance.InputMapping.Value, string.Empty, appEntityGuid, new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "UiPath", rpaUiPathProcessInstance.DisplayName));
            string queueDataJSON = "{}";

            if (HasQueueInputs(dataJSON, idProcessInstance))
            {
                queueDataJSON = GetInput(dataJSON);
            }

            // Input mapping takes precedence, so the mapped inputs go to the queue or job. An
            // output-only process is started with empty arguments so its results can still be
            // collected when the step is checked.
            if (rpaUiPathProcess.IsMappingInputRequired)
            {
                return ExecuteQueueOrJobAsync(rpaUiPathProcess, rpaUiPathProcessInstance, queueDataJSON, scopeBot);
            }

            if (rpaUiPathProcess.IsMappingOutputRequired)
            {
                return ExecuteQueueOrJobAsync(rpaUiPathProcess, rpaUiPathProcessInstance, "{}", scopeBot);
            }

            // With neither mapping flag set, the job starts with the default strategy and no
            // arguments, as in the no-mapping branch above.
            var uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);
            var uiPathStrategyCollection = new UiPathStrategy
            {
                RobotIds = new int[] { },
                Strategy = "All",
                NoOfRobots = 0
            };
            var job = uiPathServiceInstance.UiPathService.StartJobWithStrategy(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), uiPathStrategyCollection.Strategy, uiPathStrategyCollection.RobotIds, uiPathStrategyCollection.NoOfRobots);

            // Fire-and-forget returns null, so no step code is stored and no polling follows.
            // Otherwise the job id is recorded with an empty queue item id.
            if (rpaUiPathProcess.IsFireAndForget)
            {
                return null;
            }

            return SetJsonCode(rpaUiPathProcessInstance, scopeBot, job.Id.ToString(), "");
        }

        /// <summary>
        /// Start a Job in Uipath
        /// </summary>
        /// <param name="rpaUiPathProcessInstance">RpaUiPathProcessInstance</param>
        /// <param name="uipathStrategy">Uipath Strategy</param>
        /// <param name="scopeBot">scopesBot</param>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <returns>scopeBot values </returns>
        private Dictionary<string, string> StartJob(RpaUiPathProcessInstance rpaUiPathProcessInstance, UiPathStrategy uipathStrategy, Dictionary<string, string> scopeBot, RpaUiPathProcess rpaUiPathProcess)
        {
            // Strategy values come from the caller, which here passes the default All strategy
            // with no robots.
            UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(rpaUiPathProcessInstance.Id.Value);
            var job = uiPathServiceInstance.UiPathService.StartJobWithStrategy(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), uipathStrategy.Strategy, uipathStrategy.RobotIds, uipathStrategy.NoOfRobots);
            if (rpaUiPathProcess.IsFireAndForget)
            {
                return null;
            }

            return SetJsonCode(rpaUiPathProcessInstance, scopeBot, job.Id.ToString(), "");
        }

        /// <summary>
        /// Set Job and Queue parameters to StepCode Json
        /// </summary>
        /// <param name="rpaUiPathProcess">RPA UiPath Process</param>
        /// <param name="rpaUiPathProcessInstance">RPA UiPath Process Instance</param>
        /// <param name="inputsArguments">Inputs Arguments as Json String</param>
        /// <param name="scopeBot">Scope Bot with servers parameters</param>
        /// <returns>scope Bot Json Parameters Dictionary</returns>
        private Dictionary<string, string> ExecuteQueueOrJobAsync(RpaUiPathProcess rpaUiPathProcess, RpaUiPathProcessInstance rpaUiPathProcessInstance, string inputsArguments, Dictionary<string, string> scopeBot)
        {
            // An empty QueueId means the process is a plain job. Its strategy is derived from
            // jobSystemParameters in the inputs, or else from the process configuration.
            if (string.IsNullOrEmpty(rpaUiPathProcess.QueueId))
            {
                var strategy = GetStrategy(inputsArguments, rpaUiPathProcess, rpaUiPathProcessInstance.Id.Value);
                UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(rpaUiPathProcessInstance.Id.Value);
                if (rpaUiPathProcess.IsFireAndForget)
                {
                    var jobResponse = uiPathServiceInstance.UiPathService.StartJobWithStrategyArguments(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), inputsArguments, strategy.Strategy, strategy.RobotIds, strategy.NoOfRobots);
                    // A fire-and-forget job that returns no id is treated as a failed start and
                    // throws. A successful one stores nothing.
                    if (string.IsNullOrEmpty(jobResponse.Id))
                    {
                        throw new Exception("Couldn't start UiPath job with parameters, using ReleaseId: " + rpaUiPathProcess.ReleaseId.Value.ToString());
                    }

                    return null;
                }

                var job = uiPathServiceInstance.UiPathService.StartJobWithStrategyArguments(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), inputsArguments, strategy.Strategy, strategy.RobotIds, strategy.NoOfRobots);

                return SetJsonCode(rpaUiPathProcessInstance, scopeBot, job.Id.ToString(), "");
            }

            // For a queue process the inputs JSON is parsed into a dictionary. BuildQueueItem may
            // modify it by removing system parameter keys.
            Dictionary<string, object> inputs = JsonConvert.DeserializeObject<Dictionary<string, object>>(inputsArguments);

            var queueItemResponse = BuildQueueItem(rpaUiPathProcess, inputs, rpaUiPathProcess.IsFireAndForget, rpaUiPathProcessInstance.Id.Value);
            // BuildQueueItem returns null for fire-and-forget, which ends the step without a step
            // code. Otherwise the job id is left empty and the queue item id is recorded.
            if (queueItemResponse == null)
            {
                return null;
            }

            return SetJsonCode(rpaUiPathProcessInstance, scopeBot, "", queueItemResponse.Id.ToString());
        }

        /// <summary>
        /// Execute Rpa Bot UiPath with synchronous
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        private void ExecuteBotRpaUiPath(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            RpaUiPathProcessInstance rpaUiPathProcessInstance = null;
            try
            {
                rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(idProcessInstance);
                if (rpaUiPathProcessInstance == null)
                {
                    throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
                }

                var rpaUiPathProcess = _uipathCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);

                // LaunchProcess starts the work and, unless fire-and-forget, runs a monitor whose
                // callback maps results or errors.
                LaunchProcess(scope, appEntityGuid, idProcessInstance, idWorkItem, rpaUiPathProcess, rpaUiPathProcessInstance);
            }
            catch (Exception ex)
            {
                LogManager.WriteError("Execute Bot Rpa UiPath: " + ex.Message);
                _eventLogService.WriteErrorInEventLog(ex.Message);
                // Any failure during launch is logged and handed to ThrowBotException. That method
                // rethrows, raises the error transition, or maps the error into outputs.
                ThrowBotException(rpaUiPathProcessInstance, scope, appEntityGuid, idProcessInstance, ex, "");
            }
        }

        /// <summary>
        /// Throws The bot exceptions.
        /// </summary>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="exe">The exception</param>
        /// <param name="queueItemId">The queue Item Id</param>
        private void ThrowBotException(RpaUiPathProcessInstance rpaUiPathProcessInstance, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, Exception exe, string queueItemId)
        {
            // DisplayName is read with ?. because this method also handles a failed instance
            // lookup. That case always ends in an ApplicationException wrapping the original
            // exception.
            var message = string.Format("Error executing the RPA Bot. Process Instance Name: {0}, CaseId: {1},  {2}", rpaUiPathProcessInstance?.DisplayName, scope.IdCase, exe.Message);
            if (rpaUiPathProcessInstance == null)
            {
                throw new ApplicationException(message, exe);
            }

            // Without error mapping, a configured error transition takes priority over a plain
            // exception; DoTransitionException carries only the transition guid.
            if (!rpaUiPathProcessInstance.AllowErrorMapping)
            {
                if (rpaUiPathProcessInstance.TransitionErrorGuid != null)
                {
                    throw new DoTransitionException(new List<Guid> { rpaUiPathProcessInstance.TransitionErrorGuid.Value });
                }

                throw new ApplicationException(message, exe);
            }

            // With error mapping the error is written as output and the method returns normally,
            // so the step carries on.
            SetOutputError(scope, appEntityGuid, rpaUiPathProcessInstance, message, queueItemId);
        }

        /// <summary>
        /// Throws The bot exceptions.
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="exe">The exception</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="queueItemId">The queue Item Id</param>
        /// <returns>The stepCode with the transition</returns>
        private Dictionary<string, string> ThrowBotExceptionAsync(IScopeable scope, Guid? appEntityGuid, Exception exe, RpaUiPathProcessInstance rpaUiPathProcessInstance, string queueItemId)
        {
            var message = string.Format("Error executing the RPA Bot. Process Instance Name: {0}, CaseId: {1},  {2}", rpaUiPathProcessInstance.DisplayName, scope.IdCase, exe.Message);
            // Without error mapping, a configured error transition is returned as a one-entry
            // dictionary keyed Error instead of being thrown. With no transition, the error is
            // logged and thrown.
            if (!rpaUiPathProcessInstance.AllowErrorMapping)
            {
                if (rpaUiPathProcessInstance.TransitionErrorGuid != null)
                {
                    return new Dictionary<string, string> { { "Error", rpaUiPathProcessInstance.TransitionErrorGuid.Value.ToString() } };
                }

                LogManager.WriteError(message);
                throw new ApplicationException(message, exe);
            }

            // A mapped error leaves null as the step code, the same signal used for
            // fire-and-forget starts.
            SetOutputError(scope, appEntityGuid, rpaUiPathProcessInstance, message, queueItemId);

            return null;
        }

        /// <summary>
        /// Launches the process.
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="idWorkItem">The id work item</param>
        /// <param name="rpaUiPathProcess">The RPA UiPath Process with all the data</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        private void LaunchProcess(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, RpaUiPathProcess rpaUiPathProcess, RpaUiPathProcessInstance rpaUiPathProcessInstance)
        {
            // Default strategy used whenever no job system parameters are read: the All strategy,
            // no specific robot ids and a robot count of zero.
            var uipathDefaultStrategy = new UiPathStrategy()
            {
                RobotIds = new int[] { },
                Strategy = "All",
                NoOfRobots = 0,
            };

            // InputMapping must be set when IsMappingInputRequired is true, because .Value on a
            // null mapping throws InvalidOperationException.
            if (rpaUiPathProcess.IsMappingInputRequired)
            {
                string dataJSON = _rpaDataManager.GetJsonDataFromPrirenor(scope, rpaUiPathProcessInstance.InputMapping.Value, string.Empty, appEntityGuid, new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "UiPath", rpaUiPathProcessInstance.DisplayName));
                string queueDataJSON = "{}";

                if (this.HasQueueInputs(dataJSON, idProcessInstance))
                {
                    queueDataJSON = GetInput(dataJSON);
                }

                // The strategy is computed from the queue input JSON, so a jobSystemParameters
                // entry there can choose robots for this run.
                UiPathStrategy uiPathStrategyCollection = GetStrategy(queueDataJSON, rpaUiPathProcess, idProcessInstance);

                ExecuteQueueOrJob(scope, appEntityGuid, idProcessInstance, rpaUiPathProcess, queueDataJSON, idWorkItem, uiPathStrategyCollection.Strategy, uiPathStrategyCollection.RobotIds, uiPathStrategyCollection.NoOfRobots);
            }
            else if (rpaUiPathProcess.IsMappingOutputRequired)
            {
                // Output-only processes send empty arguments but still go through
                // ExecuteQueueOrJob. A queue process therefore gets a queue item, and results are
                // monitored.
                ExecuteQueueOrJob(scope, appEntityGuid, idProcessInstance, rpaUiPathProcess, "{}", idWorkItem, uipathDefaultStrategy.Strategy, uipathDefaultStrategy.RobotIds, uipathDefaultStrategy.NoOfRobots);
            }
            else
            {
                var uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);
                var job = uiPathServiceInstance.UiPathService.StartJobWithStrategy(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), uipathDefaultStrategy.Strategy, uipathDefaultStrategy.RobotIds, uipathDefaultStrategy.NoOfRobots);

                if (rpaUiPathProcess.IsFireAndForget)
                {
                    return;
                }

                // The job monitor polls using the instance's retry and interval settings, then
                // calls ResponseCallbackJob with the job data.
                var rpaResponseMonitorTask = BuildResponseMonitorTask(scope, appEntityGuid, job, idProcessInstance, idWorkItem);
                rpaResponseMonitorTask.Execute();
            }
        }

        /// <summary>
        /// Executes the queue or job.
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="rpaUiPathProcess">The RPA UiPath Process with all the data</param>
        /// <param name="inputsArguments">The inputs arguments</param>
        /// <param name="idWorkItem">The id work item</param>
        /// <param name="strategy">The strategy</param>
        /// <param name="robotIds">The robot ids.</param>
        /// <param name="noOfRobots">No of robots</param>
        private void ExecuteQueueOrJob(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, RpaUiPathProcess rpaUiPathProcess, string inputsArguments, long idWorkItem, string strategy, int[] robotIds, int noOfRobots)
        {
            // Same queue-or-job split as ExecuteQueueOrJobAsync, but the non-fire-and-forget case
            // waits on a monitor instead of returning a step code.
            if (string.IsNullOrEmpty(rpaUiPathProcess.QueueId))
            {
                UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);
                var jobResponse = uiPathServiceInstance.UiPathService.StartJobWithStrategyArguments(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), inputsArguments, strategy, robotIds, noOfRobots);
                LogManager.WriteInfo("Job response execution --- Id:  " + jobResponse.Id + " --- ReleaseName: " + jobResponse.ReleaseName + "--- Input arguments: " + jobResponse.InputArguments + "--- IsFireAndForget: " + rpaUiPathProcess.IsFireAndForget.ToString());
                if (rpaUiPathProcess.IsFireAndForget)
                {
                    return;
                }

                var rpaResponseMonitorTask = BuildResponseMonitorTask(scope, appEntityGuid, jobResponse, idProcessInstance, idWorkItem);
                rpaResponseMonitorTask.Execute();
            }
            else
            {
                // BuildQueueItem adds the item and starts the release when one is set. With
                // fire-and-forget it returns null, so returning first avoids building a monitor
                // from a null response.
                Dictionary<string, object> inputs = JsonConvert.DeserializeObject<Dictionary<string, object>>(inputsArguments);

                var queueItemResponse = BuildQueueItem(rpaUiPathProcess, inputs, rpaUiPathProcess.IsFireAndForget, idProcessInstance);
                if (rpaUiPathProcess.IsFireAndForget)
                {
                    return;
                }

                var rpaResponseMonitorTask = BuildResponseMonitorTask(scope, appEntityGuid, queueItemResponse, idProcessInstance, idWorkItem);
                rpaResponseMonitorTask.Execute();
            }
        }

        /// <summary>
        /// Updates the Prirenor tables with job Results info.
        /// </summary>
        /// <param name="queueItemId">The queue Item Id</param>
        /// <param name="jobId">The job Id</param>
        private void MappingResults(IScopeable scope, Guid? appEntityGuid, Guid rpaUiPathProcessInstanceId, string queueItemId, string jobId)
        {
            // The instance is looked up again by id rather than passed in, so this method works
            // from the step code alone.
            var rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(rpaUiPathProcessInstanceId);
            var rpaUiPathProcess = _uipathCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);
            var uiPathServiceInstance = this.GetUiPathServiceInstance(rpaUiPathProcessInstance.Id.Value);
            UiPathOutput<Dictionary<string, object>> outputResponse = new UiPathOutput<Dictionary<string, object>>();
            // A queue item id wins over a job id. With neither, nothing is mapped.
            if (!string.IsNullOrEmpty(queueItemId))
            {
                var queueItemResponse = uiPathServiceInstance.UiPathService.GetQueueItemResponse(uiPathServiceInstance.Token, queueItemId);
                // A missing queue item Output becomes an empty dictionary, so the system
                // parameters are still mapped.
                outputResponse = BuildOutputResponse(queueItemResponse.Output ?? new Dictionary<string, object>());
                // The item's own fields are added under uiPathSystemParameters. Dictionary.Add
                // throws ArgumentException if the robot's output already uses that key.
                outputResponse.Queueoutputs.Outputs.Output.Add("uiPathSystemParameters", new Dictionary<string, object>
                {
                    { "reference", queueItemResponse.Reference },
                    { "status", queueItemResponse.Status },
                    { "key", queueItemResponse.Key },
                    { "processingExceptionType", queueItemResponse.ProcessingExceptionType },
                    { "startProcessing", queueItemResponse.StartProcessing },
                    { "endProcessing", queueItemResponse.EndProcessing },
                    { "progress", queueItemResponse.Progress },
                    { "id", queueItemResponse.Id.ToString() },
                    {
                        "processingException", queueItemResponse.ProcessingException == null ? null : new Dictionary<string, object>
                        {
                            { "reason", queueItemResponse.ProcessingException.Reason },
                            { "details", queueItemResponse.ProcessingException.Details },
                            { "type", queueItemResponse.ProcessingException.Type },
                        }
                    },
                    {
                        "robot", queueItemResponse.Robot == null ? null : new Dictionary<string, object>
                        {
                            { "machineName", queueItemResponse.Robot.MachineName },
                            { "machineId", queueItemResponse.Robot.MachineId },
                            { "name", queueItemResponse.Robot.Name },
                            { "username", queueItemResponse.Robot.Username },
                            { "id", queueItemResponse.Robot.Id }
                        }
                    }

                });
            }
            else if (!string.IsNullOrEmpty(jobId))
            {
                var jobResponse = uiPathServiceInstance.UiPathService.GetJob(uiPathServiceInstance.Token, jobId);
                // A job with no output arguments maps nothing, not even an empty result.
                if (jobResponse.OutputArguments == null)
                {
                    return;
                }

                // OutputArguments is a JSON string that must deserialize to an object, and its
                // top-level keys become the mapped output entries.
                outputResponse = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(jobResponse.OutputArguments));
            }
            else
            {
                return;
            }

            MappingOutputResults(scope, appEntityGuid, rpaUiPathProcessInstance, outputResponse);
        }

        /// <summary>
        /// Builds the output response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>UiPathOutput</returns>
        private static UiPathOutput<Dictionary<string, object>> BuildOutputResponse(Dictionary<string, object> response)
        {
            // Wraps the flat dictionary in Queueoutputs, then Outputs, then Output. This is the
            // nesting that MappingOutputResults serializes for the output mapping; the given
            // dictionary object itself becomes Output.
            return new UiPathOutput<Dictionary<string, object>>
            {
                Queueoutputs = new Queueoutputs<Dictionary<string, object>>
                {
                    Outputs = new Outputs<Dictionary<string, object>>
                    {
                        Output = response
                    }
                }
            };
        }

        /// <summary>
        /// Gets the input.
        /// </summary>
        /// <param name="data">The data</param>
        /// <returns>The input</returns>
        private string GetInput(string data)
        {
            // Expects data to contain Queueinputs.inputs.input. A missing level yields null, and
            // the next indexer then throws; otherwise the selected token is returned as its JSON
            // text.
            JObject jObject = JObject.Parse(data);
            return jObject["Queueinputs"]["inputs"]["input"].ToString();
        }

        /// <summary>
        /// Builds the response monitor task.
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="queueResponse">The queue response</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="idWorkItem">The id work item</param>
        /// <returns>The response monitor</returns>
        private RpaResponseMonitorTask BuildResponseMonitorTask(IScopeable scope, Guid? appEntityGuid, QueueItemResponse<Dictionary<string, object>> queueResponse, Guid idProcessInstance, long idWorkItem)
        {
            // Throws before any monitor is built when the instance is unknown, instead of failing
            // later inside the callback.
            RpaUiPathProcessInstance rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(idProcessInstance);
            if (rpaUiPathProcessInstance == null)
            {
                throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
            }

            UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);
            // A configured value of zero means defaults: 30 retries and an interval of 2. Any
            // non-zero setting is passed through unchanged.
            return new RpaResponseMonitorTask
            {
                Callback = ResponseCallback,
                Scope = scope,
                QueueItemId = queueResponse.Id.ToString(),
                AppEntityGuid = appEntityGuid,
                Retries = rpaUiPathProcessInstance.Retries == 0 ? 30 : rpaUiPathProcessInstance.Retries,
                Interval = rpaUiPathProcessInstance.Interval == 0 ? 2 : rpaUiPathProcessInstance.Interval,
                IdProcessInstance = idProcessInstance,
                IdWorkItem = idWorkItem,
                UiPathServiceInstance = uiPathServiceInstance
            };
        }

        /// <summary>
        /// Builds the response monitor job.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="jobResponse">The job response table</param>
        /// <param name="idProcessInstance">Process RPA UIPath instance identifier.</param>
        /// <param name="idWorkItem">The work item identifier.</param>
        /// <returns>The response monitor</returns>
        /// <exception cref="ArgumentNullException">Could not find instance of configured process</exception>
        private RpaResponseMonitorJob BuildResponseMonitorTask(IScopeable scope, Guid? appEntityGuid, Prirenor.Commons.Clients.RPA.UiPath.Job jobResponse, Guid idProcessInstance, long idWorkItem)
        {
            RpaUiPathProcessInstance rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(idProcessInstance);
            UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);
            if (rpaUiPathProcessInstance == null)
            {
                throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
            }

            LogManager.WriteInfo("Building monitor task, Uipath JobId: " + jobResponse.Id);

            // Same defaults as the queue monitor: 30 retries and interval 2 when the instance is
            // configured with 0.
            return new RpaResponseMonitorJob
            {
                Callback = ResponseCallbackJob,
                Scope = scope,
                JobId = jobResponse.Id.ToString(),
                AppEntityGuid = appEntityGuid,
                Retries = rpaUiPathProcessInstance.Retries == 0 ? 30 : rpaUiPathProcessInstance.Retries,
                Interval = rpaUiPathProcessInstance.Interval == 0 ? 2 : rpaUiPathProcessInstance.Interval,
                IdProcessInstance = idProcessInstance,
                IdWorkItem = idWorkItem,
                UipathServiceInstance = uiPathServiceInstance,
            };
        }

        /// <summary>
        /// Determines whether the specified data has queue inputs.
        /// </summary>
        /// <param name="data">The json data.</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>True if has queue input</returns>
        /// <exception cref="ArgumentNullException">UiPathProcessInstance</exception>
        private bool HasQueueInputs(string data, Guid idProcessInstance)
        {
            // Only the existence of the process instance is checked here; its data is not used.
            if (_uipathCacheManager.GetUiPathProcessInstance(idProcessInstance) == null)
            {
                throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
            }

            // Returns true when the Queueinputs value has at least one child token. Example:
            // {"Queueinputs":{}} gives false, while one with an inputs property gives true.
            var queueDataArgs = JsonConvert.DeserializeObject<JToken>(data)["Queueinputs"].Children();

            if (queueDataArgs.Count() == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Response callback.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="idWorkItem">The id work item</param>
        /// <param name="queueItemId">The queue Item Id</param>
        /// <param name="uipathService">The uipath service</param>
        private void ResponseCallback(QueueItemResponse<Dictionary<string, object>> response, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, string queueItemId, UiPathServiceInstance uipathService)
        {
            RpaUiPathProcessInstance rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(idProcessInstance);
            if (rpaUiPathProcessInstance == null)
            {
                throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
            }

            // Only Error and Failed count as failures here, whereas the polling path also treats
            // Faulted as failed. MappingBotError either throws or writes the error output.
            if (response.Status.Equals("Error") || response.Status.Equals("Failed"))
            {
                MappingBotError(response.Status, scope, appEntityGuid, rpaUiPathProcessInstance, this.GetErrorMessage(response), queueItemId);
            }

            // When error mapping lets the flow continue, a non-null Output is mapped after the
            // error output, so both reach the output mapping.
            if (response.Output == null)
            {
                return;
            }

            UiPathOutput<Dictionary<string, object>> outputResponse = BuildOutputResponse(response.Output);
            // System parameters are added only for queue processes with a known queue item id.
            outputResponse = SetErrorSystemParameters(rpaUiPathProcessInstance, outputResponse, queueItemId);
            MappingOutputResults(scope, appEntityGuid, rpaUiPathProcessInstance, outputResponse);
        }

        /// <summary>
        /// Set Error System Parameters from queueId in uipathSystemsparamters
        /// </summary>
        /// <param name="rpaUiPathProcessInstance">The Rpa Ui Path Process Instance</param>
        /// <param name="outputData">The outPut data</param>
        /// <param name="queueItemId">The queue Item Id</param>
        /// <returns>The result</returns>
        private UiPathOutput<Dictionary<string, object>> SetErrorSystemParameters(RpaUiPathProcessInstance rpaUiPathProcessInstance, UiPathOutput<Dictionary<string, object>> outputData, string queueItemId)
        {
            try
            {
                // Nothing is added unless the process has a QueueId and a queue item id was
                // supplied, so job runs keep their output unchanged.
                var rpaProcess = _uipathCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);
                if (!string.IsNullOrEmpty(rpaProcess.QueueId) && !string.IsNullOrEmpty(queueItemId))
                {
                    var uiPathServiceInstance = GetUiPathServiceInstance(rpaUiPathProcessInstance.Id.Value);
                    var queueItemResponse = uiPathServiceInstance.UiPathService.GetQueueItemResponse(uiPathServiceInstance.Token, queueItemId);
                    // Fields mirror those added in MappingResults. A key collision or a failed
                    // client call is caught below.
                    outputData.Queueoutputs.Outputs.Output.Add("uiPathSystemParameters", new Dictionary<string, object>
                    {
                        { "reference", queueItemResponse.Reference },
                        { "status", queueItemResponse.Status },
                        { "key", queueItemResponse.Key },
                        { "processingExceptionType", queueItemResponse.ProcessingExceptionType },
                        { "startProcessing", queueItemResponse.StartProcessing },
                        { "endProcessing", queueItemResponse.EndProcessing },
                        { "progress", queueItemResponse.Progress },
                        { "id", queueItemResponse.Id.ToString() },
                        {
                            "processingException", queueItemResponse.ProcessingException == null ? null : new Dictionary<string, object>
                            {
                                { "reason", queueItemResponse.ProcessingException.Reason },
                                { "details", queueItemResponse.ProcessingException.Details },
                                { "type", queueItemResponse.ProcessingException.Type },
                            }
                        },
                        {
                            "robot", queueItemResponse.Robot == null ? null : new Dictionary<string, object>
                            {
                                { "machineName", queueItemResponse.Robot.MachineName },
                                { "machineId", queueItemResponse.Robot.MachineId },
                                { "name", queueItemResponse.Robot.Name },
                                { "username", queueItemResponse.Robot.Username },
                                { "id", queueItemResponse.Robot.Id }
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure here is logged and the output is returned without system parameters,
                // so this lookup never stops the error or result mapping.
                string message = $"Error in SetErrorSystemParameters Details: {ex.Message}{ex.StackTrace}{(ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace)}";
                LogManager.WriteError(message);
                _eventLogService.WriteErrorInEventLog(ex.Message);
                return outputData;
            }

            return outputData;
        }

        /// <summary>
        /// Get Error Message
        /// </summary>
        /// <param name="response">The response</param>
        /// <returns>The error message</returns>
        private string GetErrorMessage(QueueItemResponse<Dictionary<string, object>> response)
        {
            // Null parts of the ProcessingException become empty text. Example: Reason "X",
            // Details null and Type "T" give "Reason: X - Details:  - Type: T".
            if (response.ProcessingException == null)
            {
                return "RPA Error";
            }
            else
            {
                return "Reason: " + (response.ProcessingException.Reason == null ? "" : response.ProcessingException.Reason) +
                " - Details: " + (response.ProcessingException.Details == null ? "" : response.ProcessingException.Details) +
                " - Type: " + (response.ProcessingException.Type == null ? "" : response.ProcessingException.Type);
            }
        }

        /// <summary>
        /// Get Error Message
        /// </summary>
        /// <param name="jobData">The job data</param>
        /// <returns>The error message</returns>
        private string GetJobErrorMessage(Prirenor.Commons.Clients.RPA.UiPath.Job jobData)
        {
            // Without Info the message is the generic RPA Error text; otherwise Info is returned
            // with an "Info: " prefix.
            if (jobData.Info == null)
            {
                return "RPA Error";
            }
            else
            {
                return "Info: " + (jobData.Info == null ? "" : jobData.Info);
            }
        }

        /// <summary>
        /// Response callback for jobs.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <param name="idWorkItem">The id work item</param>
        /// <param name="uipathService">The uipath service</param>
        private void ResponseCallbackJob(Prirenor.Commons.Clients.RPA.UiPath.Job response, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, UiPathServiceInstance uipathService)
        {
            RpaUiPathProcessInstance rpaUiPathProcessInstance = _uipathCacheManager.GetUiPathProcessInstance(idProcessInstance);
            if (rpaUiPathProcessInstance == null)
            {
                throw new ArgumentNullException("UiPathProcessInstance", "Could not find instance of configured process");
            }

            // Any job state other than Successful counts as a failure here. MappingBotError then
            // either throws or writes the error output.
            if (!response.State.Equals("Successful"))
            {
                MappingBotError(response.State, scope, appEntityGuid, rpaUiPathProcessInstance, GetJobErrorMessage(response), idWorkItem.ToString());
            }

            // Output arguments are still mapped after a mapped error, whenever OutputArguments is
            // present.
            if (response.OutputArguments == null)
            {
                return;
            }

            UiPathOutput<Dictionary<string, object>> outputResponse = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(response.OutputArguments));
            MappingOutputResults(scope, appEntityGuid, rpaUiPathProcessInstance, outputResponse);
        }

        /// <summary>
        /// Maps the bot erroor without exception.
        /// </summary>
        /// <param name="errorMessage">The queue error message</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="queueItemId">The queue Item Id</param>
        /// <returns> Message Status</returns>
        private string MappingBotErrorWithoutException(string errorMessage, IScopeable scope, Guid? appEntityGuid, RpaUiPathProcessInstance rpaUiPathProcessInstance, string queueItemId)
        {
            // Never throws for bot errors. It returns Error when mapping is not allowed; otherwise
            // it writes the error output and returns Successful, which callers use as the step
            // status.
            if (!rpaUiPathProcessInstance.AllowErrorMapping)
            {
                return "Error";
            }

            SetOutputError(scope, appEntityGuid, rpaUiPathProcessInstance, errorMessage, queueItemId);

            return "Successful";
        }

        /// <summary>
        /// Maps the bot error.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="errorMessage">The queue error message</param>
        /// <param name="queueItemId">The queue Item Id</param>
        private void MappingBotError(string status, IScopeable scope, Guid? appEntityGuid, RpaUiPathProcessInstance rpaUiPathProcessInstance, string errorMessage, string queueItemId)
        {
            // Throwing variant used by the monitor callbacks. It raises the error transition first
            // if one is configured, otherwise an ApplicationException carrying the name, status
            // and error text.
            if (!rpaUiPathProcessInstance.AllowErrorMapping)
            {
                if (rpaUiPathProcessInstance.TransitionErrorGuid != null)
                {
                    throw new DoTransitionException(new List<Guid> { rpaUiPathProcessInstance.TransitionErrorGuid.Value });
                }

                var message = string.Format("Error executing the RPA Bot : ProcessName : {0}, Status: {1}, Error: {2} ", rpaUiPathProcessInstance.DisplayName, status, errorMessage);
                LogManager.WriteError(message);
                throw new ApplicationException(message);
            }

            SetOutputError(scope, appEntityGuid, rpaUiPathProcessInstance, errorMessage, queueItemId);
        }

        /// <summary>
        /// Sets the output error.
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="message">The message.</param>
        /// <param name="queueItemId">The queue Item Id</param>
        private void SetOutputError(IScopeable scope, Guid? appEntityGuid, RpaUiPathProcessInstance rpaUiPathProcessInstance, string message, string queueItemId)
        {
            // The error text is written as an escaped JSON string inside the literal, so quotes
            // or backslashes in the message are kept as text.
            UiPathOutput<Dictionary<string, object>> errorResponse = BuildOutputResponse(
                                        JsonConvert.DeserializeObject<Dictionary<string, object>>("{ \"bzRpaExternalError\": { \"errorMessage\":" + JsonConvert.SerializeObject("Error executing the RPA Bot " + rpaUiPathProcessInstance.DisplayName + ":" + message) + "}}"));

            // The queue item's system parameters are attached before the combined error output
            // goes to the output mapping.
            errorResponse = SetErrorSystemParameters(rpaUiPathProcessInstance, errorResponse, queueItemId);
            MappingOutputResults(scope, appEntityGuid, rpaUiPathProcessInstance, errorResponse);
        }

        /// <summary>
        /// Mapping the output results
        /// </summary>
        /// <param name="scope">The scope</param>
        /// <param name="appEntityGuid">Application entity identifier</param>
        /// <param name="rpaUiPathProcessInstance">The RPA UiPath Process Instance with all the data</param>
        /// <param name="outputData">The outPut data</param>
        private void MappingOutputResults(IScopeable scope, Guid? appEntityGuid, RpaUiPathProcessInstance rpaUiPathProcessInstance, UiPathOutput<Dictionary<string, object>> outputData)
        {
            // Without an OutputMapping, results and errors are dropped without notice. Otherwise
            // appEntityGuid must have a value, since .Value throws InvalidOperationException on
            // null.
            if (rpaUiPathProcessInstance.OutputMapping == null)
            {
                return;
            }
            _rpaDataManager.SetJsonDataToPrirenor(scope, string.Empty, appEntityGuid.Value, rpaUiPathProcessInstance.OutputMapping.Value, JsonConvert.SerializeObject(outputData), new RpaMappingTracer(ExecutionPhase.Outputs, scope.IdCase.ToString(), "UiPath", rpaUiPathProcessInstance.DisplayName), "");
            // The history log is applied only after the output data has been written.
            SetHistoryLog(scope);
        }

        /// <summary>
        /// Sets the history log.
        /// </summary>
        /// <param name="scope">The scope</param>
        private void SetHistoryLog(IScopeable scope)
        {
            // Reads the history log from the scope's base entity and applies it back to that
            // entity. Both calls pass true to getBaseEntity.
            IHistoryLog historylog = scope.getBaseEntity(true).getHistoryLog();
            scope.getBaseEntity(true).applyChanges(historylog);
        }

        #region EnviromentUipath

        /// <summary>
        /// Build a Queue Item
        /// </summary>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <param name="inputs">Inputs of the Queue</param>
        /// <param name="fireAndForget">FireAndForget</param>
        /// <param name="idProcessInstance">ProccesInstance Id</param>
        /// <returns>QueueItemResponse</returns>
        private QueueItemResponse<Dictionary<string, object>> BuildQueueItem(RpaUiPathProcess rpaUiPathProcess, Dictionary<string, object> inputs, bool fireAndForget, Guid idProcessInstance)
        {
            QueueItemResponse<Dictionary<string, object>> response = new QueueItemResponse<Dictionary<string, object>>();
            // uiPathSystemParameters are split off as string pairs and removed from inputs. They
            // are then sent through the separate client call instead of as queue item data.
            Dictionary<string, string> systemsfieldsUiPath = ValidateSystemParameters(inputs);
            if (systemsfieldsUiPath != null)
            {
                inputs.Remove("uiPathSystemParameters");
            }

            var uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);

            if (fireAndForget)
            {
                if (rpaUiPathProcess.ReleaseId != null && rpaUiPathProcess.ReleaseId != Guid.Empty)
                {
                    // Copy taken before AddQueueItem removes jobSystemParameters from inputs, so
                    // strategy selection can still read them.
                    var inputWithOutSystems = new Dictionary<string, object>(inputs);
                    response = AddQueueItem(rpaUiPathProcess, inputs, systemsfieldsUiPath, idProcessInstance);

                    // Both the queue item add and the job start must return an id; otherwise the
                    // fire-and-forget start throws.
                    if (string.IsNullOrEmpty(response.Id.ToString()))
                    {
                        throw new Exception("Couldn't add queue item in queue with ID: " + rpaUiPathProcess.QueueId.ToString());
                    }

                    UiPathStrategy uiPathStrategy = GetStrategyForQueuesWithProcess(inputWithOutSystems, rpaUiPathProcess, idProcessInstance);
                    if (string.IsNullOrEmpty(uiPathServiceInstance.UiPathService.StartJobWithStrategy(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), uiPathStrategy.Strategy, uiPathStrategy.RobotIds, uiPathStrategy.NoOfRobots).Id))
                    {
                        throw new Exception("Couldn't start UiPath job with parameters, using ReleaseId: " + rpaUiPathProcess.ReleaseId.Value.ToString());
                    }
                }
                else
                {
                    // Without a release, only the queue item is added and no job is started.
                    if (systemsfieldsUiPath == null)
                    {
                        response = uiPathServiceInstance.UiPathService.AddQueueItem(uiPathServiceInstance.Token, rpaUiPathProcess.QueueId, inputs);
                    }
                    else
                    {
                        response = uiPathServiceInstance.UiPathService.AddQueueItemWithSystemParameters(uiPathServiceInstance.Token, rpaUiPathProcess.QueueId, inputs, systemsfieldsUiPath);
                    }

                    if (string.IsNullOrEmpty(response.Id.ToString()))
                    {
                        throw new Exception("Couldn't add queue item in queue with ID: " + rpaUiPathProcess.QueueId.ToString());
                    }
                }

                // Fire-and-forget always returns null, which callers read as nothing to monitor or
                // store.
                return null;
            }

            // In the monitored path the item is added first, then the release job is started when
            // one is set. The response is returned for the monitor or the step code.
            var inputCalculatesStrategy = new Dictionary<string, object>(inputs);
            response = AddQueueItem(rpaUiPathProcess, inputs, systemsfieldsUiPath, idProcessInstance);
            if (rpaUiPathProcess.ReleaseId != null && rpaUiPathProcess.ReleaseId != Guid.Empty)
            {
                var uiPathStrategy = GetStrategyForQueuesWithProcess(inputCalculatesStrategy, rpaUiPathProcess, idProcessInstance);

                uiPathServiceInstance.UiPathService.StartJobWithStrategy(uiPathServiceInstance.Token, rpaUiPathProcess.ReleaseId.Value.ToString(), uiPathStrategy.Strategy, uiPathStrategy.RobotIds, uiPathStrategy.NoOfRobots);
            }

            return response;
        }

        /// <summary>
        /// Get the strategy for queue
        /// </summary>
        /// <param name="inputs">Info of parameters</param>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>UiPathStrategy</returns>
        private UiPathStrategy GetStrategyForQueuesWithProcess(Dictionary<string, object> inputs, RpaUiPathProcess rpaUiPathProcess, Guid idProcessInstance)
        {
            string inputsForStrategy = "";
            // Only jobSystemParameters is passed on, stored as a JSON string value that
            // ValidateJobSystemParameters parses again. With the key absent, GetStrategy gets
            // empty text and uses configuration alone.
            if (inputs.ContainsKey("jobSystemParameters"))
            {
                var parametersJobSistem = JObject.Parse("{}");
                parametersJobSistem["jobSystemParameters"] = inputs["jobSystemParameters"].ToString();
                inputsForStrategy = JsonConvert.SerializeObject(parametersJobSistem);
            }

            return GetStrategy(inputsForStrategy, rpaUiPathProcess, idProcessInstance);
        }

        /// <summary>
        /// Add Queue Item
        /// </summary>
        /// <param name="inputs">Info of parameters</param>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <param name="systemParameters">System Uipath parameters</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>QueueResponse</returns>
        private QueueItemResponse<Dictionary<string, object>> AddQueueItem(RpaUiPathProcess rpaUiPathProcess, Dictionary<string, object> inputs, Dictionary<string, string> systemParameters, Guid idProcessInstance)
        {
            // Removes jobSystemParameters from the caller's dictionary in place, which is why
            // BuildQueueItem copies the inputs first.
            if (inputs.ContainsKey("jobSystemParameters"))
            {
                inputs.Remove("jobSystemParameters");
            }

            UiPathServiceInstance uiPathServiceInstance = GetUiPathServiceInstance(idProcessInstance);

            QueueItemResponse<Dictionary<string, object>> response;
            // System parameters, when present, go through a separate client call rather than
            // travelling as item data.
            if (systemParameters == null)
            {
                response = uiPathServiceInstance.UiPathService.AddQueueItem(uiPathServiceInstance.Token, rpaUiPathProcess.QueueId, inputs);
            }
            else
            {
                response = uiPathServiceInstance.UiPathService.AddQueueItemWithSystemParameters(uiPathServiceInstance.Token, rpaUiPathProcess.QueueId, inputs, systemParameters);
            }

            LogManager.WriteInfo("Added item to queue: " + rpaUiPathProcess.QueueId + " ItemId: " + response.Id);

            return response;
        }


        /// <summary>
        /// Get Strategy Process
        /// </summary>
        /// <param name="inputsArguments">Inputs arguments</param>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <param name="idProcessInstance">ProccesInstance Id</param>
        /// <returns>UiPathStrategy</returns>
        private UiPathStrategy GetStrategy(string inputsArguments, RpaUiPathProcess rpaUiPathProcess, Guid idProcessInstance)
        {
            // Returns null when inputsArguments is empty or lacks jobSystemParameters, leaving the
            // configuration to choose robots.
            Dictionary<string, object> systemParameters = ValidateJobSystemParameters(inputsArguments);
            UiPathStrategy uipathStrategy = new UiPathStrategy
            {
                RobotIds = new int[] { },
                NoOfRobots = 0,
            };

            // An unset process Strategy falls back to All. The checks below compare the configured
            // value itself, so none of them match an unset one.
            string strategy = string.IsNullOrEmpty(rpaUiPathProcess.Strategy) ? "All" : rpaUiPathProcess.Strategy;
            // With system parameters, SetStrategy fills robot ids, the count, and inputs stripped
            // of jobSystemParameters. Otherwise InputsArguments is the given text, or "{}" when
            // that text is empty.
            if (systemParameters != null)
            {
                uipathStrategy = SetStrategy(rpaUiPathProcess, uipathStrategy, systemParameters, inputsArguments, idProcessInstance);
            }
            else if (string.IsNullOrEmpty(inputsArguments))
            {
                uipathStrategy.InputsArguments = "{}";
            }
            else
            {
                uipathStrategy.InputsArguments = inputsArguments;
            }

            // RobotCount without fire-and-forget always runs 1 robot. RobotCount with
            // fire-and-forget keeps a count set by SetStrategy, else takes NoOfRobots. Specific
            // uses ids already found, then ids resolved from RobotNames, else becomes RobotCount
            // with 1.
            if (rpaUiPathProcess.Strategy == "RobotCount" && !rpaUiPathProcess.IsFireAndForget)
            {
                uipathStrategy.NoOfRobots = 1;
            }
            else if (rpaUiPathProcess.Strategy == "RobotCount" && rpaUiPathProcess.IsFireAndForget && uipathStrategy.NoOfRobots == 0)
            {
                uipathStrategy.NoOfRobots = rpaUiPathProcess.NoOfRobots;
            }
            else if (rpaUiPathProcess.Strategy == "Specific" && (uipathStrategy.RobotIds != null && uipathStrategy.RobotIds.Length != 0))
            {
                strategy = "Specific";
            }
            else if (rpaUiPathProcess.Strategy == "Specific" && rpaUiPathProcess.RobotNames.Count >= 1)
            {
                strategy = "Specific";
                uipathStrategy.RobotIds = GetIdRobotsByName(rpaUiPathProcess.RobotNames, idProcessInstance).ToArray();
            }
            else if (rpaUiPathProcess.Strategy == "Specific")
            {
                strategy = "RobotCount";
                uipathStrategy.NoOfRobots = 1;
            }

            // Strategy is assigned last, replacing any value SetRobotCount put on the object.
            uipathStrategy.Strategy = strategy;

            return uipathStrategy;
        }

        /// <summary>
        /// Validate System Parameters
        /// </summary>
        /// <param name="inputArguments">Inputs arguments</param>
        /// <returns>Dictionary</returns>
        private Dictionary<string, object> ValidateJobSystemParameters(string inputArguments)
        {
            if (string.IsNullOrEmpty(inputArguments))
            {
                return null;
            }

            // Throws if inputArguments is not a JSON object. The jobSystemParameters value is
            // re-read from its text, so it may be a nested object or a JSON string holding one.
            Dictionary<string, object> inputsDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(inputArguments);
            if (!inputsDictionary.ContainsKey("jobSystemParameters"))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<Dictionary<string, object>>(inputsDictionary["jobSystemParameters"].ToString());
        }

        /// <summary>
        /// Set Strategy
        /// </summary>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <param name="uipathStrategy">UiPathStrategy</param>
        /// <param name="systemParameters">Uipath system parameters</param>
        /// <param name="inputsArguments">Inputs arguments</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>UiPathStrategy</returns>
        private UiPathStrategy SetStrategy(RpaUiPathProcess rpaUiPathProcess, UiPathStrategy uipathStrategy, Dictionary<string, object> systemParameters, string inputsArguments, Guid idProcessInstance)
        {
            // The dictionary parsed here drops jobSystemParameters and becomes InputsArguments;
            // the caller's string is not changed.
            Dictionary<string, object> inputsDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(inputsArguments);
            inputsDictionary.Remove("jobSystemParameters");
            List<int> robotIds = new List<int>();

            if (rpaUiPathProcess.IsFireAndForget)
            {
                // Fire-and-forget Specific reads a robots list. Entries with id or name are
                // resolved by GetRobotIds, and an empty list falls back to the configured
                // RobotNames.
                if (rpaUiPathProcess.Strategy == "Specific")
                {
                    var robotsObject = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(systemParameters["robots"].ToString());
                    if (robotsObject.Count > 0)
                    {
                        robotIds = this.GetRobotIds(robotsObject, idProcessInstance);
                    }
                    else
                    {
                        robotIds = this.GetIdRobotsByName(rpaUiPathProcess.RobotNames, idProcessInstance);
                    }
                }
                else if (rpaUiPathProcess.Strategy == "RobotCount")
                {
                    uipathStrategy = SetRobotCount(rpaUiPathProcess, uipathStrategy, systemParameters);
                }
            }
            else
            {
                // Otherwise a single robot is given by robotName when IsRobotByName is set, or by
                // a numeric robotId. int.Parse throws on non-numeric text, and a missing key
                // throws KeyNotFoundException.
                if (rpaUiPathProcess.Strategy == "Specific" && rpaUiPathProcess.IsRobotByName)
                {
                    var listNamesRobots = new List<string>() { systemParameters["robotName"].ToString() };
                    robotIds = GetIdRobotsByName(listNamesRobots, idProcessInstance);
                }
                else if (rpaUiPathProcess.Strategy == "Specific")
                {
                    robotIds.Add(int.Parse(systemParameters["robotId"].ToString()));
                }
                else if (rpaUiPathProcess.Strategy == "RobotCount")
                {
                    uipathStrategy = SetRobotCount(rpaUiPathProcess, uipathStrategy, systemParameters);
                }
            }

            // RobotIds is always replaced, so a RobotCount run ends with an empty id list.
            uipathStrategy.RobotIds = robotIds.ToArray();
            uipathStrategy.InputsArguments = JsonConvert.SerializeObject(inputsDictionary);

            return uipathStrategy;
        }

        /// <summary>
        /// Get Robots Ids
        /// </summary>
        /// <param name="robots">Robots</param>
        /// <param name="idProcessInstance">RpaProcessInstance Id</param>
        /// <returns>ListInteger</returns>
        private List<int> GetRobotIds(List<Dictionary<string, string>> robots, Guid idProcessInstance)
        {
            List<int> robotsIds = new List<int>();
            List<string> robotsNames = new List<string>();
            // The first entry decides the format for the whole list: ids when it has id, names
            // when it has name, else an empty result. An empty id becomes 0, so [{id:"5"},{id:""}]
            // gives [5, 0]. The caller guarantees at least one entry.
            if (robots[0].ContainsKey("id"))
            {
                foreach (var idRobotItem in robots)
                {
                    int idRobot = string.IsNullOrEmpty(idRobotItem["id"]) ? 0 : int.Parse(idRobotItem["id"].ToString());
                    robotsIds.Add(idRobot);
                }
            }
            else if (robots[0].ContainsKey("name"))
            {
                foreach (var nameRobotItem in robots)
                {
                    string nameRobot = string.IsNullOrEmpty(nameRobotItem["name"]) ? "" : nameRobotItem["name"].ToString();
                    robotsNames.Add(nameRobot);
                }

                if (robotsNames.Count > 0)
                {
                    robotsIds = GetIdRobotsByName(robotsNames, idProcessInstance);
                }
            }
            return robotsIds;
        }

        /// <summary>
        /// Set robot Count
        /// </summary>
        /// <param name="rpaUiPathProcess">RpaUiPathProcess</param>
        /// <param name="uiPathStrategy">UiPathStrategy</param>
        /// <param name="systemParameters">Dictionary with parameters of Uipath system</param>
        /// <returns>UiPathStrategy</returns>
        private UiPathStrategy SetRobotCount(RpaUiPathProcess rpaUiPathProcess, UiPathStrategy uiPathStrategy, Dictionary<string, object> systemParameters)
        {
            // noOfRobots must be present, or the indexer throws KeyNotFoundException, and empty
            // text falls back to the process NoOfRobots. Example: "0" or "-2" gives a count of 1,
            // while "3" gives 3.
            int noOfRobots = string.IsNullOrEmpty(systemParameters["noOfRobots"].ToString()) ? rpaUiPathProcess.NoOfRobots : int.Parse(systemParameters["noOfRobots"].ToString());

            if (noOfRobots <= 0)
            {
                uiPathStrategy.Strategy = "RobotCount";
                uiPathStrategy.NoOfRobots = 1;
            }
            else
            {
                uiPathStrategy.NoOfRobots = noOfRobots;
            }

            return uiPathStrategy;
        }
        #endregion


        /// <summary>
        /// Validate System Parameters
        /// </summary>
        /// <param name="inputs">RpaUiPathProcess</param>
        /// <returns>Dictionary Strings</returns>
        private Dictionary<string, string> ValidateSystemParameters(Dictionary<string, object> inputs)
        {
            if (!inputs.ContainsKey("uiPathSystemParameters"))
            {
                return null;
            }

            // Values are deserialized as strings, so a nested object under uiPathSystemParameters
            // makes this throw.
            var systemParameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(inputs["uiPathSystemParameters"].ToString());
            return systemParameters;
        }


        /// <summary>
        /// Set information to save stepCode in json
        /// </summary>
        /// <param name="rpaUiPathProcessInstance">RPA UiPath Process Instance</param>
        /// <param name="scopeBot">Scope Bot with servers parameters</param>
        /// <param name="jobId">Job Id</param>
        /// <param name="queueId">Queue Id</param>
        /// <returns>scope Bot Json Parameters Dictionary</returns>
        private Dictionary<string, string> SetJsonCode(RpaUiPathProcessInstance rpaUiPathProcessInstance, Dictionary<string, string> scopeBot, string jobId, string queueId)
        {
            var queueIds = new List<string>();
            queueIds.Add(queueId);

            // The stored count is one more than Retries, or 2 when Retries is 0. For example,
            // Retries 3 stores "4" and Retries 0 stores "2", while initialRetries keeps the raw
            // setting.
            int retries = rpaUiPathProcessInstance.Retries == 0 ? 1 + 1 : rpaUiPathProcessInstance.Retries + 1;
            // Dictionary.Add throws on an existing key, so scopeBot must arrive holding only
            // transitionGuid, as both callers build it.
            scopeBot.Add("retries", retries.ToString());
            scopeBot.Add("initialRetries", rpaUiPathProcessInstance.Retries.ToString());
            scopeBot.Add("waitTime", rpaUiPathProcessInstance.Interval.ToString());
            // queueItemId is a JSON list. A job start stores [""], and a queue start stores the
            // item id in a one-element list.
            scopeBot.Add("queueItemId", JsonConvert.SerializeObject(queueIds));
            scopeBot.Add("jobId", jobId);
            scopeBot.Add("rpaProvider", "UiPath");
            scopeBot.Add("idInstance", rpaUiPathProcessInstance.Id.Value.ToString());
            return scopeBot;
        }

        /// <summary>
        /// Gets the UiPath Service instance created.
        /// </summary>
        /// <param name="idProcessInstance">Process RPA UIPath instance identifier.</param>
        /// <returns>UiPathServiceInstance</returns>
        private UiPathServiceInstance GetUiPathServiceInstance(Guid idProcessInstance)
        {
            // Every call builds a new client and authenticates again, with nothing cached between
            // calls. Each helper that calls this therefore costs one authentication.
            UiPathServiceInstance uipathServiceInstance = new UiPathServiceInstance();
            InternalRpaConnection internalRpaConnection = this.GetRpaConnection(idProcessInstance);
            var uiPathServiceInstance = GetInstanceRPAClient(internalRpaConnection);

            uipathServiceInstance.UiPathService = uiPathServiceInstance;
            uipathServiceInstance.Token = this.GetToken(internalRpaConnection, uiPathServiceInstance);

            return uipathServiceInstance;
        }

        /// <summary>
        /// Gets the token for the UiPath instance.
        /// </summary>
        /// <param name="internalRpaConnection">The instance configurated in Prirenor.</param>
        /// <param name="uiPathServiceInstance">The internal UiPath service for Prirenor.</param>
        /// <returns>Token</returns>
        private string GetToken(InternalRpaConnection internalRpaConnection, UiPathService uiPathServiceInstance)
        {
            string token;
            // Cloud connections authenticate with the user key and client id. Any other type
            // decrypts the stored password and signs in with the server, tenancy name and user.
            if (internalRpaConnection.ConnectionType == ConnectionType.Cloud)
            {
                token = uiPathServiceInstance.CloudAuthentication(internalRpaConnection.UserKey, internalRpaConnection.ClientId);
            }
            else
            {
                Connection conn = new Connection
                {
                    Password = PrireNor.Commons.Encryption.DecryptString(internalRpaConnection.Password),
                    Server = internalRpaConnection.Server,
                    TenancyName = internalRpaConnection.TenancyName,
                    UsernameOrEmailAddress = internalRpaConnection.UserNameOrEmailAddress,
                };
                token = uiPathServiceInstance.Authenticate(conn);
            }

            return token;
        }

        /// <summary>
        /// Gets the rpa connection.
        /// </summary>
        /// <param name="idProcessInstance">Process RPA UIPath instance identifier.</param>
        private InternalRpaConnection GetRpaConnection(Guid idProcessInstance)
        {
            // Uses the RPACacheManager built in the constructor; the process's ParentId identifies
            // the connection record.
            RpaUiPathProcessInstance rpaUiPathProcessInstance = _rpaCacheManager.GetUiPathProcessInstance(idProcessInstance);
            RpaUiPathProcess rpaUiPathProcess = this._rpaCacheManager.GetUiPathProcess(rpaUiPathProcessInstance.RpaUiPathProcess.Value);
            return this.BuildUiPathConnection(rpaUiPathProcess.ParentId.Value);
        }

        /// <summary>
        /// Gets the Uipath client.
        /// </summary>
        /// <param name="internalRpaConnection">The instance configurated in Prirenor.</param>
        /// <returns>UiPathService</returns>
        private UiPathService GetInstanceRPAClient(InternalRpaConnection internalRpaConnection)
        {
            UiPathService uiPathService;
            // Cloud clients use a fixed platform address with the account and tenant logical
            // names; other connections use the configured server. Both go through the web proxy
            // from _proxyUtil.
            if (internalRpaConnection.ConnectionType == ConnectionType.Cloud)
            {
                uiPathService = new UiPathService("https://platform.uipath.com/", internalRpaConnection.AccountLogicalName, internalRpaConnection.TenantLogicalName, this._proxyUtil.GetWebProxy());
            }
            else
            {
                uiPathService = new UiPathService(internalRpaConnection.Server, this._proxyUtil.GetWebProxy());
            }

            return uiPathService;
        }

        /// <summary>
        /// Builds the UIPath connection.
        /// </summary>
        /// <param name="rpaProcessParentId">The Uipath process.</param>
        private InternalRpaConnection BuildUiPathConnection(Guid rpaProcessParentId)
        {
            RpaConnection rpaConnection = this._rpaCacheManager.GetUiPathConnection(rpaProcessParentId);
            InternalRpaConnection uiPathConnection = new InternalRpaConnection();
            // The current environment picks the Production, Test or Development block and decrypts
            // its user key and client id. A missing block, or any other environment type, returns
            // an empty InternalRpaConnection.
            switch (this._businessEnvironmentService.GetCurrentEnvironment().EnvType)
            {
                case EnvironmentType.PRODUCTION:
                    if (rpaConnection.Production != null)
                    {
                        rpaConnection.Production.UserKey = RPAUtils.DencryptDataConnection(rpaConnection.Production.UserKey);
                        rpaConnection.Production.ClientId = RPAUtils.DencryptDataConnection(rpaConnection.Production.ClientId);
                        uiPathConnection = rpaConnection.Production;
                    }

                    break;
                case EnvironmentType.TEST:
                    if (rpaConnection.Test != null)
                    {
                        rpaConnection.Test.UserKey = RPAUtils.DencryptDataConnection(rpaConnection.Test.UserKey);
                        rpaConnection.Test.ClientId = RPAUtils.DencryptDataConnection(rpaConnection.Test.ClientId);
                        uiPathConnection = rpaConnection.Test;
                    }

                    break;
                case EnvironmentType.DEVELOPMENT:
                    if (rpaConnection.Development != null)
                    {
                        rpaConnection.Development.UserKey = RPAUtils.DencryptDataConnection(rpaConnection.Development.UserKey);
                        rpaConnection.Development.ClientId = RPAUtils.DencryptDataConnection(rpaConnection.Development.ClientId);
                        uiPathConnection = rpaConnection.Development;
                    }

                    break;
                default:
                    break;
            }

            return uiPathConnection;
        }
    }
}
