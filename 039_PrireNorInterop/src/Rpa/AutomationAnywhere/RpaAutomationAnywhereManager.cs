/*
 * Runs AAE work from workflow steps in two ways: by adding a work item to a control-room queue, or
 * by deploying a bot. It then brings the results back into the case through the output mapping of
 * the configured instance. Connection details are chosen by the current business environment, and
 * tokens come from _rpaCacheManager, which is asked for a fresh token after an Unauthorized reply.
 * The asynchronous entry point returns a string dictionary of step state. For queues,
 * CheckAndMappingResultsRpaBot later polls with that state; for bot deployments, the control room
 * calls back into ProcessCallback with a bearer token issued by GenerateToken. Failures either
 * write a bzRpaExternalError object through the output mapping, follow a configured error
 * transition, or surface as exceptions, depending on AllowErrorMapping and TransitionErrorGuid.
 */
using Prirenor.Commons.Clients.RPA.AAE;
using Prirenor.Commons.Clients.RPA.AAE.Model;
using Prirenor.DataServices;
using Prirenor.DataServices.Rpa.AutomationAnywhere;
using Prirenor.DataServices.Rpa.UiPath;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Authorization;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Interop.RPA.AutomationAnywhere;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.Organization;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.Interop.InterfaceConnectors.Model;
using PrireNor.Interop.Rpa.AutomationAnywhere;
using PrireNor.Interop.Rpa.Logger;
using PrireNor.Interop.Utils;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using PrireNor.Organization;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Web.Interfaces;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.Web.Interfaces.Rpa;
using PrireNor.Web.Interfaces.Rpa.Model;
using PrireNor.Web.Interfaces.WorkflowEngine;
using PrireNor.PAL.historylog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using System.Net.WebSockets;
using PrireNor.Cache;
using PrireNor.PAL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.Rpa.AutomationAnywhere
{
    /// <summary>
    /// Transient, so each resolution builds its own RPACacheManager and log manager in the
    /// constructor instead of sharing them between callers.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class RpaAutomationAnywhereManager : IRpaManager
    {
        readonly IRpaDataManager _rpaDataManager;
        readonly IBusinessEnvironmentService _businessEnvironmentService;
        readonly IOAuth2AuthorizationServer _oAuth2AuthorizationServer;
        readonly IStakeHoldeManager _stakeHolderManager;
        readonly IUserManager _userManager;
        readonly PrireNor.Defs.Authorization.IWebAppAuthorizationManager _webAppAuthorizationManager;
        /// <summary>
        /// Built in the constructor rather than injected; every metadata lookup, AAE service
        /// instance and access token in this class goes through it.
        /// </summary>
        readonly RPACacheManager _rpaCacheManager;

        /// <summary>
        /// Writes under the "AutomationAnywhere" source to the RpaInterop trace; the per-method
        /// messages below add the event log on top for the more serious failures.
        /// </summary>
        IRpaLog LogManager;

        /// <summary>
        /// metadataManager, cacheManager and proxyUtil are not stored; they are only used to build
        /// the RPACacheManager.
        /// </summary>
        public RpaAutomationAnywhereManager(
            IRpaDataManager rpaDataManager,
            Prirenor.Metadata.Interfaces.IMetadataManager metadataManager,
            IBusinessEnvironmentService businessEnvironmentService,
            Prirenor.Metadata.Cache.ICacheManager cacheManager,
            IOAuth2AuthorizationServer oAuth2AuthorizationServer,
            IUserManager userManager,
            IStakeHoldeManager stakeHolderManager,
            PrireNor.Defs.Authorization.IWebAppAuthorizationManager webAppAuthorizationManager,
            IProxyUtil proxyUtil)
        {
            _rpaDataManager = rpaDataManager;
            _businessEnvironmentService = businessEnvironmentService;
            _oAuth2AuthorizationServer = oAuth2AuthorizationServer;
            _stakeHolderManager = stakeHolderManager;
            _userManager = userManager;
            _webAppAuthorizationManager = webAppAuthorizationManager;
            _rpaCacheManager = new RPACacheManager(cacheManager, metadataManager, proxyUtil);
            LogManager = new RpaLogManager("AutomationAnywhere", TraceManager.GetTrace(PrireNorTraces.RpaInterop));
        }

        /// <summary>
        /// Synchronous queue path: idWorkItem is not used, and the queue instance looked up by
        /// idProcessInstance is run to completion through ExecuteRpaAutomationAnywhere and its
        /// monitor queue.
        /// </summary>
        public void ExecuteRpaBot(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            var aaeProcessInstance = _rpaCacheManager.GetAutomationAnywhereQueueInstance(idProcessInstance);

            this.ExecuteRpaAutomationAnywhere(scope, aaeProcessInstance, appEntityGuid);
        }

        /// <summary>
        /// A work item id of 0 selects the queue path, where stepCode is ignored; any other id
        /// selects a bot deployment. The returned dictionary is the step state the caller keeps,
        /// null when there is nothing to track, or an "Error" entry holding the transition guid.
        /// </summary>
        public Dictionary<string, string> ExecuteRpaBotAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, Dictionary<string, string> stepCode)
        {
            if (idWorkItem == 0)
            {
                return this.ExecuteAutomationAnywhereQueueAsync(scope, appEntityGuid, idProcessInstance);
            }

            return this.ExecuteBotDeploy(scope, appEntityGuid, idProcessInstance, idWorkItem, stepCode);
        }

        /// <summary>
        /// Handles the callback a deployed bot sends when it finishes. processInfo must carry
        /// entityId, rpaInstanceId, workitemId and token with the types cast below, or the casts
        /// throw. A parsed response completes the work item with the mapped outputs; a null
        /// response goes to ManageCallbackError with a message taken from the payload.
        /// </summary>
        public void ProcessCallback(ICredential credentials, IScopeable scope, Dictionary<string, object> processInfo, Dictionary<string, object> payload)
        {
            // Runs before the try block, so a user without permission gets an exception and the
            // token in processInfo is not invalidated by the finally below.
            this.ValidatePermissions(credentials, scope.IdCase);

            var appEntityGuid = (Guid?)processInfo["entityId"];
            var rpaInstanceId = (Guid)processInfo["rpaInstanceId"];
            var workItemId = (long)processInfo["workitemId"];

            LogManager.WriteInfo($"ProcessCallback -> rpaInstanceId: {rpaInstanceId}, workItemId-> {workItemId}, IdCase-> {scope.IdCase}");


            // The bot instance supplies the output mapping, display name and error settings used
            // by both the success and the error branches.
            var automationAnywhereBotInstance = _rpaCacheManager.GetAutomationAnywhereBotInstance(rpaInstanceId);
            var versionProcessCallBack = GetVersionProcessCallBack(automationAnywhereBotInstance);
            try
            {
                // The parser is picked by the version string of the connection's current
                // environment; the ControlRoom passed here is empty. A null result means the
                // payload did not describe a successful run.
                var response = AutomationFactory.GetInstance(new ControlRoom(), versionProcessCallBack).ProcessCallbackResponse(payload);
                if (response != null)
                {
                    var outputData = BuildBotOutputResponse(response);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service
                        .DoWorkItemById(
                            RPAUtils.GetSchedulerCredentials(),
                            scope.IdCase,
                            workItemId,
                            this.MappingOutputResultsCallback(
                                scope,
                                appEntityGuid,
                                automationAnywhereBotInstance.OutputMapping,
                                outputData,
                                automationAnywhereBotInstance.DisplayName));
                }
                else
                {
                    string errorMessage;
                    // Uses the payload's own errorMessage only when the key exists and its text is
                    // non-empty; otherwise falls back to a generic message.
                    if (payload.ContainsKey("errorMessage") && !string.IsNullOrEmpty(payload["errorMessage"].ToString()))
                    {
                        errorMessage = payload["errorMessage"].ToString();
                    }
                    else
                    {
                        errorMessage = "Error executing bot";
                    }

                    // Double quotes become single quotes before the message is handed to
                    // ManageCallbackError.
                    errorMessage = errorMessage.Replace('"', '\'');

                    ManageCallbackError(
                        scope,
                        appEntityGuid,
                        errorMessage,
                        automationAnywhereBotInstance,
                        workItemId);
                }

            }
            catch (Exception e)
            {
                // Interpolating e calls its ToString, so the message carries the exception type
                // and stack trace, not just e.Message.
                var errorMessage = $"Error executing the RPA Bot {automationAnywhereBotInstance.DisplayName}. {e}";

                errorMessage = errorMessage.Replace('"', '\'');

                LogManager.WriteError(errorMessage);

                ManageCallbackError(
                    scope,
                    appEntityGuid,
                    errorMessage,
                    automationAnywhereBotInstance,
                    workItemId);
            }
            finally
            {
                // Runs after success, error and exception alike, so the access token carried in
                // processInfo is invalidated once the callback has been handled.
                _oAuth2AuthorizationServer.InvalidAccessToken(processInfo["token"].ToString());
            }
        }

        /// <summary>
        /// Follows the bot instance to its bot, then to the bot's parent connection, and reads the
        /// Version of the environment block that matches the current environment. It returns ""
        /// when the environment type is none of the three cases, when that block is null, or when
        /// its Version is null. For example, in TEST with connection.Test null the result is "".
        /// </summary>
        private string GetVersionProcessCallBack(AutomationAnywhereBotInstance autoAnywheBotInst)
        {
            var botMetada = _rpaCacheManager.GetAutomationAnywhereBot(autoAnywheBotInst.AutomationAnywhereBot.Value);
            var connectionMetadata = _rpaCacheManager.GetAutomationAnywhereConnection(botMetada.ParentId.Value);
            string result = "";

            var environment = _businessEnvironmentService.GetCurrentEnvironment();
            switch (environment.EnvType)
            {
                case EnvironmentType.DEVELOPMENT:
                    if (connectionMetadata.Development != null)
                    {
                        result = connectionMetadata.Development.Version;
                    }
                    break;

                case EnvironmentType.TEST:
                    if (connectionMetadata.Test != null)
                    {
                        result = connectionMetadata.Test.Version;
                    }
                    break;
                case EnvironmentType.PRODUCTION:
                    if (connectionMetadata.Production != null)
                    {
                        result = connectionMetadata.Production.Version;
                    }
                    break;
            }

            // Covers a Version that is itself null inside an existing environment block.
            return result ?? "";
        }

        /// <summary>
        /// This provider has no mapping by UiPath job ids; every call throws.
        /// </summary>
        public void MappingResults(IScopeable scope, Guid? appEntityGuid, Guid rpaUiPathProcessInstanceId, string queueItemId, string jobId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Polling step for the queue path. stepCode is the dictionary built by CreateAAEWorkItem
        /// and supplies retries, idInstance, the queue item id and aaeWorkitemId. The Status it
        /// returns is "Successful", "Error" or "Pending", and RpaMessage ends with "AAE - " plus
        /// that status.
        /// </summary>
        public ResponseRpaCheck CheckAndMappingResultsRpaBot(Dictionary<string, string> stepCode, IScopeable scope, Guid? appEntityGuid)
        {
            var responseRpaCheck = new ResponseRpaCheck();
            // Kept as a string; it is parsed with Convert.ToInt32 below, which throws on
            // non-numeric text.
            var retries = stepCode["retries"];

            var queueInstance = _rpaCacheManager.GetAutomationAnywhereQueueInstance(new Guid(stepCode["idInstance"]));

            // Once retries reach zero or below, the run counts as failed. With AllowErrorMapping
            // the error is written to the outputs and the status becomes "Successful", so the flow
            // continues; otherwise the status is "Error". Example: retries "0" and
            // AllowErrorMapping true gives Status "Successful" and RpaMessage "AAE - Successful".
            if (Convert.ToInt32(retries) <= 0)
            {
                responseRpaCheck.Status = MappingBotErrorWithoutException("RPA Error: The number of retries has ended.", scope, appEntityGuid, queueInstance);
                responseRpaCheck.RpaMessage =
                    "RPA AAE Warning: The number of retries has ended";

                if (responseRpaCheck.Status == "Successful")
                {
                    responseRpaCheck.RpaMessage = "AAE - Successful";
                }

                return responseRpaCheck;
            }

            var automationAnywhereQueue = _rpaCacheManager.GetAutomationAnywhereQueue(queueInstance.AutomationAnywhereQueue.Value);
            // The queue's ParentId is the connection id, which BuildConnection resolves into a
            // ControlRoom for the current environment.
            var configurationData = BuildConnection(automationAnywhereQueue.ParentId.Value);

            var service = _rpaCacheManager.GetInstanceAaeService(configurationData);
            var token = _rpaCacheManager.GetToken(service, configurationData);

            // A first Unauthorized reply forces a new token and retries once; a second failure of
            // any kind propagates out of this method.
            QueueWorkItem data;
            try
            {
                data = service.GetQueueWorkItem(
                    token,
                    Convert.ToInt32(RPAUtils.GetQueueitemId(stepCode)),
                    Convert.ToInt32(stepCode["aaeWorkitemId"]));
            }
            catch (AaeServiceException aeEx)
            {
                // Set before the status check, so after a successful retry the final RpaMessage is
                // the exception text immediately followed by "AAE - <status>".
                responseRpaCheck.RpaMessage = aeEx.Message;

                if (aeEx.Status == HttpStatusCode.Unauthorized)
                {
                    token = _rpaCacheManager.GetToken(service, configurationData, true);

                    data = service.GetQueueWorkItem(
                        token,
                        Convert.ToInt32(RPAUtils.GetQueueitemId(stepCode)),
                        Convert.ToInt32(stepCode["aaeWorkitemId"]));
                }
                else
                {
                    // Non-Unauthorized errors are logged with message, stack trace and inner
                    // exception, written to the event log, and rethrown to the caller.
                    var errorMessage = "Error in GetQueueWorkItem, " +
                                       "Details: " +
                                       aeEx.Message +
                                       aeEx.StackTrace +
                                        (aeEx.InnerException == null ? string.Empty : aeEx.InnerException.Message + aeEx.InnerException.StackTrace);

                    LogManager.WriteError(errorMessage);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(aeEx.ToString());

                    throw aeEx;
                }
            }

            // Status strings are compared case-sensitively. Any value not listed here, including
            // queued or in-progress states, keeps the step "Pending" so it is polled again.
            switch (data.Status)
            {
                case "COMPLETED":
                    {
                        // Only the A2019 version maps the work item's Result, under the key
                        // workitemResult; for other versions a completed item is reported as
                        // successful with nothing mapped.
                        if (service.Version == "A2019")
                        {
                            var botOutput = new Dictionary<string, object>()
                            {
                                { "workitemResult", data.Result }
                            };

                            this.MappingOutputResults(scope, appEntityGuid, queueInstance.OutputMapping, BuildOutputResponse(botOutput), queueInstance.DisplayName);
                        }

                        responseRpaCheck.Status = "Successful";
                        break;
                    }

                case "Error":
                case "ERROR":
                case "Failed":
                    {
                        // Uses the work item's Error text when present. The resulting status
                        // follows AllowErrorMapping exactly as in the retries-exhausted case
                        // above.
                        responseRpaCheck.Status = MappingBotErrorWithoutException(this.GetErrorMessage(data), scope, appEntityGuid, queueInstance);
                        break;
                    }

                default:
                    {
                        responseRpaCheck.Status = "Pending";
                        break;
                    }
            }

            responseRpaCheck.RpaMessage = responseRpaCheck.RpaMessage + "AAE - " + responseRpaCheck.Status;
            return responseRpaCheck;
        }

        /// <summary>
        /// Looks up the process class of the case and its WfClass authorization items. It returns
        /// as soon as any item that grants Use with Allow matches the caller by role, stakeholder
        /// or user group. Items without such a permission are skipped, and null items, no items or
        /// no match end in the exception at the bottom.
        /// </summary>
        void ValidatePermissions(ICredential credentials, int idCase)
        {
            var processClassId = ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service.GetProcessInstance(RPAUtils.GetSchedulerCredentials(), idCase);

            var authorizationObject = this.GetAuthorization(processClassId);

            if (authorizationObject?.Items != null)
            {
                foreach (var item in authorizationObject.Items.Where(x => x.Permissions.Any(permission => permission.Type == AuthorizationPermissionType.Use && permission.Status == AuthorizationJsonPermissionStatus.Allow)))
                {
                    switch (item.Type)
                    {
                        case AuthorizationItemType.Role:
                            // Role items are checked through the credential's own role membership,
                            // using the item Id as the role guid.
                            if (credentials.IsInRole((Guid)item.Id))
                            {
                                return;
                            }

                            break;

                        case AuthorizationItemType.Stakeholder:
                            // The user's stakeholder list is fetched again for each stakeholder
                            // item, and each associated stakeholder's GuidEntity is compared with
                            // the item Id.
                            var userList = _stakeHolderManager.GetEnabledStakeHolderAssociatedUser(credentials.UserId);
                            foreach (var user in userList)
                            {
                                var stakeHolderId = user.GuidEntity;
                                if (stakeHolderId.Equals(item.Id))
                                {
                                    return;
                                }
                            }

                            break;
                        case AuthorizationItemType.UserGroup:
                            // Group items load every member of the group and compare each member's
                            // UserGuid with the caller's GuidUser.
                            foreach (CUser user in _userManager.GetUsersByUserGroup((Guid)item.Id))
                            {
                                var userId = user.UserGuid;
                                if (userId.Equals(credentials.GuidUser))
                                {
                                    return;
                                }
                            }
                            break;
                    }
                }
            }

            // Reached only when no permitted item matched the caller.
            var message = "User is not allowed to execute Automation Anywhere Callback";
            LogManager.WriteError(message);
            throw new Exception(message);
        }

        /// <summary>
        /// Guards against deploying a bot whose automation is still running. With stepCode present,
        /// it looks up the automation named by stepCode["automationId"] on the connection in
        /// stepCode["idConnection"]. A null stepCode skips the check and deploys. Any exception
        /// during the check returns null without deploying.
        /// </summary>
        private Dictionary<string, string> ExecuteBotDeploy(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, Dictionary<string, string> stepCode)
        {
            var run = true;

            try
            {
                if (stepCode != null)
                {
                    var configurationData = this.BuildConnection(new Guid(stepCode["idConnection"]));

                    var service = _rpaCacheManager.GetInstanceAaeService(configurationData);
                    var token = _rpaCacheManager.GetToken(service, configurationData);

                    AutomationDetail[] data;
                    try
                    {
                        data = service.GetAutomation(token, stepCode["automationId"]);

                        // The detail list is only logged, on a background task, so logging does
                        // not delay the decision below.
                        Task.Run(() =>
                        {
                            foreach (var detail in data)
                            {
                                LogManager.WriteInfo($"AutomationId: {detail.AutomationId}, AutomationName: {detail.AutomationName}, DeviceName: {detail.DeviceName}");
                            }
                        });
                    }
                    catch (AaeServiceException aeEx)
                    {
                        // One forced token refresh and retry on Unauthorized; other service errors
                        // are logged and rethrown, which the outer catch turns into a null result.
                        if (aeEx.Status == HttpStatusCode.Unauthorized)
                        {
                            token = _rpaCacheManager.GetToken(service, configurationData, true);
                            data = service.GetAutomation(token, stepCode["automationId"]);
                        }
                        else
                        {
                            var errorMessage = "Error in ExecuteBotRpaUiPath " +
                                      "Details: " +
                                      aeEx.Message +
                                      aeEx.StackTrace +
                                       (aeEx.InnerException == null ? string.Empty : aeEx.InnerException.Message + aeEx.InnerException.StackTrace);

                            LogManager.WriteError(errorMessage);
                            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(aeEx.ToString());

                            throw aeEx;
                        }
                    }

                    // Only the first detail is inspected, case-insensitively. Example:
                    // data[0].Status "RUNNING" lowers to "running", so run is false and the method
                    // returns null; an empty array or any other status leads to a new deployment.
                    run = (data.Length == 0 || (data[0].Status.ToLower() != "running"));
                }
            }
            catch (Exception)
            {
                return null;
            }

            if (run)
            {
                return this.ExecuteRpaAutomationAnywhereBotAsync(scope, appEntityGuid, idProcessInstance, idWorkItem);
            }

            return null;
        }

        /// <summary>
        /// Ends a failed callback. With AllowErrorMapping it writes bzRpaExternalError.errorMessage
        /// through the bot's output mapping and completes the work item normally. Otherwise, with a
        /// TransitionErrorGuid set, it completes the item along that transition. With neither, it
        /// makes no call to the scheduler.
        /// </summary>
        void ManageCallbackError(IScopeable scope, Guid? appEntityGuid, string errorMessage, AutomationAnywhereBotInstance automationAnywhereBotInstance, long idWorkitem)
        {
            if (automationAnywhereBotInstance.AllowErrorMapping)
            {
                // errorMessage is written as an escaped JSON string, so quotes or backslashes in
                // it do not break this hand-built JSON.
                var outputData = BuildBotOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                    "{" +
                        "\"bzRpaExternalError\": {" +
                            "\"errorMessage\":" + JsonConvert.ToString(errorMessage) +
                        "}" +
                    "}"));

                // The XmlNode from MappingOutputResultsCallback is null when the bot instance has
                // no output mapping.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service
                    .DoWorkItemById(
                        RPAUtils.GetSchedulerCredentials(),
                        scope.IdCase,
                        idWorkitem,
                        this.MappingOutputResultsCallback(
                            scope,
                            appEntityGuid,
                            automationAnywhereBotInstance.OutputMapping,
                            outputData,
                            automationAnywhereBotInstance.DisplayName));
            }
            else
            {
                if (automationAnywhereBotInstance.TransitionErrorGuid.HasValue)
                {
                    // The list only ever holds the one guid, and only its first element is sent,
                    // as a string, with the work item id.
                    List<Guid> errorTransitions = new List<Guid>();
                    errorTransitions.Add((Guid)automationAnywhereBotInstance.TransitionErrorGuid);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service
                    .DoWorkItemByIdWithErrorTransition(
                        RPAUtils.GetSchedulerCredentials(),
                        scope.IdCase,
                        idWorkitem.ToString(),
                        errorTransitions[0].ToString());
                }
            }
        }

        /// <summary>
        /// Synchronous queue run. Nothing happens when the instance has no queue or the queue has
        /// an empty InputStructure. On failure without error mapping, a TransitionErrorGuid becomes
        /// a DoTransitionException and anything else is logged and rethrown as
        /// ApplicationException. With error mapping, the error is written to the outputs and the
        /// exception is not rethrown.
        /// </summary>
        private void ExecuteRpaAutomationAnywhere(IScopeable scope, AutomationAnywhereQueueInstance automationAnywhereQueueInstance, Guid? appEntityGuid)
        {
            try
            {
                if (automationAnywhereQueueInstance.AutomationAnywhereQueue.HasValue)
                {
                    var automationAnywhereQueue = _rpaCacheManager.GetAutomationAnywhereQueue(automationAnywhereQueueInstance.AutomationAnywhereQueue.Value);
                    var automationAnywhereControlRoom = BuildConnection(automationAnywhereQueue.ParentId.Value);
                    automationAnywhereControlRoom.Password = PrireNor.Commons.Encryption.DecryptString(automationAnywhereControlRoom.Password);

                    if (!String.IsNullOrEmpty(automationAnywhereQueue.InputStructure))
                    {
                        this.ExecuteAutomationAnywhereQueue(scope, appEntityGuid, automationAnywhereControlRoom, automationAnywhereQueue, automationAnywhereQueueInstance);
                    }
                }
            }
            catch (Exception e)
            {
                // Includes the full exception text; the mapped message below embeds this again
                // after the display name.
                var errorMessage = $"Error executing the RPA Bot {automationAnywhereQueueInstance.DisplayName}. {e}";

                if (!automationAnywhereQueueInstance.AllowErrorMapping)
                {
                    if (automationAnywhereQueueInstance.TransitionErrorGuid.HasValue)
                    {
                        // Raises the transition as an exception so the workflow engine can follow
                        // the configured error path.
                        throw new DoTransitionException(new List<Guid> { (Guid)automationAnywhereQueueInstance.TransitionErrorGuid });
                    }
                    else
                    {
                        LogManager.WriteError(errorMessage);
                        var ex = "Error in RPA execution Automation Anywhere, " +
                          "Details: " +
                          errorMessage +
                          e.Message +
                          e.StackTrace +
                          (e.InnerException == null ? string.Empty : e.InnerException.Message + e.InnerException.StackTrace);

                        LogManager.WriteError(ex);
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex);
                        throw new ApplicationException(errorMessage, e);
                    }
                }

                // Same bzRpaExternalError shape as the other error paths, built from an escaped
                // string so the message cannot break the JSON.
                var outputData = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                   "{" +
                       "\"bzRpaExternalError\": {" +
                       "\"errorMessage\":" + JsonConvert.ToString($"Error executing the RPA Bot {automationAnywhereQueueInstance.DisplayName}:{errorMessage}") +
                   "}" +
                   "}"));

                this.MappingOutputResults(scope, appEntityGuid, automationAnywhereQueueInstance.OutputMapping, outputData, automationAnywhereQueueInstance.DisplayName);
            }
        }

        /// <summary>
        /// Starts the queue path for an asynchronous step. Mapped input JSON must contain
        /// Queueinputs.inputs.input as an object. The service converts it into queue inputs, and
        /// CreateWorkitem adds the item and returns the step state. In the catch, a configured
        /// transition is returned as {"Error": guid}, error mapping returns null after writing the
        /// outputs, and otherwise an ApplicationException is thrown.
        /// </summary>
        private Dictionary<string, string> ExecuteAutomationAnywhereQueueAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance)
        {
            var queueInstance = _rpaCacheManager.GetAutomationAnywhereQueueInstance(idProcessInstance);
            try
            {
                if (queueInstance == null)
                {
                    throw new ArgumentNullException("AutomationAnywhere ProcessInstance", "Could not find instance of configured process");
                }

                var json = _rpaDataManager.GetJsonDataFromPrirenor(
                    scope,
                    queueInstance.InputMapping.Value,
                    string.Empty,
                    appEntityGuid,
                    new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "AutomationAnywhere", queueInstance.DisplayName));

                // A missing Queueinputs, inputs or input key makes the next indexer run on null
                // and throw, which is handled by the catch below like any other failure.
                var parsedJson = JsonConvert.DeserializeObject<JToken>(json);
                var parsedInput = parsedJson["Queueinputs"]["inputs"]["input"].Value<JObject>();

                var automationAnywhereQueue = _rpaCacheManager.GetAutomationAnywhereQueue(queueInstance.AutomationAnywhereQueue.Value);
                var configurationData = BuildConnection(automationAnywhereQueue.ParentId.Value);

                var service = _rpaCacheManager.GetInstanceAaeService(configurationData);
                // Conversion happens before any token is requested; CreateWorkitem gets the token
                // itself so it can retry on Unauthorized.
                var inputs = service.ProcessQueueinputs(parsedInput);

                return this.CreateWorkitem(service, configurationData, automationAnywhereQueue, queueInstance, inputs);
            }
            catch (Exception e)
            {
                var errorMessage = $"Error executing the RPA Bot. {e}";

                if (!queueInstance.AllowErrorMapping)
                {
                    if (queueInstance.TransitionErrorGuid.HasValue)
                    {
                        // The "Error" key carries the transition guid back to the caller instead
                        // of throwing, unlike the synchronous path, which raises
                        // DoTransitionException.
                        return new Dictionary<string, string>
                        {
                            { "Error" , queueInstance.TransitionErrorGuid.Value.ToString() }
                        };
                    }
                    else
                    {
                        LogManager.WriteError(errorMessage);
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                        throw new ApplicationException(errorMessage, e);
                    }
                }

                var outputData = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                   "{" +
                       "\"bzRpaExternalError\": {" +
                       "\"errorMessage\":" + JsonConvert.ToString($"Error executing the RPA Bot {queueInstance.DisplayName}:{errorMessage}") +
                   "}" +
                   "}"));

                this.MappingOutputResults(scope, appEntityGuid, queueInstance.OutputMapping, outputData, queueInstance.DisplayName);

                return null;
            }
        }

        /// <summary>
        /// Adds the converted inputs as a work item to the queue named in metadata. retries starts
        /// at 2, so the first call uses the cached token and each Unauthorized reply recurses with
        /// one less and a forced refresh. 2, 1 and 0 give three attempts at most, and an
        /// Unauthorized reply at 0 is wrapped like any other service error. The
        /// ApplicationException for a missing queue is not an AaeServiceException, so it passes
        /// through without retry.
        /// </summary>
        private Dictionary<string, string> CreateWorkitem(AaeService rpaService, ControlRoom controlRoom, AutomationAnywhereQueue automationAnywhereQueue, AutomationAnywhereQueueInstance automationAnywhereQueueInstance, Dictionary<string, object> input, int retries = 2)
        {
            try
            {
                // retries != 2 is false only on the first attempt, so only retries force a new
                // token.
                var token = _rpaCacheManager.GetToken(rpaService, controlRoom, retries != 2);

                var queue = rpaService.GetQueueByName(token, automationAnywhereQueue.QueueName);
                if (queue == null)
                {
                    var errorMessage = "Queue does not exist in current control room";
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                    throw new ApplicationException(errorMessage);
                }
                else
                {
                    return this.CreateAAEWorkItem(rpaService, token, input, queue, automationAnywhereQueueInstance, automationAnywhereQueue.IsFireAndForget);
                }
            }
            catch (AaeServiceException aeEx)
            {
                if (aeEx.Status == HttpStatusCode.Unauthorized && retries != 0)
                {
                    return this.CreateWorkitem(rpaService, controlRoom, automationAnywhereQueue, automationAnywhereQueueInstance, input, retries - 1);
                }
                else
                {
                    var errorMessage = "Error in RPA execution Automation Anywhere, " +
                                           "Details: " +
                                           aeEx.Message +
                                           aeEx.StackTrace +
                                            (aeEx.InnerException == null ? string.Empty : aeEx.InnerException.Message + aeEx.InnerException.StackTrace);
                    // Only the short message goes to the trace log; the event log gets the full
                    // details with stack traces.
                    LogManager.WriteError(aeEx.Message);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                    throw new ApplicationException(errorMessage, aeEx);
                }
            }
        }

        /// <summary>
        /// Bot-deployment path. It maps the inputs, resolves the bot and its connection, builds the
        /// deploy body and deploys through CreateBotDeploy. ArgumentNullException, from a missing
        /// instance or a missing environment configuration, is always rethrown as
        /// ApplicationException and never mapped or turned into a transition. Other failures follow
        /// the same transition / mapping / throw choice as the queue path.
        /// </summary>
        private Dictionary<string, string> ExecuteRpaAutomationAnywhereBotAsync(IScopeable scope, Guid? appEntityGuid, Guid idBotInstance, long idWorkItem)
        {
            var botInstance = _rpaCacheManager.GetAutomationAnywhereBotInstance(idBotInstance);
            try
            {
                if (botInstance == null)
                {
                    throw new ArgumentNullException("AutomationAnywhere ProcessInstance", "Could not find instance of configured process");
                }

                var json = _rpaDataManager.GetJsonDataFromPrirenor(
                    scope,
                    botInstance.InputMapping.Value,
                    string.Empty,
                    appEntityGuid,
                    new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "AutomationAnywhere", botInstance.DisplayName));

                var bot = _rpaCacheManager.GetAutomationAnywhereBot(botInstance.AutomationAnywhereBot.Value);
                var configurationData = BuildConnection(bot.ParentId.Value);
                var service = _rpaCacheManager.GetInstanceAaeService(configurationData);

                var parsedJson = JsonConvert.DeserializeObject<JToken>(json);
                IDictionary<string, JToken> parsedInput = new Dictionary<string, JToken>();
                // Bot inputs are optional: without Botinputs.inputs.input the deploy gets an empty
                // input set, but Botinputs itself must exist or the indexer throws.
                if (parsedJson["Botinputs"]["inputs"] != null && parsedJson["Botinputs"]["inputs"]["input"] != null)
                {
                    parsedInput = parsedJson["Botinputs"]["inputs"]["input"].Value<JObject>();
                }

                // Each JToken is kept as is, boxed to object, for processInputsBot to convert.
                Dictionary<string, object> values = parsedInput.ToDictionary(pair => pair.Key, pair => (object)pair.Value);
                Prirenor.Metadata.Interop.RPA.AutomationAnywhere.AutomationAnywhereConnection aaeConnection = _rpaCacheManager.GetAutomationAnywhereConnection(bot.ParentId.Value);
                var inputDeploy = BuildInputBotDeploy(service, scope, bot, values, idWorkItem, botInstance, aaeConnection, configurationData);

                // CreateBotDeploy returns null for fire-and-forget bots. Otherwise idConnection is
                // added beside automationId, the two keys ExecuteBotDeploy reads from stepCode to
                // check for a running automation.
                var response = CreateBotDeploy(service, inputDeploy, bot.IsFireAndForget, botInstance, configurationData);
                if (response != null)
                {
                    response.Add("idConnection", bot.ParentId.Value.ToString());
                }

                return response;
            }
            catch (ArgumentNullException e)
            {
                LogManager.WriteError("Argument Null Exception: " + e.Message);
                var ex = "Error in RPA Automation Anywhere execution, " +
                          "Details: " +
              e.Message +
              e.StackTrace +
                    (e.InnerException == null ? string.Empty : e.InnerException.Message + e.InnerException.StackTrace);

                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex);
                throw new ApplicationException(e.Message, e);
            }
            catch (Exception e)
            {
                var errorMessage = $"Error executing the RPA Bot deploy: {e.Message}";

                if (!botInstance.AllowErrorMapping)
                {
                    if (botInstance.TransitionErrorGuid.HasValue)
                    {
                        return new Dictionary<string, string>
                        {
                            { "Error" , botInstance.TransitionErrorGuid.Value.ToString() }
                        };
                    }
                    else
                    {
                        var ex = "Error in RPA Automation Anywhere execution, " +
                          "Details: " +
                          errorMessage +
                          e.Message +
                          e.StackTrace +
                          (e.InnerException == null ? string.Empty : e.InnerException.Message + e.InnerException.StackTrace);
                        LogManager.WriteError(errorMessage);
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex);
                        throw new ApplicationException(errorMessage, e);
                    }
                }

                var outputData = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                  "{" +
                      "\"bzRpaExternalError\": {" +
                      "\"errorMessage\":" + JsonConvert.ToString(errorMessage) +
                  "}" +
                  "}"));

                this.MappingOutputResults(scope, appEntityGuid, botInstance.OutputMapping, outputData, botInstance.DisplayName);
                
                // The empty-valued MappingAlreadyMade key tells the caller that the error has
                // already been written through the output mapping.
                return new Dictionary<string, string>()
                {
                  { "MappingAlreadyMade", ""}
                };
            }
        }

        /// <summary>
        /// Builds the deploy request body from the bot's settings for the current environment:
        /// fileId, deviceIds, runAsUserIds, poolIds and overrideDefaultDevice. The callback URL
        /// comes from the matching block of the connection. A missing environment entry is logged
        /// and thrown as ArgumentNullException, which the caller rethrows unmapped. An environment
        /// type other than the three listed adds no fileId, so the lookup of fileId below throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, object> BuildInputBotDeploy(AaeService rpaService, IScopeable scope, AutomationAnywhereBot automationAnywhereBot, Dictionary<string, object> inputs, long workItemId, AutomationAnywhereBotInstance automationAnywhereBotInstance, Prirenor.Metadata.Interop.RPA.AutomationAnywhere.AutomationAnywhereConnection aaeConnection, ControlRoom controlRoom)
        {
            Dictionary<string, object> retorno = new Dictionary<string, object>();
            string callbackUrl = null;

            string errorMessage = "";
            var environment = _businessEnvironmentService.GetCurrentEnvironment();
            switch (environment.EnvType)
            {
                case EnvironmentType.DEVELOPMENT:
                    if (automationAnywhereBot.Environments.ContainsKey(Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT) && automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT] != null)
                    {
                        retorno.Add("fileId", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT].BotId);
                        retorno.Add("deviceIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT]?.DeviceIds);
                        callbackUrl = aaeConnection.Development.CallbackUrl;
                        retorno.Add("runAsUserIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT]?.UserIds);
                        retorno.Add("poolIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT]?.PoolDeviceIds);
                        retorno.Add("overrideDefaultDevice", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.DEVELOPMENT]?.OverrideDefaultDevice);
                    }
                    else
                    {
                        errorMessage = string.Format(
                            CResources.GetResourceString("RPA_ErrorNotConfigurationForBot", "There is no bot configuration for the environment of {0}"),
                            "DEVELOPMENT");
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                        throw new ArgumentNullException(errorMessage);
                    }
                    break;
                case EnvironmentType.TEST:
                    if (automationAnywhereBot.Environments.ContainsKey(Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST) && automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST] != null)
                    {
                        retorno.Add("fileId", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST].BotId);
                        retorno.Add("deviceIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST]?.DeviceIds);
                        callbackUrl = aaeConnection.Test.CallbackUrl;
                        retorno.Add("runAsUserIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST]?.UserIds);
                        retorno.Add("poolIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST]?.PoolDeviceIds);
                        retorno.Add("overrideDefaultDevice", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.TEST]?.OverrideDefaultDevice);
                    }
                    else
                    {
                        errorMessage = string.Format(
                            CResources.GetResourceString("RPA_ErrorNotConfigurationForBot", "There is no bot configuration for the environment of {0}"),
                            "TEST");
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                        throw new ArgumentNullException(errorMessage);
                    }
                    break;
                case EnvironmentType.PRODUCTION:
                    if (automationAnywhereBot.Environments.ContainsKey(Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION) && automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION] != null)
                    {
                        retorno.Add("fileId", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION].BotId);
                        retorno.Add("deviceIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION]?.DeviceIds);
                        callbackUrl = aaeConnection.Production.CallbackUrl;
                        retorno.Add("runAsUserIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION]?.UserIds);
                        retorno.Add("poolIds", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION]?.PoolDeviceIds);
                        retorno.Add("overrideDefaultDevice", automationAnywhereBot.Environments[Prirenor.Metadata.Configuration.Environment.EnvironmentType.PRODUCTION]?.OverrideDefaultDevice);
                    }
                    else
                    {
                        errorMessage = string.Format(
                            CResources.GetResourceString("RPA_ErrorNotConfigurationForBot", "There is no bot configuration for the environment of {0}"),
                            "PRODUCTION");
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                        throw new ArgumentNullException(errorMessage);
                    }
                    break;
            }

            // fileId is converted to Int32 here. The service uses it with the current token to
            // turn the mapped inputs into the bot's input format, and the result is merged into
            // the body.
            retorno.AddRange(this.processInputsBot(rpaService, controlRoom, Convert.ToInt32(retorno["fileId"]), inputs));

            // Only tracked deployments get callbackInfo, which includes a freshly issued access
            // token; fire-and-forget bots are sent without it.
            if (!automationAnywhereBot.IsFireAndForget)
            {
                retorno.Add("callbackInfo", this.BuildCallbackInfo(scope, workItemId, automationAnywhereBotInstance.Id.Value, callbackUrl));
            }

            return retorno;
        }

        /// <summary>
        /// Same retry scheme as CreateWorkitem: at most three attempts, a forced token refresh
        /// after each Unauthorized reply, and the last AaeServiceException rethrown unchanged.
        /// </summary>
        private Dictionary<string, object> processInputsBot(AaeService rpaService, ControlRoom controlRoom, int fileId, Dictionary<string, object> inputs, int retries = 2)
        {
            try
            {
                var token = _rpaCacheManager.GetToken(rpaService, controlRoom, retries != 2);
                return rpaService.ProcessInputBotDeploy(inputs, token, fileId);
            }
            catch (AaeServiceException aeEx)
            {
                if (aeEx.Status == HttpStatusCode.Unauthorized && retries != 0)
                {
                    return this.processInputsBot(rpaService, controlRoom, fileId, inputs, retries - 1);
                }
                else
                {
                    throw aeEx;
                }
            }
        }

        /// <summary>
        /// The callback address is the environment's callback URL followed by
        /// /api/rpa/automation/callback. Headers carry a bearer token plus the work item id, bot
        /// instance id and case id, so the callback can be tied back to its step. Token generation
        /// can throw, and that aborts the deploy before any request is sent.
        /// </summary>
        private Dictionary<string, object> BuildCallbackInfo(IScopeable scope, long workItemId, Guid idBotInstance, string callbackUrl)
        {
            Dictionary<string, object> retorno = new Dictionary<string, object>
            {
                { "url", $"{callbackUrl}/api/rpa/automation/callback" }
            };

            AccessTokenResponse token = this.GenerateToken(scope.IdCase);

            Dictionary<string, object> headers = new Dictionary<string, object>()
            {
              { "Authorization", "Bearer " + token.AccessToken },
              { "X-Biz-WorkItemId", workItemId },
              { "X-Biz-RPAInstanceId", idBotInstance },
              { "X-Biz-CaseId", scope.IdCase }
            };

            retorno.Add("headers", headers);

            return retorno;
        }

        /// <summary>
        /// Issues the access token a bot uses to call back. It picks OAuth2 applications with the
        /// client_credentials grant whose AllowedScope contains "rpa", ordered by DefaultUserName
        /// descending. The first application whose default user exists, is enabled and is allowed
        /// Use on the case's process class by role, stakeholder or user group is chosen. Its client
        /// credentials are exchanged for a token; no valid authorization or no matching application
        /// ends in an exception.
        /// </summary>
        private AccessTokenResponse GenerateToken(int idCase)
        {
            OAuth2ServerApp oAuth2ServerApp = null;
            var processClassId = ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service.GetProcessInstance(RPAUtils.GetSchedulerCredentials(), idCase);

            var authorizationObject = this.GetAuthorization(processClassId);

            if (this.IsValidAuthorization(authorizationObject))
            {
                // The ordering makes the choice repeatable when several applications qualify.
                var apps = _oAuth2AuthorizationServer.GetApplications()
                  .Where(x => x.AuthorizationGrantType == "client_credentials" && x.AllowedScope.Contains("rpa"))
                  .OrderByDescending(x => x.DefaultUserName).ToList();

                foreach (var app in apps)
                {
                    CUser user = _userManager.getUserByUserName(app.DefaultUserName);
                    if (user != null && user.Enabled && (this.IsUserInAuthorizedRole(authorizationObject, user) || this.IsUserInAuthorizedStakeholder(authorizationObject, user.Id) || this.IsUserInAuthorizedGroup(authorizationObject, user.Id)))
                    {
                        oAuth2ServerApp = app;
                        break;
                    }
                }

                if (oAuth2ServerApp != null)
                {
                    return _oAuth2AuthorizationServer.GetAccessToken(new AccessTokenParameters
                    {
                        Client_Id = oAuth2ServerApp.ClientId,
                        Client_Secret = oAuth2ServerApp.ClientSecret,
                        Grant_Type = oAuth2ServerApp.AuthorizationGrantType,
                        Redirect_Uri = oAuth2ServerApp.RedirectUri
                    });
                }
                else
                {
                    var message = "Bot could not be executed because there are no correct credentials for the current process.";
                    LogManager.WriteError(message);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
                    throw new Exception(message);
                }
            }
            else
            {
                var message = "There are no authorization settings configured for execution RPA Callback.";
                LogManager.WriteError(message);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
                throw new Exception(message);
            }
        }

        /// <summary>
        /// True when the user's numeric Id belongs to any user-group item with an allowed Use
        /// permission; it stops loading groups at the first match.
        /// </summary>
        private bool IsUserInAuthorizedGroup(Prirenor.Metadata.Authorization.Authorization authorizationObject, int userId)
        {
            bool result = false;

            foreach (var item in authorizationObject.Items.Where(x => x.Type == AuthorizationItemType.UserGroup && x.Permissions.Any(permission => permission.Type == AuthorizationPermissionType.Use && permission.Status == AuthorizationJsonPermissionStatus.Allow)).ToList())
            {
                var usersArray = _userManager.GetUsersByUserGroup((Guid)item.Id);
                List<int> usersInGroup = usersArray.Cast<CUser>().Select(x => x.Id).ToList();

                if (usersInGroup.Contains(userId))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the user's enabled stakeholders once, then looks for a stakeholder item whose Id
        /// is among them and which allows Use.
        /// </summary>
        private bool IsUserInAuthorizedStakeholder(Prirenor.Metadata.Authorization.Authorization authorizationObject, int userId)
        {
            List<Guid> stakeHolderAssociatedUser = _stakeHolderManager.GetEnabledStakeHolderAssociatedUser(userId).Select(x => x.GuidEntity).ToList();
            return authorizationObject.Items.Any(x =>
              {
                  if (x.Type == AuthorizationItemType.Stakeholder)
                  {
                      if (stakeHolderAssociatedUser.Contains((Guid)x.Id))
                      {
                          return x.Permissions.Any(permission => permission.Type == AuthorizationPermissionType.Use && permission.Status == AuthorizationJsonPermissionStatus.Allow);
                      }
                  }

                  return false;
              });
        }

        /// <summary>
        /// Compares the GuidRole of each of the user's roles with role items, and counts only items
        /// that allow Use.
        /// </summary>
        private bool IsUserInAuthorizedRole(Prirenor.Metadata.Authorization.Authorization authorizationObject, CUser user)
        {
            List<Guid> roleList = user.Roles.Cast<CRole>().Select(x => x.GuidRole).ToList();
            return authorizationObject.Items.Any(x =>
              {
                  if (x.Type == AuthorizationItemType.Role)
                  {
                      if (roleList.Contains((Guid)x.Id))
                      {
                          return x.Permissions.Any(permission => permission.Type == AuthorizationPermissionType.Use && permission.Status == AuthorizationJsonPermissionStatus.Allow);
                      }
                  }

                  return false;
              });
        }

        /// <summary>
        /// Valid means a non-null object whose Items list is non-empty and holds at least one item
        /// granting Use with Allow; the per-user checks run only after this passes.
        /// </summary>
        private bool IsValidAuthorization(Prirenor.Metadata.Authorization.Authorization authorization)
        {
            bool isValidauthorization = false;
            if (authorization != null)
            {
                isValidauthorization = authorization.Items != null && authorization.Items.Count > 0 && authorization.Items.Any(x => x.Permissions.Any(permission => permission.Type == AuthorizationPermissionType.Use && permission.Status == AuthorizationJsonPermissionStatus.Allow));
            }

            return isValidauthorization;
        }

        /// <summary>
        /// processClassId must parse as a Guid, or Guid.Parse throws. The returned object is never
        /// null, but its Items are whatever the authorization manager returns for that WfClass.
        /// </summary>
        private Prirenor.Metadata.Authorization.Authorization GetAuthorization(string processClassId)
        {
            return new Prirenor.Metadata.Authorization.Authorization { AuthorizationObjectType = AuthorizationObjectType.WfClass, Items = _webAppAuthorizationManager.GetAuthorizationConfigurationId(AuthorizationObjectType.WfClass, Guid.Parse(processClassId)) };
        }

        /// <summary>
        /// Adds the work item and checks only the first result. Its status is compared
        /// case-sensitively with Error, ERROR and Failed, and a match throws with the item's Error
        /// text or a default. Fire-and-forget queues then return null. Otherwise it returns the
        /// polling state that CheckAndMappingResultsRpaBot reads.
        /// </summary>
        private Dictionary<string, string> CreateAAEWorkItem(AaeService rpaService, string token,  Dictionary<string, object> input, Prirenor.Commons.Clients.RPA.AAE.Model.Queue queue, AutomationAnywhereQueueInstance automationAnywhereQueueInstance, bool isFireAndForget)
        {
            var workItemData = rpaService.AddWorkItemToQueue(token, input, queue.Id);

            if (workItemData[0].Status != null)
            {
                if (workItemData[0].Status.Equals("Error") || workItemData[0].Status.Equals("ERROR") || workItemData[0].Status.Equals("Failed"))
                {
                    var errorMessage = workItemData[0].Error ?? "Error creating Queue Workitem";

                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                    throw new ApplicationException(errorMessage);
                }
            }

            if (isFireAndForget)
            {
                return null;
            }

            int workitemId = workItemData[0].Id;
            List<string> queueItemId = new List<string>();
            // queueItemId holds the queue's Id, not the work item's, serialized as a JSON array;
            // queue.Id 17 becomes ["17"]. The work item itself is carried by aaeWorkitemId.
            queueItemId.Add(queue.Id.ToString());

            // retries and initialRetries both start at the instance's Retries; waitTime is its
            // Interval, and transitionGuid is "" when no error transition is set.
            var responseWorkItem = new Dictionary<string, string>
            {
                {"idInstance", automationAnywhereQueueInstance.Id.Value.ToString() },
                {"queueItemId", JsonConvert.SerializeObject(queueItemId)},
                {"aaeWorkitemId", workitemId.ToString()},
                {"rpaProvider", "AAE"},
                { "retries", automationAnywhereQueueInstance.Retries.ToString() },
                { "initialRetries", automationAnywhereQueueInstance.Retries.ToString() },
                { "waitTime", $"{automationAnywhereQueueInstance.Interval}" },
                { "transitionGuid", automationAnywhereQueueInstance.TransitionErrorGuid.HasValue ? $"{automationAnywhereQueueInstance.TransitionErrorGuid.Value}" : "" }
            };

            return responseWorkItem;
        }

        /// <summary>
        /// Deploys the bot with the same three-attempt Unauthorized retry as CreateWorkitem. A null
        /// automation id throws ApplicationException, which is not retried. For tracked bots the
        /// returned state carries rpaProvider, an empty callback entry, the automation id, the
        /// instance id and the transition guid ("" when none).
        /// </summary>
        private Dictionary<string, string> CreateBotDeploy(AaeService rpaService, Dictionary<string, object> input, bool isFireAndForget, AutomationAnywhereBotInstance automationAnywhereBotInstance, ControlRoom controlRoom, int retries = 2)
        {
            try
            {
                var token = _rpaCacheManager.GetToken(rpaService, controlRoom, retries != 2);
                var automationId = rpaService.DeployBot(token, input);

                LogManager.WriteInfo($"Deploy bot. Automation Id: {automationId}");

                if (automationId == null)
                {
                    throw new ApplicationException("Error deploying bot");
                }
                else
                {
                    if (isFireAndForget)
                    {
                        return null;
                    }

                    var responseBotDeploy = new Dictionary<string, string>
                         {
                            { "rpaProvider", "AAE" },
                            { "callback", "" },
                            { "automationId", automationId },
                            {
                                "idInstance",
                                automationAnywhereBotInstance.Id.Value.ToString()
                            },
                            {
                                "transitionGuid",
                                automationAnywhereBotInstance.TransitionErrorGuid.HasValue ?
                                    $"{automationAnywhereBotInstance.TransitionErrorGuid.Value}" : ""
                            }
                        };

                    return responseBotDeploy;
                }
            }
            catch (AaeServiceException aeEx)
            {
                if (aeEx.Status == HttpStatusCode.Unauthorized && retries != 0)
                {
                    return this.CreateBotDeploy(rpaService, input, isFireAndForget, automationAnywhereBotInstance, controlRoom, retries - 1);
                }
                else
                {
                    var errorMessage = "Error executing the RPA Bot deploy: " + aeEx.Message;
                    LogManager.WriteError(errorMessage);
                    // Logged here and rethrown unchanged; ExecuteRpaAutomationAnywhereBotAsync
                    // then decides between transition, mapping or ApplicationException.
                    throw aeEx;
                }
            }
        }

        /// <summary>
        /// Synchronous counterpart of ExecuteAutomationAnywhereQueueAsync. It maps and converts the
        /// inputs, finds the queue with one forced-token retry on Unauthorized, adds the work item
        /// and rejects an error status. It then hands the item to a monitor queue whose Execute
        /// call drives the rest, with ResponseCallback receiving the result.
        /// </summary>
        private void ExecuteAutomationAnywhereQueue(IScopeable scope, Guid? appEntityGuid, ControlRoom automationAnywhereControlRoom, AutomationAnywhereQueue automationAnywhereQueue, AutomationAnywhereQueueInstance automationAnywhereQueueInstance)
        {
            var json = _rpaDataManager.GetJsonDataFromPrirenor(
                   scope,
                   automationAnywhereQueueInstance.InputMapping.Value,
                   string.Empty,
                   appEntityGuid,
                   new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "AutomationAnywhere", automationAnywhereQueueInstance.DisplayName));

            var parsedJson = JsonConvert.DeserializeObject<JToken>(json);
            var parsedInput = parsedJson["Queueinputs"]["inputs"]["input"].Value<JObject>();

            var service = _rpaCacheManager.GetInstanceAaeService(automationAnywhereControlRoom);
            var token = _rpaCacheManager.GetToken(service, automationAnywhereControlRoom);

            Prirenor.Commons.Clients.RPA.AAE.Model.Queue queue;
            try
            {
                queue = service.GetQueueByName(token, automationAnywhereQueue.QueueName);
            }
            catch (AaeServiceException aeEx)
            {
                if (aeEx.Status == HttpStatusCode.Unauthorized)
                {
                    token = _rpaCacheManager.GetToken(service, automationAnywhereControlRoom, true);
                    queue = service.GetQueueByName(token, automationAnywhereQueue.QueueName);
                }
                else
                {
                    throw aeEx;
                }
            }

            // Inputs are converted before the null check on the queue, so a conversion failure is
            // reported even when the queue is missing.
            Dictionary<string, object> inputs = service.ProcessQueueinputs(parsedInput);

            if (queue == null)
            {
                throw new ApplicationException("Queue does not exist in current control room");
            }

            int queueId = queue.Id;
            Prirenor.Commons.Clients.RPA.AAE.Model.WorkItemResult[] workItemData = service.AddWorkItemToQueue(token, inputs, queueId);

            LogManager.WriteInfo("Adding workitem to queue: " + queue.Name + "--- Status: " + workItemData[0].Status);

            if (workItemData[0].Status != null)
            {
                if (workItemData[0].Status.Equals("Error") || workItemData[0].Status.Equals("ERROR") || workItemData[0].Status.Equals("Failed"))
                {
                    throw new ApplicationException(workItemData[0].Error ?? "Error creating Queue Workitem");
                }
            }

            int workitemId = workItemData[0].Id;

            // idWorkItem is passed as 0 because this path has no workflow work item of its own;
            // the monitor reports back through ResponseCallback.
            var responseMonitorQueue = this.BuildResponseMonitorQueue(scope, appEntityGuid, token, automationAnywhereQueueInstance.Id.Value, 0, queueId, workitemId, service);
            responseMonitorQueue.Execute();
        }

        /// <summary>
        /// All three of Server, UserName and Password must be non-empty; the stored password is
        /// decrypted into the ControlRoom.
        /// </summary>
        static ControlRoom BuildDefaultConnection(Prirenor.Metadata.Interop.RPA.AutomationAnywhere.InternalRpaConnection aAEConnection)
        {
            if (string.IsNullOrEmpty(aAEConnection.Server) || string.IsNullOrEmpty(aAEConnection.UserName) || string.IsNullOrEmpty(aAEConnection.Password))
            {
                throw new Exception("Connection data for the current environment is incomplete");
            }

            return new ControlRoom
            {
                BaseAddress = aAEConnection.Server,
                Username = aAEConnection.UserName,
                Password = PrireNor.Commons.Encryption.DecryptString(aAEConnection.Password)
            };
        }

        /// <summary>
        /// Starts from the connection's top-level server, user and decrypted password, then
        /// replaces them entirely with the block for the current environment when that block
        /// exists. Example: in PRODUCTION with a Production block, its values win, and an
        /// incomplete block throws in BuildDefaultConnection rather than falling back.
        /// </summary>
        private ControlRoom BuildConnection(Guid idAutomationAnywhereConnection)
        {
            var configurationData = _rpaCacheManager.GetAutomationAnywhereConnection(idAutomationAnywhereConnection);
            var controlRoom = new ControlRoom()
            {
                BaseAddress = configurationData.Server,
                Username = configurationData.UserName,
                Password = PrireNor.Commons.Encryption.DecryptString(configurationData.Password)
            };

            var environment = _businessEnvironmentService.GetCurrentEnvironment();
            switch (environment.EnvType)
            {
                case EnvironmentType.DEVELOPMENT:
                    if (configurationData.Development != null)
                    {
                        controlRoom = BuildDefaultConnection(configurationData.Development);
                    }
                    break;
                case EnvironmentType.TEST:
                    if (configurationData.Test != null)
                    {
                        controlRoom = BuildDefaultConnection(configurationData.Test);
                    }
                    break;
                case EnvironmentType.PRODUCTION:
                    if (configurationData.Production != null)
                    {
                        controlRoom = BuildDefaultConnection(configurationData.Production);
                    }
                    break;

            }

            return controlRoom;
        }

        /// <summary>
        /// Configures the monitor for one queue work item with the current token and service. A
        /// Retries of 0 in metadata becomes 30 and an Interval of 0 becomes 2, so an unset instance
        /// still polls a bounded number of times.
        /// </summary>
        private RpaAaeResponseMonitorQueue BuildResponseMonitorQueue(IScopeable scope, Guid? appEntityGuid, string token, Guid idProcessInstance, long idWorkItem, int queueId, int workItemId, AaeService aaeService)
        {
            var aaeProcessInstance = _rpaCacheManager.GetAutomationAnywhereQueueInstance(idProcessInstance);
            if (aaeProcessInstance == null)
            {
                throw new ArgumentNullException("AutomationAnywhere ProcessInstance", "Could not find instance of configured process");
            }

            LogManager.WriteInfo("Building monitor queue, base address --- QueueId: " + queueId);

            return new RpaAaeResponseMonitorQueue
            {
                Callback = this.ResponseCallback,
                Scope = scope,
                QueueItemId = queueId,
                WorkItemId = workItemId,
                Service = aaeService,
                AppEntityGuid = appEntityGuid,
                Retries = aaeProcessInstance.Retries == 0 ? 30 : aaeProcessInstance.Retries,
                Interval = aaeProcessInstance.Interval == 0 ? 2 : aaeProcessInstance.Interval,
                Token = token,
                IdProcessInstance = idProcessInstance,
                idWorkItem = idWorkItem
            };
        }


        /// <summary>
        /// Called by the monitor with the final work item. Only the exact statuses "ERROR" and
        /// "Failed" start error handling; any other status leaves the outputs untouched.
        /// </summary>
        private void ResponseCallback(QueueWorkItem response, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            var aaeProcessInstance = _rpaCacheManager.GetAutomationAnywhereQueueInstance(idProcessInstance);
            if (aaeProcessInstance == null)
            {
                throw new ArgumentNullException("AutomationAnywhere ProcessInstance", "Could not find instance of configured process");
            }


            if (response.Status.Equals("ERROR") || response.Status.Equals("Failed"))
            {
                this.MappingBotError(this.GetErrorMessage(response), scope, appEntityGuid, aaeProcessInstance, idWorkItem);
            }
        }

        /// <summary>
        /// Without error mapping it throws a DoTransitionException when a transition guid is set,
        /// or an ApplicationException otherwise. With error mapping it writes bzRpaExternalError
        /// through the queue's output mapping and returns normally.
        /// </summary>
        private void MappingBotError(string errorMessage, IScopeable scope, Guid? appEntityGuid, AutomationAnywhereQueueInstance rpaAaeProcessInstance, long idWorkItem)
        {
            if (!rpaAaeProcessInstance.AllowErrorMapping)
            {
                if (rpaAaeProcessInstance.TransitionErrorGuid.HasValue)
                {
                    throw new DoTransitionException(new List<Guid> { (Guid)rpaAaeProcessInstance.TransitionErrorGuid });
                }
                else
                {
                    throw new ApplicationException($"Error executing the RPA Bot {rpaAaeProcessInstance.DisplayName}. {errorMessage}");
                }
            }

            var outputData = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                "{" +
                    "\"bzRpaExternalError\": {" +
                    "\"errorMessage\":" + JsonConvert.ToString("Error executing the RPA Bot " + rpaAaeProcessInstance.DisplayName + " - " + errorMessage) +
                "}" +
                "}"));

            this.MappingOutputResults(scope, appEntityGuid, rpaAaeProcessInstance.OutputMapping, outputData, rpaAaeProcessInstance.DisplayName);
        }

        /// <summary>
        /// Writes outputs straight into the case entity. An instance without an output mapping is
        /// skipped. appEntityGuid must have a value once a mapping exists, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        private void MappingOutputResults(IScopeable scope, Guid? appEntityGuid, Guid? outputMapping, UiPathOutput<Dictionary<string, object>> outputData, string instanceName)
        {
            if (!outputMapping.HasValue)
            {
                return;
            }

            _rpaDataManager.SetJsonDataToPrirenor(
                scope,
                string.Empty,
                appEntityGuid.Value,
                outputMapping.Value,
                JsonConvert.SerializeObject(outputData),
                new RpaMappingTracer(ExecutionPhase.Outputs, scope.IdCase.ToString(), "AutomationAnywhere", instanceName),
                "");

            // Writes the mapped values to the case history log after SetJsonDataToPrirenor has
            // changed the entity.
            var rpaHistoryLog = scope.getBaseEntity(true).getHistoryLog();
            scope.getBaseEntity(true).applyChanges(rpaHistoryLog);
        }

        /// <summary>
        /// Callback variant that returns the mapped values as an XmlNode for DoWorkItemById instead
        /// of writing them; it returns null when there is no output mapping.
        /// </summary>
        private XmlNode MappingOutputResultsCallback(IScopeable scope, Guid? appEntityGuid, Guid? outputMapping, AaeBotOutput<Dictionary<string, object>> outputData, string instanceName)
        {
            if (!outputMapping.HasValue)
            {
                return null;
            }

            return _rpaDataManager.GenerateXmlNode(
                scope,
                string.Empty,
                appEntityGuid.Value,
                outputMapping.Value,
                JsonConvert.SerializeObject(outputData),
                new RpaMappingTracer(ExecutionPhase.Outputs, scope.IdCase.ToString(), "AutomationAnywhere", instanceName),
                "");
        }

        /// <summary>
        /// Non-throwing form used by the polling step: it returns "Error" when mapping is not
        /// allowed, and "Successful" after writing the error through the output mapping.
        /// </summary>
        private string MappingBotErrorWithoutException(string errorMessage, IScopeable scope, Guid? appEntityGuid, AutomationAnywhereQueueInstance rpaAaeProcessInstance)
        {
            if (!rpaAaeProcessInstance.AllowErrorMapping)
            {
                return "Error";
            }

            var outputData = BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                "{" +
                    "\"bzRpaExternalError\": {" +
                    "\"errorMessage\":" + JsonConvert.ToString("Error executing the RPA Bot " + rpaAaeProcessInstance.DisplayName + "-" + errorMessage) +
                "}" +
                "}"));

            this.MappingOutputResults(scope, appEntityGuid, rpaAaeProcessInstance.OutputMapping, outputData, rpaAaeProcessInstance.DisplayName);

            return "Successful";
        }

        /// <summary>
        /// Wraps queue results as Queueoutputs.Outputs.Output, the shape the queue instances'
        /// output mappings read.
        /// </summary>
        private UiPathOutput<Dictionary<string, object>> BuildOutputResponse( Dictionary<string, object> response)
        {
            return new UiPathOutput<Dictionary<string, object>>
            {
                Queueoutputs = new Queueoutputs<Dictionary<string, object>>
                {
                    Outputs = new Prirenor.DataServices.Rpa.UiPath.Outputs<Dictionary<string, object>>
                    {
                        Output = response
                    }
                }
            };
        }

        /// <summary>
        /// Wraps bot results as Botoutputs.Outputs.Output, the shape used for bot-instance mappings
        /// in callbacks.
        /// </summary>
        private AaeBotOutput<Dictionary<string, object>> BuildBotOutputResponse(Dictionary<string, object> response)
        {
            return new AaeBotOutput<Dictionary<string, object>>
            {
                Botoutputs = new Botoutputs<Dictionary<string, object>>
                {
                    Outputs = new Prirenor.DataServices.Rpa.AutomationAnywhere.Outputs<Dictionary<string, object>>
                    {
                        Output = response
                    }
                }
            };
        }

        /// <summary>
        /// Returns "RPA Error" when the work item has no Error text; otherwise returns "Error: "
        /// followed by that text.
        /// </summary>
        private string GetErrorMessage(Prirenor.Commons.Clients.RPA.AAE.Model.QueueWorkItem queueWorkItemData)
        {
            var errorMessage = "RPA Error";

            if (queueWorkItemData.Error == null)
            {
                return errorMessage;
            }

            errorMessage = $"Error: {queueWorkItemData.Error}";

            return errorMessage;
        }
    }
}
