namespace PrireNor.Interop.InterfaceConnectors.NodejsEngine
{
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.Interop.InterfaceConnectors.Model;
    using Prirenor.Injection.Attributes;
    using EdgeJs;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Json;
    using System.Threading.Tasks;

    /// <summary>
    ///     Implementation of Facade of Nodejs engine to execute connectors.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class NodejsEngine : INodejsEngine
    {
        /// <summary>
        ///     The connector path.
        /// </summary>
        private const string PrirenorFacadeControllerConnectorName = "bz-facade";

        /// <summary>
        ///     The connector version.
        /// </summary>
        private const string PrirenorFacadeControllerConnectorVersion = "1.0";

        /// <summary>
        /// The connectors utils
        /// </summary>
        private readonly IConnectorsUtils _connectorsUtils;

        /// <summary>
        /// The connectors cache manager
        /// </summary>
        private readonly IConnectorsCacheManager _connectorsCacheManager;

        /// <summary>
        /// The resource catalog
        /// </summary>
        private readonly IResourceCatalog _resourceCatalog;

        /// <summary>
        /// The facade controller connector path
        /// </summary>
        /// <value>
        /// The facade controller connector path.
        /// </value>
        private string PrirenorFacadeControllerConnectorPath
        {
            get
            {
                // The package path is looked up on every access, so each REST and authentication
                // call and each compile asks the connectors utilities again rather than holding a
                // stored value.
                return _connectorsUtils.GetConnectorPackagePath(PrirenorFacadeControllerConnectorName, PrirenorFacadeControllerConnectorVersion);
            }
        }

        /// <summary>
        /// The lock object
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// The _controller version table
        /// </summary>
        private Dictionary<string, string> _controllerVersionTable;

        /// <summary>
        /// Enum Node Process
        /// </summary>
        internal enum NodeProcess
        {
            /// <summary>
            /// The rest action
            /// </summary>
            InvokeRestAction = 1,

            /// <summary>
            /// The custom action
            /// </summary>
            InvokeCustomAction = 2,

            /// <summary>
            /// The authenticator
            /// </summary>
            Authenticator = 3,

            /// <summary>
            /// The custom authenticator
            /// </summary>
            CustomAuthenticator = 4
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="NodejsEngine" /> class.
        /// </summary>
        /// <param name="connectorsUtils">The connectors utils.</param>
        /// <param name="connectorsCacheManager">The connectors cache manager.</param>
        /// <param name="resourceCatalog">The resource catalog.</param>
        public NodejsEngine(IConnectorsUtils connectorsUtils, IConnectorsCacheManager connectorsCacheManager, IResourceCatalog resourceCatalog)
        {
            this._connectorsUtils = connectorsUtils;
            this._connectorsCacheManager = connectorsCacheManager;
            this._resourceCatalog = resourceCatalog;

            _controllerVersionTable = new Dictionary<string, string>();
            // Only runtime version "1" is mapped; any other runtime version makes
            // GetControllerVersion throw KeyNotFoundException, which the Nodejs call methods wrap
            // in an ApplicationException.
            _controllerVersionTable.Add("1", PrirenorFacadeControllerConnectorVersion);
        }

        /// <summary>
        /// Executes the custom action.
        /// </summary>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="data">The data.</param>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        /// <exception cref="PrireNor.Interop.InterfaceConnectors.Model.LoadEdgejsException">Catch when cannot laod edgejs controller</exception>
        public ConnectorResponse ExecuteCustomAction(string connectorPath, string runtimeVersion, string actionName, string globals, string data, string authenticationType, CultureInfo culture)
        {
            // The compiled bridge function is loaded before the task starts, so a
            // LoadEdgejsException is raised directly on the caller's thread rather than wrapped in
            // an AggregateException.
            var edgejsFunction = this.LoadEdgejsFunc();
            var taskResult = Task.Run(async () => await this.NodejsCustomActionCall(edgejsFunction, runtimeVersion, connectorPath, actionName, globals, data, authenticationType, culture));
            // Blocks until the engine answers; any exception from the call comes back wrapped in
            // an AggregateException whose inner exception is the ApplicationException raised by
            // the call method.
            taskResult.Wait();
            return taskResult.Result;
        }

        /// <summary>
        /// Executes the custom authentication.
        /// </summary>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        /// <exception cref="PrireNor.Interop.InterfaceConnectors.Model.LoadEdgejsException">Catch when cannot laod edgejs controller</exception>
        public ConnectorResponse ExecuteCustomAuthentication(string connectorPath, string runtimeVersion, string globals, CultureInfo culture)
        {
            var edgejsFunction = this.LoadEdgejsFunc();
            var taskResult = Task.Run(async () => await this.NodejsCustomAuthenticationCall(edgejsFunction, runtimeVersion, connectorPath, globals, culture));
            taskResult.Wait();
            return taskResult.Result;
        }

        /// <summary>
        /// Executes the rest action.
        /// </summary>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="data">The data.</param>
        /// <param name="httpOperation">The HTTP operation.</param>
        /// <param name="restUrl">The rest URL.</param>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        public ConnectorResponse ExecuteRestAction(string runtimeVersion, string actionName, string globals, string data, string httpOperation, string restUrl, string authenticationType, string contentType, CultureInfo culture)
        {
            var edgejsFunction = this.LoadEdgejsFunc();
            // REST actions always run through the facade connector package, not a
            // connector-specific path; the facade path is also what appears in the error message
            // if the call fails.
            var taskResult = Task.Run(async () => await this.NodejsRestActionCall(edgejsFunction, runtimeVersion, PrirenorFacadeControllerConnectorPath, globals, authenticationType, restUrl, httpOperation, contentType, data, culture));
            taskResult.Wait();
            return taskResult.Result;

        }

        /// <summary>
        /// Executes the authentication.
        /// </summary>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="restUrl">The rest URL.</param>
        /// <param name="httpOperation">The HTTP operation.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        public ConnectorResponse ExecuteAuthentication(string runtimeVersion, string globals, string authenticationType, string restUrl, string httpOperation, CultureInfo culture)
        {
            var edgejsFunction = this.LoadEdgejsFunc();
            // Like REST actions, built-in authentication runs through the facade package path
            // rather than a connector path.
            var taskResult = Task.Run(async () => await this.NodejsAuthenticationCall(edgejsFunction, runtimeVersion, PrirenorFacadeControllerConnectorPath, globals, authenticationType, restUrl, httpOperation, culture));
            taskResult.Wait();
            return taskResult.Result;

        }

        #region Nodejs Interaction
        /// <summary>
        /// Nodejses the authentication call.
        /// </summary>
        /// <param name="func">The function.</param>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="restUrl">The rest URL.</param>
        /// <param name="httpOperation">The HTTP operation.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        /// <exception cref="System.ApplicationException">Edgejs connector execution failed</exception>
        private async Task<ConnectorResponse> NodejsAuthenticationCall(Func<object, Task<object>> func, string runtimeVersion, string connectorPath, string globals, string authenticationType, string restUrl, string httpOperation, CultureInfo culture)
        {
            try
            {
                // Globals are inserted raw and must already be valid JSON text; string fields go
                // through ToJsonString so quotes and backslashes stay escaped. The process number
                // tells the bridge script which facade getter to call, and enableLog is lowered to
                // "true" or "false" so it is a JSON boolean.
                var dataConnectorJSonRequest = string.Format("{{ \"globals\": {0}, \"authenticationtype\": {1}, \"resturl\": {2}, \"httpoperation\": {3}, \"process\":{4}, \"controllerVersion\": \"{5}\", \"enableLog\": {6} }}", globals, ToJsonString(authenticationType), ToJsonString(restUrl), ToJsonString(httpOperation), (int)NodeProcess.Authenticator, GetControllerVersion(runtimeVersion), _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
                var response = await func(dataConnectorJSonRequest);
                // Parsing happens inside the try, so a malformed engine reply is also rethrown as
                // the connector execution failure, with the parsing error as its inner exception.
                return ProcessEdgejsResponse(response, culture);
            }
            catch (Exception nodejsResponse)
            {
                throw new ApplicationException(string.Format("Edgejs connector execution failed for connector {0}. ",connectorPath), nodejsResponse);
            }
        }

        /// <summary>
        /// Nodejses the custom authentication call.
        /// </summary>
        /// <param name="func">The function.</param>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        /// <exception cref="System.ApplicationException">Edgejs connector execution failed</exception>
        private async Task<ConnectorResponse> NodejsCustomAuthenticationCall(Func<object, Task<object>> func, string runtimeVersion, string connectorPath, string globals, CultureInfo culture)
        {
            try
            {
                // The connector path is converted to forward slashes before JSON quoting, matching
                // the form the bridge script passes on to the facade.
                var dataConnectorJSonRequest = string.Format("{{ \"globals\": {0}, \"connectorpath\": {1}, \"process\":{2}, \"controllerVersion\": \"{3}\", \"enableLog\": {4} }}", globals, ToJsonString(FormatSystemPathForNodePattern(connectorPath)), (int)NodeProcess.CustomAuthenticator, GetControllerVersion(runtimeVersion), _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
                var response = await func(dataConnectorJSonRequest);
                return ProcessEdgejsResponse(response, culture);
            }
            catch (Exception nodejsResponse)
            {
                throw new ApplicationException(string.Format("Edgejs connector execution failed for connector {0}. ", connectorPath), nodejsResponse);
            }
        }

        /// <summary>
        /// Nodejses the custom call.
        /// </summary>
        /// <param name="func">The function.</param>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="action">The action.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="data">The data.</param>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        /// <exception cref="System.ApplicationException">Edgejs connector execution failed</exception>
        private async Task<ConnectorResponse> NodejsCustomActionCall(Func<object, Task<object>> func, string runtimeVersion, string connectorPath, string action, string globals, string data, string authenticationType, CultureInfo culture)
        {
            try
            {
                // Both globals and data are inserted as raw JSON text; an empty or non-JSON value
                // makes JSON.parse fail inside the bridge script, which reports the error back
                // through its callback.
                var dataConnectorJSonRequest = string.Format("{{ \"globals\": {0}, \"data\": {1}, \"action\": {2}, \"connectorpath\": {3}, \"process\":{4}, \"controllerVersion\": \"{5}\", \"enableLog\": {6}, \"authenticationtype\": {7} }}", globals, data, ToJsonString(action), ToJsonString(FormatSystemPathForNodePattern(connectorPath)), (int)NodeProcess.InvokeCustomAction, GetControllerVersion(runtimeVersion), _connectorsUtils.ShouldTraceConnectors().ToString().ToLower(), ToJsonString(authenticationType));
                var response = await func(dataConnectorJSonRequest);
                return ProcessEdgejsResponse(response, culture);
            }
            catch (Exception nodejsResponse)
            {
                throw new ApplicationException(string.Format("Edgejs connector execution failed for connector {0}. ",connectorPath), nodejsResponse);
            }
        }

        /// <summary>
        /// Nodejses the rest action call.
        /// </summary>
        /// <param name="func">The function.</param>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="restUrl">The rest URL.</param>
        /// <param name="httpOperation">The HTTP operation.</param>
        /// <param name="restContentType">Type of the rest content</param>
        /// <param name="data">The data.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Returns the connector response.
        /// </returns>
        /// <exception cref="System.ApplicationException">Edgejs connector execution failed</exception>
        private async Task<ConnectorResponse> NodejsRestActionCall(Func<object, Task<object>> func, string runtimeVersion, string connectorPath, string globals, string authenticationType, string restUrl, string httpOperation, string restContentType, string data, CultureInfo culture)
        {
            try
            {
                // Data is raw JSON here too, while restcontenttype is quoted; the field names must
                // match the json.* names read by the bridge script.
                var dataConnectorJSonRequest = string.Format("{{ \"globals\": {0}, \"authenticationtype\": {1}, \"resturl\": {2}, \"httpoperation\": {3}, \"restcontenttype\": {4}, \"data\": {5}, \"process\":{6}, \"controllerVersion\": \"{7}\", \"enableLog\": {8} }}", globals, ToJsonString(authenticationType), ToJsonString(restUrl), ToJsonString(httpOperation), ToJsonString(restContentType), data, (int)NodeProcess.InvokeRestAction, GetControllerVersion(runtimeVersion), _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
                var response = await func(dataConnectorJSonRequest);
                return ProcessEdgejsResponse(response, culture);
            }
            catch (Exception nodejsResponse)
            {
                throw new ApplicationException(string.Format("Edgejs connector execution failed for connector {0}. ", connectorPath), nodejsResponse);
            }
        }

        /// <summary>
        ///     Connector paths must use forward slashes, because Nodejs engine reads backslashes as escape characters.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        ///     Returns connector path with backslashes replaced by forward slashes.
        /// </returns>
        private string FormatSystemPathForNodePattern(string path)
        {
            // Example: "C:\Conn\x" becomes "C:/Conn/x".
            return path.Replace("\\", "/");
        }

        /// <summary>
        ///     Writes a value as a quoted JSON string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///     Returns the quoted JSON string.
        /// </returns>
        private static string ToJsonString(string value)
        {
            // A null value becomes the empty JSON string "" instead of the JSON null literal.
            return JsonConvert.ToString(value ?? string.Empty);
        }

        /// <summary>
        /// Gets the controller version.
        /// </summary>
        /// <param name="runtimeVersion">The runtime version.</param>
        /// <returns></returns>
        private string GetControllerVersion(string runtimeVersion)
        {
            // Throws KeyNotFoundException for any runtime version not added in the constructor,
            // including null.
            return _controllerVersionTable[runtimeVersion];
        }
        #region dynamic objects
        /// <summary>
        /// Processes the response of edge js.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Returns the connector response.</returns>
        private ConnectorResponse ProcessEdgejsResponse(object response, CultureInfo culture)
        {
            try
            {
                // Function-valued members are stripped first, so the JSON serializer does not try
                // to write delegates returned by the engine.
                RemoveFuncProperties((dynamic)response);
                var objnew = JObject.Parse((string)JsonConvert.SerializeObject((dynamic)response));
                return new ConnectorResponse
                {
                    Response = objnew["response"] != null ? objnew["response"].Value<JObject>() : new JObject(),
                    HttpStatusCode = objnew["connectorstatuscode"].Value<int>(),
                    Success = objnew["success"].Value<bool>(),
                    ErrorMessage = objnew["errormessage"] != null ? objnew["errormessage"].Value<string>() : string.Empty
                };
            }
            catch (Exception ex)
            {
                // The localized message is looked up by culture name, so culture must not be null
                // here.
                throw new ApplicationException(this._resourceCatalog.GetResource(culture.Name, "InterfaceConnectors_EdgeResponseProblem"), ex);
            }
        }

        #endregion
        #endregion
        #region Edge Js
        /// <summary>
        /// Loads the edge js function from internal cache.
        /// </summary>
        /// <returns>Returns the <see cref="Func{T, TResult}"/> edgejs function.</returns>
        private Func<object, Task<object>> LoadEdgejsFunc()
        {
            // Double-checked caching: the first read runs without the lock, so callers that find a
            // cached function never wait on it.
            var finalFunction = this._connectorsCacheManager.GetEdgeJsFunction();

            #region Cache
            if (finalFunction == null)
            {
                lock (_lockObject)
                {
                    // The cache is read again under the lock because another thread may have
                    // compiled and stored the function while this one was waiting, which keeps
                    // compilation to once per cache lifetime.
                    finalFunction = this._connectorsCacheManager.GetEdgeJsFunction();

                    if (finalFunction == null)
                    {
                        finalFunction = CompileEdgejsFunction();
                        this._connectorsCacheManager.AddEdgeJs(finalFunction);
                    }
                }
            }

            return finalFunction;
            #endregion
        }

        /// <summary>
        /// Compiles the edgejs function.
        /// </summary>
        /// <returns>Returns the <see cref="Func{T, TResult}"/> edgejs function.</returns>
        /// <exception cref="System.ApplicationException">Catch when cannot compile edgejs controller</exception>
        private Func<object, Task<object>> CompileEdgejsFunction()
        {
            try
            {
                string prirenorConnectorFacadePath = Path.Combine(PrirenorFacadeControllerConnectorPath, "facade.js");
                // The facade path is built into the script text with forward slashes; a path
                // containing a single quote would break the require call. The process numbers 1 to
                // 4 match the NodeProcess values, and any other number fails through the callback.
                return Edge.Func(@"
                        return function (data, callback) {
                        
                            if (false){//enable for log this code
                                var fs = require('fs');
                                var util = require('util');
                                var log_file = fs.createWriteStream('C:/Prirenor/Enterprise/Projects/DefaultProject/Temporary/Connectors/debugEdge.log', {flags : 'w'});
                                console.log = function(d) {
                                  log_file.write(util.format(d) + '\n');
                                };
                                console.log('logEdgejs');
                            }

                            try {
                                var json = JSON.parse(data);

                                var responseFacadeFunction = function(error, toCallFunction){

                                if (error)
                                    callback(error);

                                if (toCallFunction){
                                    if (json.process === 1)
                                        toCallFunction(JSON.stringify(json.globals), json.httpoperation, json.resturl, json.authenticationtype, json.restcontenttype, JSON.stringify(json.data), function (response){callback(null, response);}, json.enableLog);
                                    else if (json.process === 2)
                                        toCallFunction(JSON.stringify(json.globals), json.action, json.connectorpath, JSON.stringify(json.data), json.authenticationtype, function (response){callback(null, response);}, json.enableLog);
                                    else if (json.process === 3)
                                        toCallFunction(JSON.stringify(json.globals), json.authenticationtype, json.resturl, json.httpoperation, function (response){callback(null, response);}, json.enableLog);
                                    else if (json.process === 4)
                                        toCallFunction(JSON.stringify(json.globals), json.connectorpath, function (response){callback(null, response);}, json.enableLog);      
                                    }              
                                };

                                var facadePrirenor = require('" + FormatSystemPathForNodePattern(prirenorConnectorFacadePath) + @"');

                                if (json.process === 1)
                                    facadePrirenor.getInvokeRestActionFunction(json.controllerVersion, responseFacadeFunction, json.enableLog);
                                else if (json.process === 2)
                                    facadePrirenor.getInvokeCustomActionFunction(json.controllerVersion, responseFacadeFunction, json.enableLog);
                                else if (json.process === 3)
                                    facadePrirenor.getAuthenticatorFunction(json.controllerVersion, responseFacadeFunction, json.enableLog);
                                else if (json.process === 4)
                                    facadePrirenor.getCustomAuthenticatorFunction(json.controllerVersion, responseFacadeFunction, json.enableLog);
                                else
                                    callback('edgejs process not defined', null);                   
                            }
                            catch(err) {
                                callback(err, null);
                            }
                        }");
            }
            catch (Exception ex) {
                throw new LoadEdgejsException(string.Format("Cannot load edgejs controller function"), ex);
            }
        }

        /// <summary>
        /// Removes the function properties.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void RemoveFuncProperties(dynamic obj)
        {
            // Only ExpandoObject instances are examined; any other reply shape, or null, is left
            // unchanged.
            if (obj != null && obj.GetType() == typeof(ExpandoObject))
            {
                List<string> toRemove = new List<string>();
                IDictionary<string, object> expandoObj = obj as IDictionary<string, object>;
                if (expandoObj != null)
                {
                    toRemove.Clear();
                    foreach (KeyValuePair<string, object> kvp in expandoObj)
                    {
                        if (kvp.Value != null)
                        {
                            Type type = kvp.Value.GetType();
                            if (type == typeof(ExpandoObject))
                            {
                                //call Func recursively
                                RemoveFuncProperties(kvp.Value);
                            }
                            else if ((type != null && !string.IsNullOrEmpty(type.FullName)) && type.FullName.StartsWith("System.Func"))
                            {
                                // Keys are collected first and removed after the loop, because
                                // removing entries from the dictionary while enumerating it would
                                // throw.
                                toRemove.Add(kvp.Key);
                            }
                        }
                    }

                    foreach (string propertyName in toRemove)
                    {
                        expandoObj.Remove(propertyName);
                    }
                }
            }
        }
        #endregion
    }
}
