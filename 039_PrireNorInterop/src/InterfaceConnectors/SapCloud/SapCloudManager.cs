/*
 * Runs one SAP cloud action for a case from start to end. It reads the action instance, action and
 * configuration from the cache. It builds the request body through the instance's input mapping
 * and asks the local connector web app whether it is up. Then it posts a request naming a
 * destination to that web app and validates the JSON reply. The reply is wrapped as
 * {action:{outputs:{output:...}}} and stored through the output mapping, after which the case
 * entity's changes are applied. Any failure is logged and then rethrown as an error or as an
 * error-transition exception, or, when error mapping is allowed, written into the output mapping
 * in place of the result.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Prirenor.Metadata.Settings;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Trace;
using System.Diagnostics;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using PrireNor.Defs.BAEnvironment;
using System.Threading.Tasks;
using PrireNor.Interop.Utils;
using PrireNor.Interop.InterfaceConnectors.SapCloud.Cache;
using PrireNor.Interop.Utils.Helper;
using PrireNor.Web.Interfaces.MappingComponent;
using Prirenor.Metadata.Interop.SapCloud;
using PrireNor.PAL.historylog;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.PAL;
using PrireNor.Interop.SapCloud;
using PrireNor.Interop.InterfaceConnectors.Trace;
using Prirenor.Metadata.Configuration.Environment;
using PrireNor.Defs.Traces;
using HttpMethod = Prirenor.Metadata.Interop.SapCloud.HttpMethod;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    /// <summary>
    /// This class manage the SAP CP connector
    /// </summary>
    [
        DefaultInterfaceImplementation(
            LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)

    ]
    internal class SapCloudManager : ISapCloudManager
    {
        readonly ISapCloudDataManager _sapCloudDataManager;
        readonly IEventLogService _eventLogService;
        readonly IBusinessEnvironmentService _businessEnvironmentService;
        readonly ISapCloudCacheManager _sapCloudCacheManager;
        readonly IHttpClientHelper _httpClientHelper;
        readonly ISapCPLogger _sapCPLogger;
        readonly IProxyUtil _proxyUtil;
        /// <summary>
        /// Used only to check whether Info tracing is on before an expensive serialization; the
        /// actual messages go through _sapCPLogger on the same trace category.
        /// </summary>
        readonly Tracer _trace;
        /// <summary>
        /// Read once when the type is first used; the value must end with "/" because endpoint
        /// names such as "sapcloud" and "tools/isServiceUp" are appended directly.
        /// </summary>
        private static readonly string URLWEBAPPCONNECTOR = Prirenor.Settings.CSettingsFactory.Settings["UrlWebAppConnector"] != null ? Convert.ToString(Prirenor.Settings.CSettingsFactory.Settings["UrlWebAppConnector"]) : "http://localhost:16541/connector/";


        /// <summary>
        /// Default constructor
        /// </summary>
        public SapCloudManager(IEventLogService eventLogService, IBusinessEnvironmentService businessEnvironmentService, ISapCloudDataManager sapCloudDataManager,
            ISapCloudCacheManager sapCloudCacheManager, IHttpClientHelper httpClientHelper, IProxyUtil proxyUtil)
        {
            _eventLogService = eventLogService;
            _businessEnvironmentService = businessEnvironmentService;
            _sapCloudDataManager = sapCloudDataManager;
            _sapCloudCacheManager = sapCloudCacheManager;
            _httpClientHelper = httpClientHelper;
            _proxyUtil = proxyUtil;
            _trace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud);
            _sapCPLogger = new SapCPLogger(PrireNorTraces.Connectors_SAPCloud);
        }

        /// <summary>
        /// This method execute the SAP CP connector
        /// </summary>
        /// <param name="scope">Prirenor scope</param>
        /// <param name="appEntityGuid">Guid of the App Entity to use the connector</param>
        /// <param name="idSapCloudInstance">SAP CP Instance Guid</param>
        /// <returns></returns>
        public void ExecuteSapCloudAction(IScopeable scope, Guid? appEntityGuid, Guid idSapCloudInstance)
        {
            ExecuteSapCloudConnector(scope, appEntityGuid, idSapCloudInstance);
        }

        /// <summary>
        /// Execute SAP CP Connector
        /// </summary>
        /// <param name="scope">Prirenor scope</param>
        /// <param name="appEntityGuid">Guid of the App Entity to use the connector</param>
        /// <param name="idSapCloudInstance">SAP Web service Instance Guid</param>
        /// <returns></returns>
        private void ExecuteSapCloudConnector(IScopeable scope, Guid? appEntityGuid, Guid idSapCloudInstance)
        {
            // Instance, action and configuration all come from the cache manager; the action is
            // found through the instance's SapCloudAction id and the configuration through the
            // action's ParentId.
            var sapCPInstance = _sapCloudCacheManager.GetSapCloudInstance(idSapCloudInstance);
            var sapCPAction = _sapCloudCacheManager.GetSapCloudAction(sapCPInstance.SapCloudAction.Value);

            try
            {

                if (sapCPInstance == null)
                {
                    throw new ArgumentNullException("idSapCloudInstance", "Error getting the SAP CP instance");
                }

                var sapCPConfiguration = _sapCloudCacheManager.GetSapCloudConfiguration(sapCPAction.ParentId.Value);

                var sapCPConf = GetSapCloudConf(sapCPConfiguration);

                // The case id becomes the tracer's RadNumber and the instance display name its
                // function, so import traces can be matched to the case.
                string inputData = _sapCloudDataManager.GetJsonDataFromPrirenor(scope, sapCPInstance.InputMapping.Value, string.Empty, appEntityGuid, new SapCloudMappingTracer(SapCloudPhase.Import, scope.IdCase.ToString(), sapCPInstance.DisplayName));

                // Reduces the mapping output to {"d": input}; null comes back when the expected
                // shape is absent.
                var inputs = BuildInputResponse(inputData);

                // The availability probe runs before each call, and a negative answer is turned
                // into an exception so it follows the same error path as a failed request.
                if (IsServiceUp())
                {
                    var response = ExecuteSapCloudConnector(sapCPConfiguration, sapCPAction, sapCPConf, inputs);

                    // The validated connector reply is serialized back to text and rewrapped under
                    // the action name so that the output mapping receives one fixed shape.
                    var responseOutput = BuildOutputResponse(JsonConvert.SerializeObject(response), sapCPAction.Name, sapCPAction.HTTPMethod);

                    MappingOutputResults(scope, appEntityGuid, sapCPInstance, responseOutput);
                }
                else
                {
                    throw new Exception("The  Web App server is not available");
                }

            }
            catch (Exception ex)
            {
                // Every failure in this method is logged first, including failures the next call
                // turns into error mapping or a transition.
                _eventLogService.WriteErrorInEventLog(ex.Message);
                // This call decides the outcome: it throws in two of its cases, and in the
                // error-mapping case it returns normally, so the run ends without an exception.
                ThrowSapCloudException(sapCPInstance, scope, appEntityGuid, ex, sapCPAction.Name);
            }
        }

        /// <summary>
        /// Manage the error in Sap CP connector.
        /// </summary>
        /// <param name="sapCPInstance"></param>
        /// <param name="scope"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="exe"></param>
        /// <param name="nameAction"></param>
        private void ThrowSapCloudException(SapActionInstance sapCPInstance, IScopeable scope, Guid? appEntityGuid, Exception exe, string nameAction)
        {
            // Also reused as the text stored by error mapping, so the stored error keeps this
            // prefix.
            var resultMessage = $"Error executing the SAP CP action . {exe.Message}";

            // In case of sapActionInstance == null, throw a generic error.
            if (sapCPInstance == null)
            {
                throw new ApplicationException(resultMessage, exe);
            }

            // If AllowErrorMapping == false then throw the connector exception that handle the transition error.
            if (!sapCPInstance.AllowErrorMapping)
            {
                if (sapCPInstance.TransitionErrorGuid.HasValue)
                {
                    // Throws a transition exception rather than an error, so a configured error
                    // transition takes precedence over a plain failure when error mapping is off.
                    throw new DoTransitionException(new List<Guid> { sapCPInstance.TransitionErrorGuid.Value });
                }
                throw new ApplicationException(resultMessage, exe);
            }

            // If "AllowErrorMapping" == true then handle the connector error storing the error message in the output json.
            SetOutputError(scope, appEntityGuid, sapCPInstance, resultMessage, nameAction);

        }

        /// <summary>
        /// Write the error message in the json output
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="sapCPInstance"></param>
        /// <param name="message"></param>
        /// <param name="nameAction"></param>
        private void SetOutputError(IScopeable scope, Guid? appEntityGuid, SapActionInstance sapCPInstance, string message, string nameAction)
        {
            var errorText = $"Error executing the SAP CP connector {sapCPInstance.DisplayName}:" + message;
            // JsonConvert.ToString quotes and escapes the text so it can be spliced safely into
            // the JSON literal; the result becomes {"bzExternalError":{"errorMessage":"..."}}
            // under the usual action/outputs/output wrapping.
            var responseOutputError = BuildOutputErrorResponse("{ \"bzExternalError\": { \"errorMessage\":" + JsonConvert.ToString(errorText) + "}}", nameAction);

             // Error output goes through the same output mapping as a successful reply, so that
             // mapping has to handle both shapes.
             MappingOutputResults(scope, appEntityGuid, sapCPInstance, responseOutputError);
 
        }

        /// <summary>
        /// Apply the output of the connectors in the defined mapping
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="sapCPInstance"></param>
        /// <param name="outputData"></param>
        private void MappingOutputResults(IScopeable scope, Guid? appEntityGuid, SapActionInstance sapCPInstance, string outputData)
        {
            // With no output mapping set, nothing is stored and no changes are applied; for the
            // error path this means the error is only in the event log.
            if (!sapCPInstance.OutputMapping.HasValue)
            {
                return;
            }

            // The Export tracer records what is stored, under the same case id as the import
            // traces.
            _sapCloudDataManager.SetJsonDataToPrirenor(scope, string.Empty, appEntityGuid.Value, sapCPInstance.OutputMapping.Value, outputData, new SapCloudMappingTracer(SapCloudPhase.Export, scope.IdCase.ToString(), sapCPInstance.DisplayName), "");

            IHistoryLog log = scope.getBaseEntity(true).getHistoryLog();

            // Changes written by the mapping are applied to the base entity with its history log,
            // and only after SetJsonDataToPrirenor has returned.
            scope.getBaseEntity(true).applyChanges(log);
        }

        /// <summary>
        /// Get the Sap Cloud Configuration
        /// </summary>
        /// <param name="sapCPConfiguration"></param>
        /// <returns></returns>
        private SapCloudConf GetSapCloudConf(SapCloudConfiguration sapCPConfiguration)
        {
            var environment = _businessEnvironmentService.GetCurrentEnvironment().EnvType;

            // The enum name is recased, e.g. "DEVELOPMENT" becomes "Development", and matched to
            // EnvironmentType ignoring case. Enum.Parse throws if no member has that name.
            string environmentName = environment.ToString().Substring(0, 1)
                              + environment.ToString().Substring(1).ToLower();

            // The third argument makes the match ignore case, so the recasing above does not
            // change which member Enum.Parse finds.
            var env = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), environmentName, true);

            var sapCPConf = sapCPConfiguration.Environments[env];

            // A configuration for the current environment that is missing or has an empty
            // Destination stops the run before any data is mapped or sent.
            if (sapCPConf == null || string.IsNullOrEmpty(sapCPConf.Destination))
            {
                throw new Exception($" SAP CP destination in the {environment} environment isn't configured.");
            }
            else
            {
                return sapCPConfiguration.Environments[env];
            }
        }

        /// <summary>
        /// Build input response
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private JObject BuildInputResponse(string response)
        {
            var jsonResponse = JObject.Parse(response);
            // The mapping output must have a first property whose value holds inputs.input; for
            // example {"Root":{"inputs":{"input":{"Id":"42"}}}} becomes {"d":{"Id":"42"}}. The
            // empty fallback {"inputs":{"input":{}}} has no inputs inside its first value, so it
            // yields null.
            if (jsonResponse.First == null || jsonResponse.First.First["inputs"] == null || jsonResponse.First.First["inputs"]["input"] == null)
                return null;
            else
            {
                var d = jsonResponse.First.First["inputs"]["input"];
                var responseNew = JObject.Parse("{}");
                responseNew["d"] = d;
                return responseNew;
            }
        }

        /// <summary>
        /// Build error output response
        /// </summary>
        /// <param name="response"></param>
        /// <param name="nameAction"></param>
        /// <returns></returns>
        private string BuildOutputErrorResponse(string response, string nameAction)
        {
            var responseJson = JObject.Parse(response);
            // The action name is spliced into JSON text as a property name; the placeholder string
            // values are replaced in the next steps.
            var firstNode = JObject.Parse("{\"" + nameAction + "\": \"\"}");
            var outputs = JObject.Parse("{\"outputs\": \"\"}");
            var output = new JObject();

            // For action "Orders" this produces
            // {"Orders":{"outputs":{"output":{"bzExternalError":{...}}}}}.
            output["output"] = responseJson;
            outputs["outputs"] = output;
            firstNode[nameAction] = outputs;

            return JsonConvert.SerializeObject(firstNode);
        }

        /// <summary>
        /// Build output response
        /// </summary>
        /// <param name="response"></param>
        /// <param name="nameAction"></param>
        /// <returns></returns>
        private string BuildOutputResponse(string response, string nameAction, HttpMethod httpMethod)
        {
            var responseJson = JObject.Parse(response);
            // Only the reply's "d" member is kept, and everything else in the connector reply is
            // dropped; if "d" is absent its value is null.
            var d = responseJson.GetValue("d");
            var firstNode = JObject.Parse("{\"" + nameAction + "\": \"\"}");

            var outputs = JObject.Parse("{\"outputs\": \"\"}");

            var output = new JObject();

            // GET nests d once more under the action name, so for "Orders" the result is
            // {"Orders":{"outputs":{"output":{"Orders":d}}}}; other methods give
            // {"Orders":{"outputs":{"output":d}}}.
            if (httpMethod == HttpMethod.GET)
            {
                var nodeAction = JObject.Parse("{\"" + nameAction + "\": \"\"}");
                nodeAction[nameAction] = d;
                output["output"] = nodeAction;
            }
            else
            {
                output["output"] = d;
            }
            outputs["outputs"] = output;
            firstNode[nameAction] = outputs;

            return JsonConvert.SerializeObject(firstNode);
        }

        /// <summary>
        /// Check is the service is up. Call the manager
        /// </summary>
        /// <returns></returns>
        private bool IsServiceUp()
        {
            try
            {
                var URL = $"{URLWEBAPPCONNECTOR}tools/isServiceUp";
                // Task.Run with GetResult blocks the calling thread for up to the three-minute
                // timeout set here.
                var result = Task.Run(() => _httpClientHelper.GetAsync(URL, TimeSpan.FromMinutes(3), new Dictionary<string, string>())).GetAwaiter().GetResult();
                var resultContextReadAsStringAsync = result.Content.ReadAsStringAsync();
                JObject jsonResult = JObject.Parse(resultContextReadAsStringAsync.Result);
                // Both flags must read "true" ignoring case, so a JSON boolean true (which prints
                // as "True") passes. A missing member makes the property path throw, and the catch
                // below reports it.
                return string.Equals(jsonResult["success"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(jsonResult["response"]["outputs"]["output"]["isServiceUp"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase);

            }

            catch (Exception ex)
            {
                // Any failure of the probe, including an unreachable server, becomes an exception
                // here and never a false result.
                throw new Exception($"Request: Error Framework Service - Method: IsServiceUp - SAP CP. {ex}");
            }
        }

        /// <summary>
        /// Call the connector service to execute a SAP CP.
        /// </summary>
        /// <param name="sapCloudConfiguration"></param>
        /// <param name="sapCloudAction"></param>
        /// <param name="sapCloudConf"></param>
        /// <param name="inputs"></param>
        /// <returns></returns>
        public JObject ExecuteSapCloudConnector(SapCloudConfiguration sapCloudConfiguration, SapCloudAction sapCloudAction, SapCloudConf sapCloudConf, JObject inputs)
        {
            try
            {
                if (sapCloudConfiguration == null)
                {
                    throw new Exception("SAP CP configuration object not found");
                }

                // Every value in the post is a string, so the body, proxy and navigation
                // properties are sent as serialized JSON text.
                var postData = BuildOptions(sapCloudConfiguration, sapCloudAction, sapCloudConf, inputs);

                if (_trace.IsLevelEnabled(TraceLevel.Info))
                {
                    // Indented serialization of the whole post runs only when Info is enabled on
                    // this category.
                    _sapCPLogger.TraceInfo($"Post Data: {JsonConvert.SerializeObject(postData, Newtonsoft.Json.Formatting.Indented)}");
                }

                var resultService = Task.Run(() => _httpClientHelper.PostAsync(URLWEBAPPCONNECTOR + "sapcloud", TimeSpan.FromMinutes(3), postData, new Dictionary<string, string>())).GetAwaiter().GetResult();


                // Only 404 is checked explicitly; any other status goes on to parsing, and
                // ValidateResponse then decides from the reply's content.
                if (resultService.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new Exception("SAP CP endpoint not found in connector services.");
                }

                var contentReadAsStringAsync = resultService.Content.ReadAsStringAsync();

                var response = JObject.Parse(contentReadAsStringAsync.Result);

                return ValidateResponse(response, sapCloudAction.HTTPMethod);             
            }
            catch (Exception ex)
            {
                var message = $"Error in ExecuteSapCloudConnector Details: {ex.Message}{ex.StackTrace}{(ex.InnerException == null ? String.Empty : (ex.InnerException.Message + ex.InnerException.StackTrace))}";
                _eventLogService.WriteErrorInEventLog(message);
                _sapCPLogger.TraceError($"Error in ExecuteSapCloudConnector Details: {ex.Message}");

                // Callers see only this message text; the original exception is written to the
                // event log and trace above but is not attached as the inner exception.
                throw new Exception("Something failed getting Sap Cloud entities - Error. " + ex.Message);
            }
        }

        /// <summary>
        /// Build the options to call sapCloud connector.
        /// </summary>
        /// <param name="sapCloudConfiguration"></param>
        /// <param name="sapCloudAction"></param>
        /// <param name="sapCloudConf"></param>
        /// <param name="inputs"></param>
        /// <returns></returns>
        private Dictionary<string, string> BuildOptions(SapCloudConfiguration sapCloudConfiguration, SapCloudAction sapCloudAction, SapCloudConf sapCloudConf, JObject inputs)
        {
            var postData = new Dictionary<string, string>();

            string url = BuildUrl(sapCloudAction, inputs);
            var proxy = _proxyUtil.GetProxy();
            // GET is written as the literal "GET" and every other method uses its enum name as the
            // method string.
            var method = sapCloudAction.HTTPMethod == HttpMethod.GET ? "GET" : sapCloudAction.HTTPMethod.ToString();

            // Build the object to make the request.
            postData.Add("destination", sapCloudConf.Destination);
            // "/dispatcher" is appended directly, so DispatcherUri is expected without a trailing
            // slash.
            postData.Add("dispatcher_url", $"{sapCloudConfiguration.DispatcherUri}/dispatcher");
            postData.Add("action", "ExecuteSAPAction");
            postData.Add("path", url);
            // inputs is {"d":...} from BuildInputResponse, or null, which serializes to "null".
            postData.Add("body", JsonConvert.SerializeObject(inputs));
            postData.Add("method", $"{method}");

            // The proxy is sent only when one exists and is enabled.
            if (proxy != null && proxy.IsEnable)
            {
                postData.Add("proxy", JsonConvert.SerializeObject(proxy));
            }

            var navProperties = GetNavigationProperties(sapCloudAction);

            if (navProperties.Count > 0)
            {
                postData.Add("navProp", JArray.FromObject(navProperties).ToString());
            }

            return postData;
        }

        /// <summary>
        /// Get Navigation Properties
        /// </summary>
        /// <param name="sapCloudAction"></param>
        /// <returns></returns>
        private List<string> GetNavigationProperties(SapCloudAction sapCloudAction)
        {
            var navProperties = new List<string>();

            if (sapCloudAction.HTTPMethod == HttpMethod.POST)
            {
                // Only POST reads the action's JsonStructure; its "structure" object must exist,
                // since its keys are enumerated.
                var jsonKeys = JObject.Parse(sapCloudAction.JsonStructure);

                foreach (var jsonKey in jsonKeys["structure"].ToObject<Dictionary<string, object>>())
                {
                    // Keys containing "NP__" anywhere count as navigation properties; with a
                    // structure {"Id":..,"NP__Items":..} the list is ["NP__Items"], sent as a JSON
                    // array string.
                    if (jsonKey.Key.Contains("NP__"))
                    {
                        navProperties.Add(jsonKey.Key);
                    }
                }
            }

            return navProperties;
        }

        /// <summary>
        /// Validate the response from sapCloud framework connector.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private JObject ValidateResponse(JObject response, HttpMethod httpMethod)
        {
            var body = response.GetValue("body");
            var errorMessage = string.Empty;
            // The rules depend on which members are present, not on their values: with both body
            // and success present, the result is always an error.
            if (body != null)
            {
                var success = response.GetValue("success");

                if (success != null)
                {
                    if (body["error"] != null && body["error"]["message"] != null && body["error"]["message"]["value"] != null)
                    {
                        // The SAP error text is taken from body.error.message.value when the whole
                        // path exists; otherwise a generic message naming the method is used.
                        errorMessage = $" The SAP CP Error Message : {body["error"]["message"]["value"]}.";
                    }
                    else
                    {
                        errorMessage = $"The SAP CP connector failed in '{httpMethod}' operation.";
                    }

                    _eventLogService.WriteErrorInEventLog(JsonConvert.SerializeObject(body, Newtonsoft.Json.Formatting.Indented));

                    throw new Exception(errorMessage);
                }
                else
                {
                    // With a body but no success member, a "message" member in the body marks an
                    // error; a body without one is treated as a successful reply.
                    var jsonMessage = JObject.Parse(JsonConvert.SerializeObject(body)).GetValue("message");
                    if (jsonMessage != null)
                    {
                        if (httpMethod == HttpMethod.POST || httpMethod == HttpMethod.GET)
                        {
                            var message = body["message"].ToString();   
                            // For POST and GET the message may itself be JSON text: "{...}" is
                            // parsed and its error.message.value used, while plain text is used as
                            // it stands.
                            var valMessageError = message.StartsWith("{") && message.EndsWith("}") || message.StartsWith("[") && message.EndsWith("]") 
                                ? JObject.Parse(body["message"].ToString())["error"]["message"]["value"].ToString() : 
                                body["message"].ToString();

                            var statusCode = body["status"].ToString();

                            throw new Exception($" The SAP CP Error Message : {valMessageError} . Status Code: {statusCode}.");
                           
                        }
                        else
                        {
                            // For other methods the message is expected to be an object already
                            // holding error.message.value.
                            throw new Exception($" The SAP CP Error Message : {body["message"]["error"]["message"]["value"]} . Status Code: {body["status"]}.");
                        }
                    }
                }
            }
            else
            {
                var success = response.GetValue("success");
                if (success != null)
                {
                    // Without a body, a success member means the connector framework itself failed
                    // and its errormessage is reported.
                    errorMessage = $" The Connectors framework Message : {response.GetValue("errormessage")}.";
                    throw new Exception(errorMessage);
                }
            }
            // The reply is returned whole, and BuildOutputResponse later takes its "d" member.
            return response;
        }

        /// <summary>
        /// Builds the url with the keys included
        /// </summary>
        /// <param name="sapCloudAction"></param>
        /// <param name="inputs"></param>
        /// <returns></returns>
        private string BuildUrl(SapCloudAction sapCloudAction, JObject inputs)
        {
            // The Uri is built outside the try, so an invalid endpoint throws without the "Error
            // with the keys" wrapping.
            Uri uri = new Uri(sapCloudAction.Endpoint);

            string path = uri.AbsolutePath;

            path = path + sapCloudAction.Name;

            try
            {
                // Key segments are added only for methods other than GET and PATCH; those two use
                // the plain path.
                if (sapCloudAction.HTTPMethod != HttpMethod.GET && sapCloudAction.HTTPMethod != HttpMethod.PATCH)
                {
                    if (inputs != null)
                    {
                        // Key values are read from the input's "d" object by key name, so every
                        // configured key must be present there or the lookup throws.
                        var dataFromInput = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(inputs["d"]));

                        // Only the key names from JsonKeys are used; their values are ignored.
                        var jsonKeys = JsonConvert.DeserializeObject<Dictionary<string, string>>(sapCloudAction.JsonKeys);

                        if (jsonKeys.Count > 0)
                        {
                            path += "(";
                            foreach (var jsonKey in jsonKeys)
                            {
                                // Each key becomes Name='value', for example keys Id and Item with
                                // inputs 42 and 10 give "(Id='42',Item='10',", and the trailing
                                // comma is removed next.
                                path += $"{jsonKey.Key}='{dataFromInput[jsonKey.Key]}',";
                            }

                            path = path.Remove(path.Length - 1, 1);
                            path += ")";
                        }
                    }
                    else
                    {
                        throw new Exception($" Method {sapCloudAction.HTTPMethod}: Error with the keys: Inputs are empty.");
                    }
                }
            }
            catch (Exception ex)
            {
                var message = $" Method {sapCloudAction.HTTPMethod}: Error with the keys: {ex.Message}.";
                _sapCPLogger.TraceError(message);
                // Every failure here, including a missing key or empty inputs, is logged and
                // rethrown with this single message; the original exception is not attached.
                throw new Exception(message);
            }            
            return path;
        }
    }
}
