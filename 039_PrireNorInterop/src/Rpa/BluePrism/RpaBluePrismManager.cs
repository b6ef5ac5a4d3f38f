/*
 * Runs Blue Prism processes as RPA bot steps. The RPA cache supplies the configured process
 * instance, process and connection. The connection block for the current business environment is
 * chosen and its password decrypted. A SOAP envelope is built from the mapped case data, the
 * process is invoked, and the XML reply is mapped back to the case as JSON. The synchronous and
 * asynchronous entry points share this path through two near-identical private methods, which
 * differ in fire-and-forget handling and in how BotError routes failures. BotError either writes a
 * fixed error payload through the output mapping or follows the configured error transition; with
 * neither configured, an ApplicationException is thrown.
 */
namespace PrireNor.Interop.Rpa.BluePrism
{
    using Prirenor.Commons.Clients;
    using Prirenor.DataServices;
    using Prirenor.DataServices.Rpa.UiPath;
    using Prirenor.DataServices.Rpa;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Diagnostics;
    using PrireNor.EntityManager;
    using Prirenor.Metadata.Cache;
    using Prirenor.Metadata.Configuration;
    using Prirenor.Metadata.Interfaces;
    using Prirenor.Metadata.RPA.BluePrism;
    using Prirenor.Trace;
    using Prirenor.UtilCommon.Logger.EventLogCore;
    using PrireNor.Authentication.Service;
    using PrireNor.Commons;
    using PrireNor.Commons.CryptographyServices;
    using PrireNor.Configuration;
    using PrireNor.Defs;
    using PrireNor.Defs.BAEnvironment;
    using PrireNor.EntityManager;
    using PrireNor.Interop.InterfaceConnectors;
    using PrireNor.Interop.InterfaceConnectors.Model;
    using PrireNor.Interop.Rpa.Logger;
    using PrireNor.Interop.Utils;
    using PrireNor.Organization;
    using PrireNor.PAL;
    using PrireNor.Web.Interfaces.ProcessEngine.Models;
    using PrireNor.Web.Interfaces.Rpa.Model;
    using PrireNor.Web.Interfaces.WorkflowEngine;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using PrireNor.Web.Interfaces;
    using PrireNor.Web.Interfaces.ProcessEngine;
    using System.Linq;
    using System.Security;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Registered as a singleton, so one instance, together with the RPACacheManager it builds in
    /// the constructor, serves every bot call.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class RpaBluePrismManager : IRpaManager
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IRpaDataManager _rpaDataManager;
        private readonly IBluePrismProcessInvokatorManager _bluePrismProcessInvokatorManager;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IProxyUtil _proxyUtil;

        // Locking object
        private object _bluePrismLockingObject = new object();
        private readonly RPACacheManager _rpaCacheManager;
        private readonly Tracer _trace;
        private IRpaLog LogManager;
        public RpaBluePrismManager(IRpaDataManager rpaDataManager, IMetadataManager metadataManager,
                                   IBluePrismProcessInvokatorManager bluePrismProcessInvokatorManager,
                                   IBusinessEnvironmentService businessEnvironmentService,
                                   IAuthenticationService authenticationService, ICacheManager cacheManager,
                                   IPasswordCryptographyService passwordCryptographyService,
                                   IProxyUtil proxyUtil)
        {
            _rpaDataManager = rpaDataManager;
            _metadataManager = metadataManager;
            _bluePrismProcessInvokatorManager = bluePrismProcessInvokatorManager;
            _businessEnvironmentService = businessEnvironmentService;
            _authenticationService = authenticationService;
            _proxyUtil = proxyUtil;
            // The cache manager is created here rather than injected, from the shared cache,
            // metadata manager and proxy helper. It is the only source of process instances,
            // processes and connections in this class.
            _rpaCacheManager = new RPACacheManager(cacheManager, metadataManager, proxyUtil);
            _trace = TraceManager.GetTrace(PrireNorTraces.Rpa);
            // Log lines from this class are written under the BluePrism source name on the Rpa
            // trace.
            LogManager = new RpaLogManager("BluePrism", TraceManager.GetTrace(PrireNorTraces.Rpa));
        }

