using Prirenor.Injection.Attributes;
using Prirenor.Trace;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using PrireNor.Interop.InterfaceConnectors.FormsRecognizer.Cache;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Configuration.EnvironmentProxy;
using Prirenor.Metadata.Interop.FormsRecognizer;
using Prirenor.Settings;
using PrireNor.Commons;
using PrireNor.Interop.FormsRecognizer;
using PrireNor.Interop.Utils;
using PrireNor.Interop.Utils.Helper;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    /// <summary>
    /// Forms Recognizer Manager
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class FormsRecognizerManager : IFormsRecognizerManager
    {

        private readonly IFormsRecognizerDataManager _formsRecognizerDataManager;

        private readonly IEventLogService _eventLogService;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IFormsRecognizerCacheManager _formsRecognizerCacheManager;

        private readonly IHttpClientHelper _httpClientHelper;


        /// <summary>
        /// Read once per process; a changed setting needs a restart. The value should end in
        /// "connector/" because BuildFormsRecognizerUrl cuts the last 10 characters.
        /// </summary>
        private static readonly string URLWEBAPPCONNECTOR = CSettingsFactory.Settings["UrlWebAppConnector"] != null
            ? Convert.ToString(CSettingsFactory.Settings["UrlWebAppConnector"])
            : "http://localhost:16541/connector/";

        private readonly Tracer _trace;

        private readonly IFormsRecognizerLogger _formsRecognizerLogger;

        private readonly IProxyUtil _proxyUtil;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsRecognizerManager" /> class.
        /// </summary>
        /// <param name="eventLogService">EventLog for error to Business Level</param>
        /// <param name="businessEnvironmentService">Gets Application environment context</param>
        /// <param name="formsRecognizerDataManager">Gets the JsonData from Prirenor </param>
        /// <param name="formsRecognizerCacheManager">Gets the FormsRecognizer Informations </param>
        /// <param name="httpClientHelper">Gets the HttpClientHelper </param>
        /// <param name="proxyUtil">Gets the proxyUtil </param>

        public FormsRecognizerManager(IEventLogService eventLogService, IBusinessEnvironmentService businessEnvironmentService, IFormsRecognizerDataManager formsRecognizerDataManager, IFormsRecognizerCacheManager formsRecognizerCacheManager, IHttpClientHelper httpClientHelper, IProxyUtil proxyUtil)
        {
            _eventLogService = eventLogService;
            _businessEnvironmentService = businessEnvironmentService;
            _formsRecognizerDataManager = formsRecognizerDataManager;
            _formsRecognizerCacheManager = formsRecognizerCacheManager;
            _httpClientHelper = httpClientHelper;
            _proxyUtil = proxyUtil;

            _trace = TraceManager.GetTrace(PrireNorTraces.Connectors_FormsRecognizer);
            _formsRecognizerLogger = new FormsRecognizerLogger(PrireNorTraces.Connectors_FormsRecognizer);
        }

        #endregion


        /// <summary>
        /// Executes the FormsRecognizer action
        /// </summary>
        /// <param name="scope">Working scope</param>
        /// <exception cref="ArgumentNullException">Throw when the scope is null or the case is null</exception>
        /// <exception cref="ApplicationException">Throw when the Exe has a problem </exception>
        public void ExecuteFormsRecognizerAction(IScopeable scope, Guid? appEntityGuid, Guid idFormsRecognizerInstance)
        {
            ExecuteFormsRecognizerConnector(scope, appEntityGuid, idFormsRecognizerInstance);
        }

        /// <summary>
        /// Executes the FormsRecognizerconnector.
        /// </summary>
        /// <param name="scope">The PAL scope.</param>
        /// <param name="idFormsRecognizerInstance">The FormsRecognizer instance identifier.</param>
        /// <exception cref="System.ArgumentNullException">idFormsRecognizerInstance - Error getting the Forms Recognizer instance.</exception>
        /// <exception cref="System.Exception">
        /// File is a mandatory input to perform the FormRecognizer action.
        /// or
        /// The connector server is not available.
        /// </exception>
        /// <exception cref="System.ApplicationException"></exception>
        private void ExecuteFormsRecognizerConnector(IScopeable scope, Guid? appEntityGuid, Guid idFormsRecognizerInstance)
        {
            var formsRecognizerInstance = _formsRecognizerCacheManager.GetFormsRecognizerInstance(idFormsRecognizerInstance);
            // The action is looked up before the try block; a null instance is turned into an
            // exception inside it, so it reaches the error handling below.
            var formsRecognizerAction = formsRecognizerInstance != null
                ? _formsRecognizerCacheManager.GetFormsRecognizerAction((Guid)formsRecognizerInstance.FormsRecognizerAction)
                : null;
            try
            {
                if (formsRecognizerInstance == null)
                {
                    throw new ArgumentNullException("idFormsRecognizerInstance", "Error getting the Forms Recognizer instance");

                }

                // Configuration comes from the action's parent id; the environment-specific block
                // is checked before any input is read.
                var formsRecognizerConfiguration = _formsRecognizerCacheManager.GetFormsRecognizerConfiguration((Guid)formsRecognizerAction.ParentId);
                var formsRecognizerConf = GetFormsRecognizerConf(formsRecognizerConfiguration);


                var inputParsed = _formsRecognizerDataManager.GetJsonDataFromPrirenor(scope, formsRecognizerInstance.InputMapping.Value, string.Empty, appEntityGuid, new FormsRecognizerMappingTracer(
                                              FormsRecognizerPhase.Import, scope.IdCase.ToString(), formsRecognizerInstance.DisplayName));

                var inputs = BuildInputResponse(inputParsed);
                // The "file" input is required; without it the connector is never called.
                if (inputs == null || inputs["file"] == null)
                {
                    throw new Exception("File is a mandatory input to perform the FormRecognizer action.");
                }

                // The service is checked before every post; IsServiceUp throws on transport or
                // parse errors, and a false answer is reported as unavailable.
                if (IsServiceUp())
                {
                    var response = ExecuteFormsRecognizerConnector(formsRecognizerConfiguration, formsRecognizerAction, formsRecognizerConf, inputs);
                    // The raw connector reply is wrapped as outputs.output before being mapped
                    // back to the case.
                    string resultParsed = BuildOutputResponse(JsonConvert.SerializeObject(response), formsRecognizerAction.Name);

                    MappingOutputResults(scope, appEntityGuid, formsRecognizerInstance, resultParsed);
                }
                else
                {
                    throw new Exception("The connector server is not available");
                }
            }
            catch (Exception ex)
            {
                _eventLogService.WriteErrorInEventLog(ex.Message);
                ThrowFormsRecognizerException(formsRecognizerInstance, scope, appEntityGuid, ex, formsRecognizerAction?.Name);
            }
        }

        /// <summary>
        /// Throws the forms recognizer exception.
        /// </summary>
        /// <param name="formsRecognizerInstance">The forms recognizer instance.</param>
        /// <param name="scope">The Pal scope.</param>
        /// <param name="appEntityGuid">The application entity unique identifier.</param>
        /// <param name="exe">The exe.</param>
        /// <param name="nameAction">The name action.</param>
        /// <exception cref="System.ApplicationException"></exception>
        /// <exception cref="DoTransitionException"></exception>
        private void ThrowFormsRecognizerException(FormsRecognizerInstance formsRecognizerInstance, IScopeable scope, Guid? appEntityGuid, Exception exe, string nameAction)
        {
            var message = "Error executing the Forms Recognizer action . " + exe.Message;

            // Without an instance there is no error policy to apply, so a plain exception is
            // thrown.
            if (formsRecognizerInstance == null)
            {
                throw new ApplicationException(message, exe);
            }

            // Validate errorhandling
            if (!formsRecognizerInstance.AllowErrorMapping)
            {
                // Redirect Error Transitions
                if (formsRecognizerInstance.TransitionErrorGuid != null)
                {
                    throw new DoTransitionException(new List<Guid> { formsRecognizerInstance.TransitionErrorGuid.Value });
                }
                // Throw Standard Error
                throw new ApplicationException(message, exe);
            }

            // Set Error in the speficied field and continue workflow
            SetOutputError(scope, appEntityGuid, formsRecognizerInstance, message, nameAction);

        }

        /// <summary>
        /// Sets the output error.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="appEntityGuid">The application entity unique identifier.</param>
        /// <param name="formsRecognizerInstance">The forms recognizer instance.</param>
        /// <param name="message">The message.</param>
        /// <param name="nameAction">The name action.</param>
        private void SetOutputError(IScopeable scope, Guid? appEntityGuid, FormsRecognizerInstance formsRecognizerInstance, string message, string nameAction)
        {
            // The message is written into JSON as an escaped string literal, so quotes or
            // backslashes in the display name or message parse correctly.
            var replyExe = "{ \"bzExternalError\": { \"errorMessage\":" + JsonConvert.ToString("Error executing the Forms Recognizer connector " + formsRecognizerInstance.DisplayName + ":" + message) + "}}";
            var dataReply = BuildOutputErrorResponse(replyExe, nameAction);

            MappingOutputResults(scope, appEntityGuid, formsRecognizerInstance, dataReply);
        }

        /// <summary>
        /// Mappings the output results.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="appEntityGuid">The application entity unique identifier.</param>
        /// <param name="formsRecognizerInstance">The FormsRecognizer instance.</param>
        /// <param name="outputData">The output data.</param>
        private void MappingOutputResults(IScopeable scope, Guid? appEntityGuid, FormsRecognizerInstance formsRecognizerInstance, string outputData)
        {
            // If there is no output assigned, returns
            if (formsRecognizerInstance.OutputMapping == null)
            {
                return;
            }

            _formsRecognizerDataManager.SetJsonDataToPrirenor(scope, string.Empty, appEntityGuid.Value, formsRecognizerInstance.OutputMapping.Value, outputData, new FormsRecognizerMappingTracer(
                                            FormsRecognizerPhase.Export, scope.IdCase.ToString(), formsRecognizerInstance.DisplayName));
            // Changes are applied with the entity's own history log right after mapping, so the
            // stored output is committed in this call.
            var historyLog = scope.getBaseEntity(true).getHistoryLog();
            scope.getBaseEntity(true).applyChanges(historyLog);

        }

        /// <summary>
        /// Gets the forms recognizer conf.
        /// </summary>
        /// <param name="formsRecognizerConfiguration">The forms recognizer configuration.</param>
        /// <returns>The Forms Recognizer conf.</returns>
        /// <exception cref="System.Exception"></exception>
        private FormsRecognizerConf GetFormsRecognizerConf(FormsRecognizerConfiguration formsRecognizerConfiguration)
        {
            PrireNor.Defs.EnvironmentType currentEnvType = _businessEnvironmentService.GetCurrentEnvironment().EnvType;

            // Converts an all-caps name to first-letter capitals, e.g. "DEVELOPMENT" becomes
            // "Development", and matches it to the metadata enum ignoring case; Enum.Parse throws
            // on a name with no match.
            var environmentType = currentEnvType.ToString().Substring(0, 1) + currentEnvType.ToString().Substring(1).ToLower();
            var envType = (Prirenor.Metadata.Configuration.Environment.EnvironmentType)Enum.Parse(typeof(Prirenor.Metadata.Configuration.Environment.EnvironmentType), environmentType, true);
            var formsRecognizerConf = formsRecognizerConfiguration.Environments[envType];

            if (formsRecognizerConf == null || string.IsNullOrEmpty(formsRecognizerConf.FormsRecognizerEndpoint))
            {
                throw new Exception(string.Format(" Forms Recognizer destination in the {0} environment isn't configured.", currentEnvType));
            }

            return formsRecognizerConfiguration.Environments[envType];
        }

        /// <summary>
        /// Builds the input response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>The input response.</returns>
        private JObject BuildInputResponse(string response)
        {
            // Expects {"<name>": {"inputs": {"input": {...}}}}; any missing level returns null,
            // which the caller reports as a missing file.
            var inputResponse = JObject.Parse(response);
            if (inputResponse.First == null || inputResponse.First.First["inputs"] == null || inputResponse.First.First["inputs"]["input"] == null)
            {
                return null;
            }

            // The cast throws if input is not an object, e.g. an array or a plain value.
            return (JObject)inputResponse.First.First["inputs"]["input"];
        }

        /// <summary>
        /// Builds the output error response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="nameAction">The name action.</param>
        /// <returns>The OutputError</returns>
        private string BuildOutputErrorResponse(string response, string nameAction)
        {
            var replyApi = JObject.Parse(response);
            var outputs = JObject.Parse("{\"outputs\": {\"output\":{}}}");
            outputs["outputs"]["output"] = replyApi;

            return JsonConvert.SerializeObject(outputs);

        }

        /// <summary>
        /// Builds the output response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="nameAction">The name action.</param>
        /// <returns>The OutputResponse</returns>
        private string BuildOutputResponse(string response, string nameAction)
        {
            var replyApi = JObject.Parse(response);
            var outputs = JObject.Parse("{\"outputs\": {\"output\":{}}}");
            outputs["outputs"]["output"] = replyApi;

            return JsonConvert.SerializeObject(outputs);
        }

        /// <summary>
        /// Determines whether [is service up].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is service up]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.Exception"></exception>
        private bool IsServiceUp()
        {
            try
            {
                var URL = URLWEBAPPCONNECTOR + "tools/isServiceUp";
                // The call is run on the thread pool and waited on, which keeps a captured context
                // from deadlocking the sync wait; the check may block for up to three minutes.
                var connectorReply = Task.Run(() => _httpClientHelper.GetAsync(URL, TimeSpan.FromMinutes(3), new Dictionary<string, string>())).GetAwaiter().GetResult();
                var body = JObject.Parse(connectorReply.Content.ReadAsStringAsync().Result);
                // Both the top-level success flag and outputs.output.isServiceUp must read "true"
                // in any casing; a missing field throws and is rethrown as a service error.
                return string.Equals(body["success"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase) && string.Equals(body["response"]["outputs"]["output"]["isServiceUp"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase);

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Request: Error Framework Service - Method: IsServiceUp - Forms Recognizer. {0}", ex));
            }
        }

        /// <summary>
        /// Executes the forms recognizer connector.
        /// </summary>
        /// <param name="formsRecognizerConfiguration">The forms recognizer configuration.</param>
        /// <param name="formsRecognizerAction">The forms recognizer action.</param>
        /// <param name="formsRecognizerConf">The forms recognizer configuration.</param>
        /// <param name="inputs">The inputs.</param>
        /// <returns>The execute connector response</returns>
        /// <exception cref="Exception">Forms Recognizer configuration object not found</exception>
        /// <exception cref="Exception">Forms Recognizer endpoint not found in connector services.</exception>
        public JObject ExecuteFormsRecognizerConnector(FormsRecognizerConfiguration formsRecognizerConfiguration, FormsRecognizerAction formsRecognizerAction, FormsRecognizerConf formsRecognizerConf, JObject inputs)
        {
            try
            {
                if (formsRecognizerConfiguration == null)
                {
                    throw new Exception("Forms Recognizer configuration object not found");
                }

                var options = BuildOptions(formsRecognizerConfiguration, formsRecognizerAction, formsRecognizerConf, inputs);
                string urlEncodedData = BuildUrlEncode(options);

                // The body is form-urlencoded text built by hand, not multipart, so the file
                // travels as a string value.
                var encodedContent = new StringContent(urlEncodedData, null, "application/x-www-form-urlencoded");

                // The keys and any proxy settings are masked in a copy, so the logged options
                // never show the decrypted secrets.
                if (_trace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    var loggedOptions = new Dictionary<string, string>(options);
                    loggedOptions["frKey"] = "****";
                    loggedOptions["blobKey"] = "****";
                    if (loggedOptions.ContainsKey("proxy"))
                    {
                        loggedOptions["proxy"] = "****";
                    }
                    _formsRecognizerLogger.TraceInfo(string.Format("Post Data: {0}", JsonConvert.SerializeObject(loggedOptions, Formatting.Indented)));
                }

                // The post may block for up to five minutes.
                var message = Task.Run(() => _httpClientHelper.ExecuteLargeContentPostAsync(BuildFormsRecognizerUrl("analyzeFile"), TimeSpan.FromMinutes(5), encodedContent)).GetAwaiter().GetResult();

                // A 404 gets its own message; other non-success codes fall through and are judged
                // only by an "error" property in the body.
                if (message.StatusCode == HttpStatusCode.NotFound) //404
                {
                    throw new Exception("Forms Recognizer endpoint not found in connector services.");
                }

                var resultAsync = message.Content.ReadAsStringAsync();
                return ValidateResponse(JObject.Parse(resultAsync.Result));
            }
            catch (Exception ex)
            {
                // The full stack trace goes to the event log, while the trace and the rethrown
                // exception carry only the message.
                string exceptionMessage = "Error in ExecuteFormsRecognizerConnector Details: " + ex.Message + ex.StackTrace
                    + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace);

                _eventLogService.WriteErrorInEventLog(exceptionMessage);
                _formsRecognizerLogger.TraceError("Error in ExecuteFormsRecognizerConnector Details: " + ex.Message);
                throw new Exception("Something failed getting Forms Recognizer entities - Error. " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the URL encode.
        /// </summary>
        /// <param name="jsonBody">The json body.</param>
        /// <returns>The url encode data</returns>
        private string BuildUrlEncode(Dictionary<string, string> jsonBody)
        {
            // Each pair ends with "&", so the result always ends with a trailing "&", and an empty
            // dictionary gives "".
            var urlEncoded = "";
            foreach (var key in jsonBody.Keys)
            {
                // Do not encode redirect uri
                if (key.Equals("redirect_uri"))
                {
                    urlEncoded = urlEncoded + key + "=" + jsonBody[key] + "&";
                }
                else
                {
                    urlEncoded = urlEncoded + WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(jsonBody[key]) + "&";
                }
            }
            return urlEncoded;
        }

        /// <summary>
        /// Builds the options.
        /// </summary>
        /// <param name="formsRecognizerConfiguration">The forms recognizer configuration.</param>
        /// <param name="formsRecognizerAction">The forms recognizer action.</param>
        /// <param name="formsRecognizerConf">The forms recognizer configuration.</param>
        /// <param name="inputs">The inputs.</param>
        private Dictionary<string, string> BuildOptions(FormsRecognizerConfiguration formsRecognizerConfiguration, FormsRecognizerAction formsRecognizerAction, FormsRecognizerConf formsRecognizerConf, JObject inputs)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            var proxyObject = _proxyUtil.GetProxy();
            var engineName = CSettingsFactory.Settings["Project"];

            options.Add("frEndpoint", formsRecognizerConf.FormsRecognizerEndpoint);
            // Both keys are stored encrypted and decrypted only for the request body.
            options.Add("frKey", Encryption.DecryptString(formsRecognizerConf.FormsRecognizerKey));
            options.Add("blobEndpoint", formsRecognizerConf.BlobEndpoint);
            options.Add("blobKey", Encryption.DecryptString(formsRecognizerConf.BlobKey));
            // Container name is derived from the action name, e.g. "Invoice Scan" gives
            // "bzg-Invoice-Scan"; only spaces are replaced.
            options.Add("containerName", "bzg-" + formsRecognizerAction.Name.Replace(' ', '-'));
            options.Add("modelId", formsRecognizerAction.ModelId);
            options.Add("file", inputs["file"].ToString());
            options.Add("tableValues", formsRecognizerAction.TableValues);
            options.Add("enginename", engineName);

            // Proxy settings are sent only when a proxy exists and is enabled.
            if (proxyObject != null && proxyObject.IsEnable)
            {
                options.Add("proxy", JsonConvert.SerializeObject(proxyObject));
            }

            return options;
        }


        /// <summary>
        /// Validates the response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>The execute connector response</returns>
        /// <exception cref="Exception"></exception>
        private JObject ValidateResponse(JObject response)
        {
            // Any top-level "error" property fails the call, whatever the HTTP status.
            var error = response.GetValue("error");
            var message = string.Empty;
            if (error != null)
            {
                message = " The Forms Recognizer Error Message : " + error + ".";
                _eventLogService.WriteErrorInEventLog(JsonConvert.SerializeObject(error, Formatting.Indented));
                throw new Exception(message);
            }
            return response;
        }

        /// <summary>
        /// Builds the forms recognizer URL.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>
        /// The FormsRecognizerUrl.
        /// </returns>
        private string BuildFormsRecognizerUrl(string action)
        {
            return URLWEBAPPCONNECTOR.Substring(0, URLWEBAPPCONNECTOR.Length - 10) + "fr/" + action;
        }
    }

}
