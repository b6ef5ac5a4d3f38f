/*
 * Validates the arguments for connector authentication and forwards them to the Node.js engine.
 * Along the way, the JSON globals are turned into text and the enum values into lower-case names.
 * The class holds no state besides the injected engines, and both methods return the Node.js
 * engine's response unchanged.
 */
using System;
using System.Globalization;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Connectors;
using PrireNor.Interop.InterfaceConnectors.Excel;
using PrireNor.Interop.InterfaceConnectors.Model;
using PrireNor.Interop.InterfaceConnectors.NodejsEngine;
using Newtonsoft.Json.Linq;

namespace PrireNor.Interop.InterfaceConnectors
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class ConnectorEngine : IConnectorEngine
    {
        private readonly INodejsEngine _nodejsEngine;
        private readonly IExcelConnectorEngine _excelConnectorEngine;

        public ConnectorEngine(INodejsEngine nodejsEngine, IExcelConnectorEngine excelConnectorEngine)
        {
            _nodejsEngine = nodejsEngine;
            _excelConnectorEngine = excelConnectorEngine;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null path, globals or culture. Throws
        /// ArgumentException, whose message is only the parameter name, for a null or empty runtime
        /// version. An empty path is accepted.
        /// </summary>
        public ConnectorResponse ExecuteCustomAuthentication(string connectorPath, string runtimeVersion, JObject globals, CultureInfo culture)
        {
            if (connectorPath == null)
            {
                throw new ArgumentNullException(nameof(connectorPath));
            }
            if (globals == null)
            {
                throw new ArgumentNullException(nameof(globals));
            }
            if (culture == null)
            {
                throw new ArgumentNullException(nameof(culture));
            }
            if (string.IsNullOrEmpty(runtimeVersion))
            {
                throw new ArgumentException(nameof(runtimeVersion));
            }

            return _nodejsEngine.ExecuteCustomAuthentication(connectorPath, runtimeVersion, globals.ToString(), culture);
        }

        /// <summary>
        /// Uses the same checks as custom authentication, but on restUrl instead of a path. The two
        /// enums are not validated, so any value is sent as its lower-cased ToString text.
        /// </summary>
        public ConnectorResponse ExecuteAuthentication(string runtimeVersion, JObject globals, AuthenticationType authenticationType, string restUrl, HttpOperation httpOperation, CultureInfo culture)
        {
            if (globals == null)
            {
                throw new ArgumentNullException(nameof(globals));
            }

            if (restUrl == null)
            {
                throw new ArgumentNullException(nameof(restUrl));
            }

            if (culture == null)
            {
                throw new ArgumentNullException(nameof(culture));
            }
            if (string.IsNullOrEmpty(runtimeVersion))
            {
                throw new ArgumentException(nameof(runtimeVersion));
            }

            // globals.ToString() writes the object as indented JSON text, which the engine
            // receives instead of the JObject.
            return _nodejsEngine.ExecuteAuthentication(runtimeVersion, globals.ToString(), authenticationType.ToString().ToLower(), restUrl, httpOperation.ToString().ToLower(), culture);
        }
    }
}