        /// <summary>
        /// Synchronous entry point: isAsync is false, so a configured error transition reaches the
        /// caller as a DoTransitionException instead of being scheduled.
        /// </summary>
        public void ExecuteRpaBot(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            this.ExecuteBluePrismRpaBot(scope, appEntityGuid, idProcessInstance, false, idWorkItem);
        }

        /// <summary>
        /// Runs the asynchronous path with isAsync true and returns its null result on success or
        /// on a mapped error; other failures propagate as exceptions.
        /// </summary>
        public Dictionary<string, string> ExecuteRpaBotAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, Dictionary<string, string> stepCode)
        {
            return this.ExecuteBluePrismRpaBotAsync(scope, appEntityGuid, idProcessInstance, true, idWorkItem);
        }

        public ResponseRpaCheck CheckAndMappingResultsRpaBot(Dictionary<string, string> stepCode, IScopeable scope, Guid? appEntityGuid)
        {
            ResponseRpaCheck outputResult = new ResponseRpaCheck();

            // stepCode must contain idInstance as a Guid string and workItemId as a number. A
            // missing key or a malformed value throws before any bot work starts.
            var callbackResult = ExecuteBluePrismRpaBotAsync(scope, appEntityGuid, new Guid(stepCode["idInstance"]), true, Convert.ToInt64(stepCode["workItemId"]));

            // A null result covers both a normal run and an error written through the output
            // mapping; transition and unhandled failures leave this method as exceptions.
            if (callbackResult == null)
            {
                outputResult.Status = "Successful";
            }
            else
            {
                outputResult.Status = "Error";
            }

            // For example, a null result gives the message "BluePrism - Successful".
            outputResult.RpaMessage = "BluePrism - " + outputResult.Status;

            return outputResult;
        }

        public void MappingResults(IScopeable scope, Guid? appEntityGuid, Guid ProcessInstanceId, string queueItemId, string jobId)
        {
            throw new NotImplementedException();
        }

        public void ProcessCallback(ICredential credentials, IScopeable scope, Dictionary<string, object> processInfo, Dictionary<string, object> payload)
        {
        }

        /// <summary>
        /// Asynchronous variant of the bot run. Fire-and-forget processes are invoked inline on
        /// this thread, and BotError is called with isAsync true, so an error transition is handed
        /// to the workflow scheduler for idWorkitem.
        /// </summary>
        private Dictionary<string, string> ExecuteBluePrismRpaBotAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, bool isAsync, long idWorkitem)
        {
            try
            {
                // The process instance links the step to its Blue Prism process and to its input
                // and output mappings. If it is missing, an exception is raised, which the catch
                // below handles.
                BluePrismProcessInstance rpaBackground = this._rpaCacheManager.GetBluePrismProcessInstance(idProcessInstance);
                if (rpaBackground == null)
                {
                    throw new ArgumentNullException("BluePrism ProcessInstance", "Could not find instance of configured process");
                }

                // The process record's ParentId points to its connection. Its EndPoint is used
                // below both as the SOAP operation name and as the reply element to look for.
                var rpaUiPathProcess = this._rpaCacheManager.GetBluePrismProcess(rpaBackground.BluePrismProcess.Value);
                var connection = this._rpaCacheManager.GetBluePrismConnection(rpaUiPathProcess.ParentId.Value);

                BluePrismConnection connectionFinal = this.GetEnvironmentConnection(connection);
                // GetEnvironmentConnection returns a new object, so decrypting its password in
                // place leaves the cached connection's stored password untouched.
                connectionFinal.Password = Encryption.DecryptString(connectionFinal.Password);

                // With an empty InputStructure the bot is not invoked at all and no history is
                // applied, yet the method still returns null as if it had succeeded.
                if (!string.IsNullOrEmpty(rpaUiPathProcess.InputStructure))
                {
                    LogManager.WriteInfo("[CaseID]: " + scope.IdCase + " -> Getting data from Prirenor");

                    // Get input data from BPM and send it to the RPA server
                    string inputContent = this._rpaDataManager.GetJsonDataFromPrirenor(scope, rpaBackground.InputMapping.Value, string.Empty, appEntityGuid, new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "BluePrism", rpaBackground.DisplayName));

                    string nameProcess = rpaUiPathProcess.EndPoint;

                    // The mapped JSON is expected to carry Queueinputs.inputs.input;
                    // GenerateXsdmodelBluePrismBody builds the envelope from it.
                    string bodyForBluePrism = this.GenerateXsdmodelBluePrismBody(inputContent, nameProcess);
                    // Fire-and-forget processes are invoked but their reply is not mapped back.
                    // Other processes go through ExecuteBluePrismBot, which maps the reply to the
                    // outputs.
                    if (rpaUiPathProcess.IsFireAndForget)
                    {
                        LogManager.WriteInfo("[CaseID]: " + scope.IdCase + " -> Executing bot as fire and forget");
                        this.ExecuteBluePrismProcess(connectionFinal, bodyForBluePrism, nameProcess, idProcessInstance);
                    }
                    else
                    {
                        this.ExecuteBluePrismBot(scope, appEntityGuid, idProcessInstance, connectionFinal, bodyForBluePrism, nameProcess, rpaBackground);
                    }

                    // The base entity's history log is read and applied only after the invoke, and
                    // for non fire-and-forget processes after the output mapping, has finished.
                    var change = scope.getBaseEntity(true).getHistoryLog();
                    scope.getBaseEntity(true).applyChanges(change);
                }

                return null;
            }
            catch (Exception ex)
            {
                // The instance and process are looked up again because the try block's locals are
                // out of scope here; BotError needs both to choose between error mapping and a
                // transition.
                BluePrismProcessInstance rpaBackground = this._rpaCacheManager.GetBluePrismProcessInstance(idProcessInstance);

                var rpaUiPathProcess = this._rpaCacheManager.GetBluePrismProcess(rpaBackground.BluePrismProcess.Value);
                LogManager.WriteError("Error executing the Blue Prism Bot " + ex);

                // A true result means the fixed error payload was written to the outputs, so the
                // step ends normally; a transition leaves through the exception BotError throws.
                if (this.BotError(scope, appEntityGuid, rpaUiPathProcess, rpaBackground, isAsync, idWorkitem))
                {
                    return null;
                }

                // Unhandled failures are written to the event log with the message and stack trace
                // of the exception and of its first inner exception. They are then rethrown
                // wrapped in an ApplicationException.
                string message = "Error executing the Blue Prism Bot Details: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? "" : ex.InnerException.Message + ex.InnerException.StackTrace);

                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
                throw new ApplicationException(string.Format("{0}. {1}", message, ex), ex);
            }
        }

        /// <summary>
        /// Synchronous variant used by ExecuteRpaBot. An error transition is raised as
        /// DoTransitionException rather than scheduled.
        /// </summary>
        private void ExecuteBluePrismRpaBot(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, bool isAsync, long idWorkitem)
        {
            try
            {
                BluePrismProcessInstance rpaBackground = this._rpaCacheManager.GetBluePrismProcessInstance(idProcessInstance);
                if (rpaBackground == null)
                {
                    throw new ArgumentNullException("RPA Bot");
                }

                var rpaUiPathProcess = this._rpaCacheManager.GetBluePrismProcess(rpaBackground.BluePrismProcess.Value);
                var connection = this._rpaCacheManager.GetBluePrismConnection(rpaUiPathProcess.ParentId.Value);

                BluePrismConnection bluePrismConnectionEnvironment = this.GetEnvironmentConnection(connection);
                bluePrismConnectionEnvironment.Password = Encryption.DecryptString(bluePrismConnectionEnvironment.Password);

                if (!string.IsNullOrEmpty(rpaUiPathProcess.InputStructure))
                {
                    // Get input data from BPM and send it to the RPA server
                    string inputContent = this._rpaDataManager.GetJsonDataFromPrirenor(scope, rpaBackground.InputMapping.Value, string.Empty, appEntityGuid, new RpaMappingTracer(ExecutionPhase.Inputs, scope.IdCase.ToString(), "BluePrism", rpaBackground.DisplayName));

                    string nameProcess = rpaUiPathProcess.EndPoint;

                    string bodyForBluePrism = this.GenerateXsdmodelBluePrismBody(inputContent, nameProcess);

                    if (rpaUiPathProcess.IsFireAndForget)
                    {
                        // Task.Run returns at once and the task is not awaited, so the reply and
                        // any exception from a fire-and-forget invoke never reach the catch below.
                        Task.Run(() =>
                        {
                            return this.ExecuteBluePrismProcess(bluePrismConnectionEnvironment, bodyForBluePrism, nameProcess, idProcessInstance);
                        });
                    }
                    else
                    {
                        this.ExecuteBluePrismBot(scope, appEntityGuid, idProcessInstance, bluePrismConnectionEnvironment, bodyForBluePrism, nameProcess, rpaBackground);
                    }

                    var change = scope.getBaseEntity(true).getHistoryLog();
                    scope.getBaseEntity(true).applyChanges(change);
                }
            }
            catch (Exception ex)
            {
                BluePrismProcessInstance rpaBackground = this._rpaCacheManager.GetBluePrismProcessInstance(idProcessInstance);
                var rpaUiPathProcess = this._rpaCacheManager.GetBluePrismProcess(rpaBackground.BluePrismProcess.Value);

                // A true result from BotError (error mapped) simply ends the method. Only failures
                // with neither mapping nor transition are logged and rethrown as
                // ApplicationException.
                if (!this.BotError(scope, appEntityGuid, rpaUiPathProcess, rpaBackground, isAsync, idWorkitem))
                {
                    LogManager.WriteError(ex.Message);

                    string generalMessage = "Error executing the Blue Prism Bot";

                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(string.Format("{0} : {1}", generalMessage, ex.ToString()));

                    throw new ApplicationException(string.Format("{0}. {1}", generalMessage, ex), ex);
                }
            }
        }

        /// <summary>
        /// Runs the process and waits for its reply, which ExecuteBluePrismProcess has already
        /// turned into a JSON object string (or the fixed error object for a non-XML reply). It
        /// then writes that reply through the instance's output mapping; appEntityGuid must have a
        /// value.
        /// </summary>
        private void ExecuteBluePrismBot(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, BluePrismConnection bluePrismConnectionEnvironment, string body, string nameProcess, BluePrismProcessInstance processInstance)
        {
            var response = this.ExecuteBluePrismProcess(bluePrismConnectionEnvironment, body, nameProcess, idProcessInstance);
            var outputRPA = this.BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(response));

            LogManager.WriteInfo("[CaseID]: " + scope.IdCase + " -> Setting json data to Prirenor");

            this._rpaDataManager.SetJsonDataToPrirenor(scope, string.Empty, appEntityGuid.Value, processInstance.OutputMapping.Value, JsonConvert.SerializeObject(outputRPA), new RpaMappingTracer(ExecutionPhase.Outputs, scope.IdCase.ToString(), "BluePrism", processInstance.DisplayName), "");
            LogManager.WriteInfo("[CaseID]: " + scope.IdCase + " -> Robot Execution finished");
        }

        /// <summary>
        /// Wraps the reply dictionary in the Queueoutputs, Outputs and Output envelope of the
        /// UiPath output types. This is the shape handed to SetJsonDataToPrirenor for both normal
        /// and error outputs.
        /// </summary>
        private UiPathOutput<Dictionary<string, object>> BuildOutputResponse(Dictionary<string, object> response)
        {
            return new UiPathOutput<Dictionary<string, object>>()
            {
                Queueoutputs = new Queueoutputs<Dictionary<string, object>>()
                {
                    Outputs = new Outputs<Dictionary<string, object>>()
                    {
                        Output = response
                    }
                }
            };
        }

        /// <summary>
        /// Managment of the logic for what happens when a bot fails.
        /// The error is either mapped to the outputs or routed through the error transition.
        /// </summary>
        /// <returns>True when the error was mapped to the outputs.</returns>
        private bool BotError(IScopeable scope, Guid? appEntityGuid, BluePrismProcess rpaBluePrismProcess, BluePrismProcessInstance bluePrismProcessInstance, bool isAsync, long idWorkitem)
        {
            //error mapping
            if (bluePrismProcessInstance.AllowErrorMapping)
            {
                // Error mapping takes precedence over the transition when both are set. The
                // outputs receive bzRpaExternalError with a fixed message, whatever the actual
                // exception was.
                var errorOutputRPA = this.BuildOutputResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>("{ \"bzRpaExternalError\": { \"errorMessage\": \"BluePrism Bad Format Output\"}}"));
                this._rpaDataManager.SetJsonDataToPrirenor(scope, string.Empty, appEntityGuid.Value, bluePrismProcessInstance.OutputMapping.Value, JsonConvert.SerializeObject(errorOutputRPA), new RpaMappingTracer(ExecutionPhase.Outputs, scope.IdCase.ToString(), "BluePrism", bluePrismProcessInstance.DisplayName), "");

                var change = scope.getBaseEntity(true).getHistoryLog();
                scope.getBaseEntity(true).applyChanges(change);
                return true;
            }
            else if (bluePrismProcessInstance.TransitionErrorGuid.HasValue)
            {
                //transition error

                List<Guid> transition = new List<Guid>();
                transition.Add(bluePrismProcessInstance.TransitionErrorGuid.Value);
                // Synchronous callers get the transition list in a DoTransitionException.
                // Asynchronous runs ask the scheduler, with scheduler credentials, to complete
                // idWorkitem on the error transition, then throw TransitionAlreadyMadeException to
                // report that the transition was already requested.
                if (!isAsync)
                {
                    throw new DoTransitionException(transition);
                }
                else
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service.DoWorkItemByIdWithErrorTransition(RPAUtils.GetSchedulerCredentials(), scope.IdCase, idWorkitem.ToString(), transition[0].ToString());
                    throw new TransitionAlreadyMadeException();
                }
            }

            // False only when neither error mapping nor an error transition is configured; callers
            // then log and throw.
            return false;
        }

        /// <summary>
        /// Starts from a copy of the base connection. For TEST, DEVELOPMENT or PRODUCTION, it
        /// replaces that copy with the matching environment block when the block exists; other
        /// environment types, or a missing block, keep the base values. Example: in TEST with no
        /// Test block, the base server and credentials are used.
        /// </summary>
        private BluePrismConnection GetEnvironmentConnection(BluePrismConnection bluePrismConnection)
        {
            BluePrismConnection bluePrismConnectionEnvironment = new BluePrismConnection();

            bluePrismConnectionEnvironment = BuildDefaultConnection(bluePrismConnection);

            switch (this._businessEnvironmentService.GetCurrentEnvironment().EnvType)
            {
                case EnvironmentType.TEST:
                    if (bluePrismConnection.Test != null)
                    {
                        bluePrismConnectionEnvironment = this.BuildConnectionByEnvironment(bluePrismConnection.Test);
                    }

                    break;

                case EnvironmentType.DEVELOPMENT:
                    if (bluePrismConnection.Development != null)
                    {
                        bluePrismConnectionEnvironment = this.BuildConnectionByEnvironment(bluePrismConnection.Development);
                    }

                    break;

                case EnvironmentType.PRODUCTION:
                    if (bluePrismConnection.Production != null)
                    {
                        bluePrismConnectionEnvironment = this.BuildConnectionByEnvironment(bluePrismConnection.Production);
                    }

                    break;
            }

            return bluePrismConnectionEnvironment;
        }

        /// <summary>
        /// Copies only server, display name, user and password. The password is still encrypted
        /// here and is decrypted by the caller.
        /// </summary>
        private BluePrismConnection BuildConnectionByEnvironment(InternalBluePrismConnection connection)
        {
            var connectionObject = new BluePrismConnection()
            {
                Password = connection.Password,
                Server = connection.Server,
                DisplayName = connection.DisplayName,
                UserNameOrEmailAddress = connection.UserNameOrEmailAddress
            };
            return connectionObject;
        }

        private static BluePrismConnection BuildDefaultConnection(BluePrismConnection bluePrismConnection)
        {
            return new BluePrismConnection()
            {
                DisplayName = bluePrismConnection.DisplayName,
                Password = bluePrismConnection.Password,
                Server = bluePrismConnection.Server,
                UserNameOrEmailAddress = bluePrismConnection.UserNameOrEmailAddress
            };
        }

        /// <summary>
        /// Invokes the process through the proxy from IProxyUtil and returns a JSON string. This is
        /// either the reply's output element converted by ConvertResponseToJson, or the fixed
        /// bzRpaExternalError object when the reply is not XML and error mapping is allowed.
        /// </summary>
        private string ExecuteBluePrismProcess(BluePrismConnection bluePrismConnection, string body, string process, Guid idProcessInstance)
        {
            string resultJson;
            try
            {
                string result = this._bluePrismProcessInvokatorManager.Invoke(bluePrismConnection, body, process, this._proxyUtil.GetWebProxy());

                // IsValidadContentTypeVSContent returns true only for a non-XML reply on an
                // instance that allows error mapping, so false is the normal path; its other
                // outcomes are exceptions.
                if (!IsValidadContentTypeVSContent("text/xml", result, idProcessInstance))
                {
                    resultJson = ConvertResponseToJson(result, process);
                }
                else
                {
                    resultJson = "{ \"bzRpaExternalError\": { \"errorMessage\": \"BluePrism Bad Format Output\"}}";
                }
            }
            catch (Exception e)
            {
                LogManager.WriteError(e.Message);
                // Exceptions are logged and rethrown to the outer catch in the calling method,
                // where BotError decides the outcome. A DoTransitionException raised by the
                // content check is handled there like any other failure.
                throw e;
            }

            return resultJson;
        }

        /// <summary>
        /// Since isXMLContent is always given "text/xml" here, the test reduces to whether the
        /// trimmed reply starts with '&lt;'. For a non-XML reply the instance settings decide:
        /// error mapping returns true, an error transition throws DoTransitionException, and
        /// otherwise the failure is logged and thrown.
        /// </summary>
        private bool IsValidadContentTypeVSContent(string Contenttype, string response, Guid idProcessInstance)
        {
            if (this.isXMLContent(Contenttype) && !response.Trim().StartsWith("<"))
            {
                BluePrismProcessInstance rpaBackground = this._rpaCacheManager.GetBluePrismProcessInstance(idProcessInstance);

                if (rpaBackground.AllowErrorMapping)
                {
                    return true;
                }

                if (rpaBackground.TransitionErrorGuid.HasValue)
                {
                    throw new DoTransitionException(new List<Guid>() { rpaBackground.TransitionErrorGuid.Value });
                }
                string errorMessage = "The ContentType \"" + Contenttype.Trim() + "\" expect a XML content in the response.";
                LogManager.WriteError(errorMessage);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
                throw new ApplicationException("The content type (" + Contenttype.Trim() + ") of the interface response is different from the expected one. " + errorMessage);
            }
            return false;
        }

        private bool isXMLContent(string contentType)
        {
            // Matches the two XML media types exactly, or any value containing XML in any letter
            // case, such as application/soap+xml.
            return contentType.Trim().Equals("application/xml") || contentType.Trim().Equals("text/xml") || contentType.Trim().ToUpper().Contains(@"XML");
        }

        private string GetInput(string data)
        {
            JObject json = JObject.Parse(data);

            // Returns the JSON text at Queueinputs.inputs.input, the object whose properties
            // become the SOAP parameters.
            return json["Queueinputs"]["inputs"]["input"].ToString();
        }

        /// <summary>
        /// Builds the SOAP request: the envelope declares urn:blueprism:webservice:{process}, and
        /// the body holds one urn:{process} element containing the parameters. Example: process
        /// Invoice with no queue inputs yields a body of &lt;urn:Invoice/&gt;.
        /// </summary>
        private string GenerateXsdmodelBluePrismBody(string json, string process)
        {
            StringBuilder sourceXMLMessage = new StringBuilder("");
            StringBuilder bodyContent = new StringBuilder("");

            if (this.HasQueueInputs(json))
            {
                string data = this.GetInput(json);

                string elementsXsd = this.GetElementsInXsdFormat(data);

                bodyContent.AppendFormat("<urn:{0} soapenv:encodingStyle = \"http://schemas.xmlsoap.org/soap/encoding/\" >{1} </urn:{0}>", process, elementsXsd);

                sourceXMLMessage.AppendFormat("<soapenv:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:urn=\"urn:blueprism:webservice:{0}\"><soapenv:Header/> <soapenv:Body>{1}</soapenv:Body></soapenv:Envelope>", process, bodyContent);
            }
            else
            {
                sourceXMLMessage.AppendFormat("<soapenv:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:urn=\"urn:blueprism:webservice:{0}\"><soapenv:Header/> <soapenv:Body><urn:{0}/></soapenv:Body></soapenv:Envelope>", process);
            }
            return sourceXMLMessage.ToString();
        }

        private bool HasQueueInputs(string data)
        {
            JToken jtoken = JsonConvert.DeserializeObject<JToken>(data);

            // Any child under Queueinputs counts, so only an empty Queueinputs object leads to the
            // parameterless envelope.
            return jtoken["Queueinputs"].Children().Count() != 0;
        }

        /// <summary>
        /// Turns each top-level property into an element named after its key. Values whose text is
        /// a JSON array become one &lt;row&gt; per object. Within a row, text that parses as a
        /// number is written as a double, then text that parses as a date as an ISO string, and
        /// anything else as XML-escaped text.
        /// </summary>
        private string GetElementsInXsdFormat(string json)
        {
            string result = "";

            Dictionary<string, object> mappingValues = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

            foreach (KeyValuePair<string, object> mappingValue in mappingValues)
            {
                string element = mappingValue.Key;

                // Example: {"Items":[{"Qty":"3","Name":"a&b"}]} becomes <Items>
                // <row><Qty>3</Qty><Name>a&amp;b</Name></row></Items>; array items that are not
                // objects are skipped.
                if (mappingValue.Value.ToString().StartsWith(@"[") && mappingValue.Value.ToString().EndsWith(@"]"))
                {
                    var complexElement = JArray.Parse(mappingValue.Value.ToString());
                    string rowsToMap = "";
                    foreach (JObject content in complexElement.Children<JObject>())
                    {
                        string row = "";
                        foreach (JProperty attribute in content.Properties())
                        {
                            double doubleValue;
                            DateTime datetimeValue;
                            if (double.TryParse(attribute.Value.ToString(), out doubleValue))
                            {
                                string type = String.Format("<{0}>{1}</{2}>", attribute.Name, doubleValue, attribute.Name);
                                row += type;
                            }
                            else if (DateTime.TryParse(attribute.Value.ToString(), out datetimeValue))
                            {
                                // The 'Z' is literal text: the parsed time is formatted as is, not
                                // converted to UTC.
                                string iso8601 = datetimeValue.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
                                string type = "<" + attribute.Name + ">" + iso8601 + "</" + attribute.Name + ">";
                                row += type;
                            }
                            else
                            {
                                string type = String.Format("<{0}>{1}</{2}>", attribute.Name, EscapeXmlText(attribute.Value), attribute.Name);
                                row += type;
                            }
                        }
                        string rowToMap = "<row>" + row + "</row>";
                        rowsToMap += rowToMap;
                    }
                    string rowsData = rowsToMap;

                    string elementTag = "<" + element + "> " + rowsData + "</" + element + ">";
                    result += elementTag;
                }
                else
                {
                    // Json.NET deserializes whole numbers as long, so only fractional numbers take
                    // this branch; integers and booleans fall through to the escaped text branch.
                    if (mappingValue.Value.GetType().Equals(typeof(double)))
                    {
                        string typeValue = String.Format("<{0}>{1}</{2}>", element, mappingValue.Value, element);
                        result += typeValue;
                    }
                    else if (mappingValue.Value.GetType().Equals(typeof(DateTime)))
                    {
                        // Json.NET's default date handling turns ISO-like date strings into
                        // DateTime values, which is how a value reaches this branch.
                        DateTime dateTimeValue = (DateTime)mappingValue.Value;
                        string iso8601 = dateTimeValue.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
                        string typeValue = "<" + element + ">" + iso8601 + "</" + element + ">";
                        result += typeValue;
                    }
                    else
                    {
                        string element2Result = String.Format("<{0}>{1}</{2}>", element, EscapeXmlText(mappingValue.Value), element);
                        result += element2Result;
                    }
                }
            }
            return result;
        }

        private string GetRowElementsInXsdFormat(string json)
        {
            string result = "";
            Dictionary<string, object> mappingValues = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

            foreach (KeyValuePair<string, object> mappingValue in mappingValues)
            {
                // Each property becomes its own <row> wrapping a single escaped element, so
                // {"A":1,"B":"x"} gives <row><A>1</A></row><row><B>x</B></row>.
                string element = String.Format("<row><{0}>{1}</{2}></row>", mappingValue.Key, EscapeXmlText(mappingValue.Value), mappingValue.Key);

                result += element;
            }

            return result;
        }

        private static string EscapeXmlText(object value)
        {
            // SecurityElement.Escape replaces the five XML special characters; a null value
            // becomes an empty element body.
            return value == null ? string.Empty : SecurityElement.Escape(value.ToString());
        }

        private string ConvertResponseToJson(string xsdResponse, string endPoint)
        {
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, external entities and DTD references in the reply are not fetched.
            xdoc.XmlResolver = null;
            xdoc.LoadXml(xsdResponse);

            // Looks for the element named after the endpoint, then for the endpoint name plus
            // "Response". If neither exists with children, the reply maps to an empty object "{}".
            XmlNode producesXsd = xdoc.GetElementsByTagName(endPoint)[0];

            if (producesXsd == null || producesXsd.ChildNodes.Count <= 0)
            {
                endPoint = endPoint + "Response";
                producesXsd = xdoc.GetElementsByTagName(endPoint)[0];
                if (producesXsd == null || producesXsd.ChildNodes.Count <= 0)
                {
                    return "{}";
                }
            }

            // Attributes on descendant elements are removed so they do not appear as @-prefixed
            // keys in the JSON; the matched element's own attributes are kept.
            this.EvaluateAndDeleteNodeAttributes(producesXsd);

            Dictionary<string, object> nodesOutput = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeXmlNode(producesXsd));

            LogManager.WriteInfo("Outputs deserialized successfully");

            // SerializeXmlNode wraps the element under its own name, so the first value is its
            // content. Example: <InvoiceResponse><total>5</total></InvoiceResponse> gives
            // {"total":"5"}.
            return nodesOutput.Values.First().ToString();
        }

        private void EvaluateAndDeleteNodeAttributes(XmlNode node)
        {
            foreach (XmlNode nodeChild in node.ChildNodes)
            {
                if (nodeChild.NodeType == XmlNodeType.Element)
                {
                    ((XmlElement)nodeChild).RemoveAllAttributes();
                    this.EvaluateAndDeleteNodeAttributes(nodeChild);
                }
            }
        }
    }
}
