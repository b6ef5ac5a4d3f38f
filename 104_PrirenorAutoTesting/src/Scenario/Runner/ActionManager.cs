/*
 * Runs one scenario request against a remote action. It looks up the action's metadata and picks a
 * caller for its request type. It then builds input parameters from the scenario, the var
 * container or fixed values, fills the URL placeholders, and invokes the caller once or, for cycle
 * actions, repeatedly until a stop condition holds. After a successful call it runs the action's
 * post-operations against the response and container and raises RequestCompleted; on any exception
 * it raises RequestFailed and rethrows. Execute sets _caller, _args and _actionMetadata first, and
 * the private helpers read them, so they only work inside an Execute call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Log;
using Prirenor.AutoTesting.Scenario.Model.Params;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Prirenor.AutoTesting.Scenario.Operations;
using Prirenor.AutoTesting.Scenario.Runner.Caller;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario.Runner
{
    /// <summary>
    /// Transient, so the per-call fields below are not shared between resolved instances.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ActionManager : IActionManager
    {

        /// <summary>
        /// Lazily captures the name between a pair of $$ markers; group 1 is the parameter name,
        /// e.g. "$$uid$$" yields "uid".
        /// </summary>
        private const string UrlParamRegex = @"\$\$(.*?)\$\$";

        private readonly ICallerFactory _callerFactory;
        private readonly IMetadataProcessor _metadataProcessor;
        private readonly IOperationManager _operationManager;
        private readonly IVarContainerTranslator _translator;

        private ICaller _caller;
        private RequestEventArgs _args;
        private ActionModel _actionMetadata;

        public OptionsModel Options { get; set; }

        // ReSharper disable ParameterTypeCanBeEnumerable.Local
        public ActionManager(ICallerFactory callerFactory, IMetadataProcessor metadataProcessor, IOperationManager operationManager, IVarContainerTranslator translator)
        {
            _callerFactory = callerFactory;
            _metadataProcessor = metadataProcessor;
            _operationManager = operationManager;
            _translator = translator;
        }


        // ReSharper restore ParameterTypeCanBeEnumerable.Local

        public ResponseModel Execute(RequestModel request, IVarContainer varContainer)
        {
            // Stays null until a call returns, so the catch block can tell whether there is
            // response text to report.
            ResponseModel response = null;
            var recordingRequest = new RecordingRequestLogModel();
            var timer = new Stopwatch();

            // A fresh args object with a new Id on every call, filled in step by step and handed
            // to whichever event fires.
            _args = new RequestEventArgs
            {
                Id = Guid.NewGuid()
            };

            try
            {
                // Get action metadata
                _actionMetadata = _metadataProcessor.GetAction(request.ScenarioRequest.Action);

                // Get caller
                _caller = _callerFactory.GetInstance(_actionMetadata.RequestType);
                // Parameters must be built before the URL, because URL placeholders are filled
                // from them.
                var parameters = GetInputParams(request, varContainer);

                var actionUrl = GetActionUrl(parameters);
                InitializeArgumentsObject(request, _actionMetadata, recordingRequest, actionUrl, parameters);

                timer.Start();
                // Cycle actions poll: each attempt waits one second first, and the loop repeats
                // until the stop condition reports true; the sleeps count toward the measured
                // duration.
                if (_actionMetadata.Type == ActionType.Cycle)
                {
                    do
                    {
                        Thread.Sleep(1000);
                        response = GetResponseModel(actionUrl, request, parameters);
                    } while (!IsTrueStopCondition(_actionMetadata, response));
                }
                else
                {
                    response = GetResponseModel(actionUrl, request, parameters);
                }

                timer.Stop();
                // Post-operations run after the timer stops, so they are excluded from Duration;
                // if one throws, the failure path still reports the received response.
                ExecuteOperations(request, response, varContainer);
                FillArgumentsObject(recordingRequest, timer, response.ToString(), null);
                OnRequestCompleted(_args);
                return response;
            }
            catch (Exception e)
            {
                timer.Stop();

                var responseText = response != null ? response.ToString() : null;

                FillArgumentsObject(recordingRequest, timer, responseText, e);
                // RequestCount is only copied into the event args on the failure path.
                _args.RequestCount = request.ScenarioRequest.RequestCount;
                OnRequestFailed(_args);

                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        private ResponseModel GetResponseModel(string actionUrl, RequestModel request, RequestParamsModel parameters)
        {
            var resp = _caller.Invoke(_actionMetadata.Verb, request.Host, actionUrl, parameters, request.Cookie, request.Timeout);
            var model = new ResponseModel(resp);
            return model;
        }

        /// <summary>
        /// Only the "!=" operator is known; any other operator throws, which Execute reports as a
        /// failed request. Example: Key "status", Value "pending" keeps polling while the queried
        /// status equals "pending" and stops once it differs.
        /// </summary>
        private bool IsTrueStopCondition(ActionModel actionMetadata, ResponseModel response)
        {
            var tag = response.Query(actionMetadata.StopCondition.Key);
            switch (actionMetadata.StopCondition.Operator)
            {
                case "!=":
                    return tag != actionMetadata.StopCondition.Value;
            }
            throw new ArgumentException("There is no operator defined for " + actionMetadata.StopCondition.Operator);
        }

        /// <summary>
        /// Completes the log record and event args once the outcome is known; an exception marks
        /// the record unsuccessful and adds a prefixed Error message.
        /// </summary>
        private void FillArgumentsObject(RecordingRequestLogModel recordingRequest, Stopwatch timer, string responseText, Exception ex)
        {
            // ReSharper disable AssignNullToNotNullAttribute
            recordingRequest.Response = responseText;
            // Success is reset to false only when an error is passed, otherwise the true set
            // during initialization is kept.
            if (ex != null)
                recordingRequest.Success = false;

            _args.Response = responseText;
            _args.Exception = ex;
            _args.RecordedRequest = recordingRequest.ToString();
            _args.Duration = timer.Elapsed;

            if (ex != null)
                _args.Error = "PRIRENOR ENGINE ERROR " + Environment.NewLine + ex.Message;
        }

        /// <summary>
        /// Fills the request-side fields before the call. Data is form-encoded for Form requests;
        /// otherwise it is the first parameter's value, so LINQ First throws when there are no
        /// parameters.
        /// </summary>
        private void InitializeArgumentsObject(RequestModel request, ActionModel actionModel, RecordingRequestLogModel recordingRequest, string actionUrl, Dictionary<string, string> parameters)
        {
            _args.Action = actionModel.Name;
            _args.Params = parameters;
            // Get request info
            _args.Request = request.ToString();
            // Local wall-clock time, not the Stopwatch used for Duration.
            _args.StartTime = DateTime.Now;
            _args.TaskName = request.ScenarioRequest.TaskName;
            _args.Url = actionUrl;
            _args.Verb = _actionMetadata.Verb.ToString().ToUpperInvariant();

            recordingRequest.Url = request.Host + actionUrl;
            recordingRequest.Data = actionModel.RequestType == RequestType.Form ? Utils.EncodeFormData(parameters) : parameters.First().Value;
            recordingRequest.Method = _actionMetadata.Verb.ToString().ToUpper();
            recordingRequest.ServiceType = request.ScenarioRequest.Action.ToUpper();
            recordingRequest.Success = true;
            recordingRequest.TaskName = request.ScenarioRequest.TaskName;
        }

        /// <summary>
        /// Looks the action up again by name and runs its operations in list order, each given the
        /// same response and var container.
        /// </summary>
        private void ExecuteOperations(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            // Get post-actions
            var actionMetadata = _metadataProcessor.GetAction(request.ScenarioRequest.Action);

            foreach (var operation in actionMetadata.RunOperations)
            {
                _operationManager.Execute(request, response, operation, varContainer);
            }
        }

        /// <summary>
        /// Each placeholder is replaced with its parameter value, leftmost first. Example:
        /// "/users/$$uid$$/orders/$$oid$$" with uid=7, oid=42 becomes "/users/7/orders/$$oid$$" and
        /// then "/users/7/orders/42".
        /// </summary>
        private string GetActionUrl(RequestParamsModel parameters)
        {
            var actionUrl = _actionMetadata.Url;

            var actionParamRegex = new Regex(UrlParamRegex);
            foreach (Match match in actionParamRegex.Matches(actionUrl))
            {
                var paramName = match.Groups[1].Value;
                var paramValue = parameters[paramName];
                // A count of 1 replaces only the leftmost remaining placeholder, which lines up
                // with the match being processed because matches come in left-to-right order.
                actionUrl = actionParamRegex.Replace(actionUrl, paramValue, 1);
            }

            return actionUrl;
        }

        /// <summary>
        /// Get input params
        /// </summary>
        private RequestParamsModel GetInputParams(RequestModel request, IVarContainer container)
        {
            var parameters = new RequestParamsModel();
            // Each declared input parameter gets a value according to its source type; a type not
            // listed here leaves the value empty.
            foreach (var inParam in _actionMetadata.InParams)
            {
                var value = string.Empty;

                switch (inParam.SourceType)
                {
                    case SourceType.Container:
                        value = GetFromContainer(request, container, inParam);
                        break;

                    case SourceType.Request:
                        value = GetFromScenario(request, inParam, container);
                        break;

                    case SourceType.Fixed:
                        value = inParam.Source;
                        break;
                    case SourceType.Data:
                        // A Data parameter pulls every undeclared scenario input into the
                        // parameters; its own value is empty, so it is added only when Required.
                        SetAdditionalData(_actionMetadata.InParams, request, parameters, container);
                        value = string.Empty;
                        break;
                }

                // Optional parameters with an empty value are left out entirely rather than sent
                // empty.
                if (inParam.Required || !string.IsNullOrEmpty(value))
                {
                    parameters.Add(inParam.Name, value);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Only Mapping and DefaultMapping produce a value; any other transform type returns an
        /// empty string.
        /// </summary>
        private string GetFromContainer(RequestModel request, IVarContainer container, InParamModel inParam)
        {
            var value = string.Empty;

            switch (inParam.TransformType)
            {
                case TransformType.Mapping:
                    Dictionary<string, string> map;
                    var inputParam = string.Empty;
                    // The scenario input is read by the parameter's Name, while Source names the
                    // dictionary in the container.
                    if (request.ScenarioRequest.InputParams.ContainsKey(inParam.Name))
                    {
                        inputParam = request.ScenarioRequest.InputParams[inParam.Name];
                    }

                    // With the dictionary {"A":"1","B":"2"}, input "A" gives "1" and input "C"
                    // gives an empty value; with no such dictionary the raw input is used as is.
                    if (container.TryGet(inParam.Source, out map))
                    {
                        if (map.ContainsKey(inputParam))
                            value = map[inputParam];
                    }
                    else
                    {
                        value = inputParam;
                    }
                    break;
                case TransformType.DefaultMapping:
                    Dictionary<string, string> defaultMap;
                    var param = string.Empty;
                    if (request.ScenarioRequest.InputParams.ContainsKey(inParam.Name))
                    {
                        param = request.ScenarioRequest.InputParams[inParam.Name];
                    }

                    if (container.TryGet(inParam.Source, out defaultMap))
                    {
                        // Like Mapping, but an unknown key falls back to the first enumerated
                        // entry of the dictionary, or to the raw input when the dictionary is
                        // empty. Example: {"A":"1"} with input "C" gives "1".
                        value = defaultMap.ContainsKey(param) ? defaultMap[param] : (defaultMap.Count > 0 ? defaultMap.First().Value : param);
                    }
                    else
                    {
                        value = param;
                    }
                    break;
            }

            return value;
        }

        /// <summary>
        /// Reads the scenario input named by Source; a missing required input throws with the param
        /// name "Action.Source", while a missing optional one yields empty and is then dropped by
        /// GetInputParams.
        /// </summary>
        private string GetFromScenario(RequestModel request, InParamModel inParam, IVarContainer container)
        {
            var value = string.Empty;

            if (!request.ScenarioRequest.InputParams.ContainsKey(inParam.Source) && inParam.Required)
            {
                throw new ArgumentException(@"ActionManager - Input param required", string.Format("{0}.{1}", _actionMetadata.Name, inParam.Source));
            }

            if (request.ScenarioRequest.InputParams.ContainsKey(inParam.Source))
            {
                value = request.ScenarioRequest.InputParams[inParam.Source];

                if (inParam.TransformType == TransformType.CollectionRow)
                {
                    // Both contexts are empty here, so ReplaceRowId uses the bare path without
                    // prefixes.
                    const string xpathContext = "";
                    const string recordXpath = "";
                    value = ReplaceRowId(value, container, xpathContext, recordXpath);
                }
            }

            return value;
        }

        /// <summary>
        /// Rewrites each "[id=key]" segment using the container dictionary stored under the path
        /// text before it. Example: "orders[id=5].lines[id=9]" looks up "5" in "orders" and "9" in
        /// "lines".
        /// </summary>
        private string ReplaceRowId(string param, IVarContainer container, string xpathContext, string recordXpath)
        {
            var result = Regex.Matches(param, @"\[id=(.*?)\]");
            foreach (Match coincidence in result)
            {
                var coincidenceIndex = param.IndexOf(coincidence.Value, StringComparison.Ordinal);
                // A segment at the very start of the string has no path before it and is skipped.
                if (coincidenceIndex > 0)
                {
                    var i = coincidence.Value.IndexOf('=');
                    var j = coincidence.Value.IndexOf(']');
                    var aux = param.LastIndexOf(']', coincidenceIndex);
                    var startIndex = 0;
                    if (aux > 0)
                    {
                        // Skips the previous "]" and the one separator character after it, e.g.
                        // the "." in "].lines".
                        startIndex = aux + 2;
                    }
                    var xpath = param.Substring(startIndex, coincidenceIndex - startIndex);
                    xpath = string.IsNullOrEmpty(xpathContext) ? xpath : xpathContext + "." + xpath;
                    xpath = string.IsNullOrEmpty(recordXpath) ? xpath : recordXpath + "." + xpath;
                    // Takes the text between "=" and "]", e.g. "5" from "[id=5]".
                    var key = coincidence.Value.Substring(i + 1, j - 1 - i);

                    Dictionary<string, string> map;
                    container.TryGet(xpath, out map);
                    if (map != null && map.ContainsKey(key))
                    {
                        var value = map[key];
                        // Replaces every occurrence of the key text in the whole string, not only
                        // inside this segment.
                        param = param.Replace(key, value);
                    }
                }
            }

            return param;
        }

        /// <summary>
        /// Adds scenario inputs that the action does not declare. A key counts as declared only if
        /// Contains matches a new model that carries nothing but its Name.
        /// </summary>
        private void SetAdditionalData(IList<InParamModel> metadataInParams, RequestModel request, RequestParamsModel additionalData, IVarContainer container)
        {
            foreach (var key in request.ScenarioRequest.InputParams.Keys)
            {
                var inParam = new InParamModel { Name = key };
                if (!metadataInParams.Contains(inParam))
                {
                    var xpathContext = _translator.TranslateFromContainer("h_xpathContext", request, container);
                    var recordXPath = _translator.TranslateFromContainer("h_recordXPath", request, container);
                    // The key is rewritten with the translated xpath context and record xpath; the
                    // value is passed through unchanged.
                    var parsedKey = _translator.ReplaceRowId(key, container, new[] { xpathContext, recordXPath });
                    additionalData.Add(parsedKey, request.ScenarioRequest.InputParams[key]);
                }
            }
        }

        #region Events

        public event EventHandler<RequestEventArgs> RequestCompleted;
        public event EventHandler<RequestEventArgs> RequestFailed;

        private void OnRequestFailed(RequestEventArgs args)
        {
            // The handler is copied to a local before the null check, so an unsubscribe in between
            // cannot leave a null delegate to invoke.
            var handler = RequestFailed;
            if (handler != null)
                handler(this, args);
        }

        private void OnRequestCompleted(RequestEventArgs args)
        {

            var handler = RequestCompleted;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        #endregion Events
    }
}
