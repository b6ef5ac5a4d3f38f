/*
 * Moves JSON between connectors and the Prirenor mapping layer. GetJsonGlobals builds the globals
 * object a connector receives, decrypting each authentication and system property value of the
 * current environment. GetJsonDataFromPrirenor asks the mapping controller for a case's data as
 * JSON and unwraps its root. SetJsonDataToPrirenor reshapes a connector's result into an
 * outputs/output envelope before the mapping controller stores it. Both mapping calls pass a
 * ConnectorsMappingTracer tagged with its phase, so traces tell inputs from outputs.
 */
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Connectors;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Commons.Encrypt;
using System;
using System.Linq;
using PrireNor.Interop.InterfaceConnectors.Model;
using Connector = PrireNor.Interop.InterfaceConnectors.Model.Connector;
using ConnectorSystem = PrireNor.Interop.InterfaceConnectors.Model.ConnectorSystem;

#pragma warning disable 1591
namespace PrireNor.Interop.InterfaceConnectors
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectorsDataManager : IConnectorsDataManager
    {
        /// <summary>
        /// Injected dependencies: the mapping controller performs every read and write of case
        /// data, and the encryption service decrypts stored environment values.
        /// </summary>
        private readonly IMappingController _mappingController;
        private readonly IEncryptionService _encryptionService;

        public ConnectorsDataManager(IMappingController mappingController, IEncryptionService encryptionService)
        {
            _mappingController = mappingController;
            _encryptionService = encryptionService;
        }

        public JObject GetJsonGlobals(ConnectorSystem systemDefinition, string projectName)
        {
            if (systemDefinition == null)
            {
                throw new ArgumentNullException("systemDefinition");
            }

            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentException("projectName");
            }

            // Result shape: {"projectname": ..., "authdata": {...}, "systemproperties": {...}}.
            // The two nested objects are attached first and then filled in place.
            var globals = new JObject();
            globals.Add(new JProperty("projectname", projectName));

            var authData = new JObject();
            globals.Add(new JProperty("authdata", authData));
            systemDefinition.CurrentEnvironment.Authentication.ForEach(authProp =>
            {
                // Null or empty stored values become an empty string without calling the
                // decryptor. JObject.Add throws ArgumentException if two entries share a key.
                authData.Add(new JProperty(authProp.Key, !string.IsNullOrEmpty(authProp.Value) ? _encryptionService.DecryptData(authProp.Value) : string.Empty));
            });

            var systemProperties = new JObject();
            globals.Add(new JProperty("systemproperties", systemProperties));
            systemDefinition.CurrentEnvironment.SystemProperties.ForEach(sysProp =>
            {
                systemProperties.Add(new JProperty(sysProp.Key, !string.IsNullOrEmpty(sysProp.Value) ? _encryptionService.DecryptData(sysProp.Value) : string.Empty));
            });

            return globals;
        }

        /// <summary>
        /// Creates the JSON data to be consumed by the connector from Prirenor
        /// </summary>
        /// <param name="scope">The scope to be used.</param>
        /// <param name="mappingGuid">The mapping to use.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="appEntityGuid">The app entity to be used.</param>
        /// <param name="radicationNumber">The workflow instance's radication number.</param>
        /// <param name="connectorName">The connector's name.</param>
        /// <param name="actionName">The connector's action name.</param>
        /// <returns>the JSON ready to be consumed by the connector</returns>
        public JObject GetJsonDataFromPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid appEntityGuid, string radicationNumber, string connectorName, string actionName)
        {
            //VALIDATIONS
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }

            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            // xpathContext and radicationNumber only have to be non-null; empty strings pass
            // through to the mapping controller.
            if (xpathContext == null)
            {
                throw new ArgumentNullException("xpathContext");
            }

            if (radicationNumber == null)
            {
                throw new ArgumentNullException("radicationNumber");
            }

            if (string.IsNullOrEmpty(connectorName))
            {
                throw new ArgumentException("connectorName");
            }

            if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentException("actionName");
            }

            // The mapping result is parsed and its first top-level property's value is kept,
            // dropping the wrapping root. For example, {"r": {"inputs": {...}}} becomes {"inputs":
            // {...}}.
            var result = ExtractChild(JObject.Parse(_mappingController.ExtractFromPrirenor(scope, xpathContext, appEntityGuid, mappingGuid, new ConnectorsMappingTracer(ExecutionPhase.Inputs, radicationNumber, scope.IdCase.ToString(), connectorName, actionName), false, radicationNumber, false)));
            // An empty unwrapped object is replaced by a skeleton with an empty input, so the
            // connector still receives an inputs.input path when the mapping yields nothing.
            if (result.Count == 0)
            {
                return JObject.Parse("{ \"inputs\": {\"input\":{} } }");
            }

            return result;
        }

        /// <summary>
        /// Stores the JSON data to Prirenor 
        /// </summary>
        /// <param name="scope">The scope to be used.</param>
        /// <param name="mappingGuid">The mapping to use.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="appEntityGuid">The app entity to be used.</param>
        /// <param name="radicationNumber">The workflow instance's radication number.</param>
        /// <param name="jsonData">The JSON data returned from the connector that needs to be stored in Prirenor</param>
        /// <param name="connectorName">The connector's name.</param>
        /// <param name="actionName">The connector's action name.</param>
        public void SetJsonDataToPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid appEntityGuid, string radicationNumber, JObject jsonData, string connectorName, string actionName)
        {
            //VALIDATIONS
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }

            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            if (xpathContext == null)
            {
                throw new ArgumentNullException("xpathContext");
            }

            if (radicationNumber == null)
            {
                throw new ArgumentNullException("radicationNumber");
            }

            if (jsonData == null)
            {
                throw new ArgumentNullException("jsonData");
            }

            if (string.IsNullOrEmpty(connectorName))
            {
                throw new ArgumentException("connectorName");
            }

            if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentException("actionName");
            }

            // Ensures the data reaches the store as {"outputs": {"output": {...}}}. Bare data such
            // as {"a": 1} first becomes {"outputs": {"a": 1}}. The property name match is
            // case-sensitive.
            if (!jsonData.Properties().Where(element => element.Name.Equals("outputs")).Any())
            {
                var outputsProperty = new JProperty("outputs", jsonData);
                jsonData = new JObject();
                jsonData.Add(outputsProperty);
            }

            // The outputs value must be a JSON object or the cast throws InvalidCastException.
            // Without an output property, its content is deep-cloned under output, so {"outputs":
            // {"a": 1}} becomes {"outputs": {"output": {"a": 1}}}. An existing output is left as
            // is.
            if (!((JObject)jsonData.SelectToken("outputs")).Properties().Where(element => element.Name.Equals("output")).Any())
            {
                var outputs = (JObject)jsonData.SelectToken("outputs");
                var outputsCloned = new JProperty("output", outputs.DeepClone());
                var newOutputs = new JObject();
                newOutputs.Add(outputsCloned);
                jsonData.Property("outputs").Value = newOutputs;
            }
            // The reshaped JSON is passed as a string, with a tracer in the Outputs phase for the
            // same case, connector and action.
            _mappingController.StoreInPrirenor(scope, xpathContext, appEntityGuid, mappingGuid, jsonData.ToString(), new ConnectorsMappingTracer(ExecutionPhase.Outputs, radicationNumber, scope.IdCase.ToString(), connectorName, actionName), radicationNumber, false);
        }

        /// <summary>
        /// With no child name, returns the first property's value as a JObject, or null when that
        /// value is not an object. With a name, returns the object itself when no property has that
        /// name, and otherwise the first property's value. The only caller here passes no name.
        /// </summary>
        private static JObject ExtractChild(JObject json, string childName = null)
        {
            JObject childJson;
            if (childName == null)
            {
                childJson = (json.First as JProperty).Value as JObject;
            }
            else
            {
                if (!json.Properties().Where(element => element.Name.Equals(childName)).Any())
                {
                    childJson = json;
                }
                else
                {
                    childJson = (json.First as JProperty).Value as JObject;
                }
            }

            return childJson;
        }
    }
}
#pragma warning restore 1591
