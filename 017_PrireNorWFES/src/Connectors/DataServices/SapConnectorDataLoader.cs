/*
 * Builds a ConnectorInstance for one SAP connector from JSON held by the connector services
 * facade. GetConnectorInstance reads the instance JSON for its name and mapping references. It
 * then follows the configuration reference to a second JSON document and picks the section for the
 * current environment reported by the DA facade. That section becomes a ConfigurationConector,
 * with the password decrypted through the encryption service. Exception rules are then copied onto
 * the same instance: a list of BAPI exceptions plus one system exception action and transition.
 * GetEntityGuidById is separate and resolves an entity id through the static DataContext.
 */
using PrireNor.Commons.Encrypt;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Systems.Connectors;
using Prirenor.MD.Services.Systems.Connectors;
using PrireNor.WFES.Connectors.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorInstance = PrireNor.WFES.Connectors.Model.ConnectorInstance;
using Vision.Web.Integration.SAPConnector.SAPClasses;

namespace PrireNor.WFES.Connectors.DataServices
{
    /// <summary>
    /// Sap Connector Data Loader
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class SapConnectorDataLoader : ISapConnectorDataLoader
    {
        /// <summary>
        /// The encryption service for the sap passwors
        /// </summary>
        private readonly IEncryptionService _encryptionService;

        /// <summary>
        /// The connector service facade to get the connector information
        /// </summary>
        private IConnectorServicesFacade _connectorServiceFacade;

        /// <summary>
        /// The Fcade service that provides information about the Prirenor Entities and Attributes
        /// </summary>
        private IDAFacade _DAService;

        /// <summary>
        /// Only these three services are kept as instance state, so results depend on them, on the
        /// guid passed in and on the static DataContext.
        /// </summary>
        public SapConnectorDataLoader(
            IConnectorServicesFacade connectorServiceFacade,
            IDAFacade DAService,
            IEncryptionService encryptionService)
        {
            _connectorServiceFacade = connectorServiceFacade;
            _DAService = DAService;
            _encryptionService = encryptionService;
        }

        /// <summary>
        /// Gets the connector instance.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public ConnectorInstance GetConnectorInstance(Guid guid)
        {
            // The stored instance is a JSON string. SelectToken returns null for a missing path
            // and the ToString calls below then throw, so the name, both mapping refs and the
            // configuration ref must be present.
            var jsonString = _connectorServiceFacade.GetConnectorInstance(guid).Json;
            var json = JObject.Parse(jsonString);

            // The mapping references stay strings here; SapConnectorManager parses them with
            // Guid.Parse, so a malformed ref fails there rather than in this loader.
            var connectorInstance = new ConnectorInstance()
            {
                Name = json.SelectToken("general.name").ToString(),
                ImportMappingGuid = json.SelectToken("general.inputmapping.baref.ref").ToString(),
                ExportMappingGuid = json.SelectToken("general.outputmapping.baref.ref").ToString(),
                Configuration = GetActualEnvironmentConfiguration(json)
            };

            // Runs after the initializer, so the exception settings are attached to the fully
            // built instance; both steps read the same instance JSON.
            SetExceptionConfiguration(connectorInstance, json);

            return connectorInstance;
        }

        /// <summary>
        /// Gets the entity unique identifier by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public Guid GetEntityGuidById(int id)
        {
            // Resolves through the static DataContext rather than the injected facades, so this
            // lookup cannot be replaced through the constructor.
            return DataContext.Entities.GetEntityById(id).Guid;
        }

        /// <summary>
        /// Sets the exception for BAPI's and System exceptions.
        /// </summary>
        /// <param name="connectorInstance">The connector instance.</param>
        /// <param name="json">The json.</param>
        private void SetExceptionConfiguration(ConnectorInstance connectorInstance, JObject json)
        {
            // Going by the bodies, SetSystemException fills BAPI_Exceptions and SetBAPIExceptions
            // sets the single system exception action and transition. The two write different
            // members, so their order does not change the result.
            SetSystemException(connectorInstance, json);
            SetBAPIExceptions(connectorInstance, json);
        }

        /// <summary>
        /// Sets the system exception action and transition.
        /// </summary>
        /// <param name="connectorInstance">The connector instance.</param>
        /// <param name="json">The json.</param>
        private void SetBAPIExceptions(ConnectorInstance connectorInstance, JObject json)
        {
            // The action is required, because a missing exceptions.system.action throws. The
            // transition is optional and falls back to Guid.Empty, which consumers can test
            // instead of a null.
            connectorInstance.SystemExceptionAction = json.SelectToken("exceptions.system.action").ToString();
            var transition = json.SelectToken("exceptions.system.transition.baref.ref");
            if (transition != null)
            {
                // Guid.Parse throws a FormatException when the ref is present but is not a guid
                // string.
                connectorInstance.SystemExceptionTransition = Guid.Parse(transition.ToString());
            }
            else
            {
                // Avoid null references 
                connectorInstance.SystemExceptionTransition = Guid.Empty;
            }
        }

        /// <summary>
        /// Sets the BAPI exceptions.
        /// </summary>
        /// <param name="connectorInstance">The connector instance.</param>
        /// <param name="json">The json.</param>
        private void SetSystemException(ConnectorInstance connectorInstance, JObject json)
        {
            // The as cast yields null if exceptions.bapi is missing or is not an array, and the
            // foreach then throws. The array must therefore exist; an empty array leaves an empty
            // list.
            var bapiExceptions = json.SelectToken("exceptions.bapi") as JArray;
            // A fresh list replaces any earlier one, so calling this twice on the same instance
            // does not duplicate entries.
            connectorInstance.BAPI_Exceptions = new List<BAPI_Exception>();
            foreach (var bapiException in bapiExceptions)
            {
                BAPI_Exception systemException = new BAPI_Exception();
                // exceptionkey, action, message and documentation are all required per entry; any
                // missing one throws and aborts the whole load.
                systemException.ExceptionKey = bapiException.SelectToken("exceptionkey").ToString();
                systemException.Action = bapiException.SelectToken("action").ToString();
                systemException.Message = bapiException.SelectToken("message").ToString();
                systemException.Documentation = bapiException.SelectToken("documentation").ToString();
                // Only the transition is optional per entry; when absent it is stored as
                // Guid.Empty, the same convention as the system exception.
                var transitionToken = bapiException.SelectToken("transition.baref.ref");
                if (transitionToken != null)
                {
                    systemException.Transition = Guid.Parse(transitionToken.ToString());
                }
                else
                {
                    // Avoid null references 
                    systemException.Transition = Guid.Empty;
                }

                connectorInstance.BAPI_Exceptions.Add(systemException);
            }
        }

        /// <summary>
        /// Gets the actual environment configuration.
        /// </summary>
        /// <param name="json">The configuration json.</param>
        /// <returns></returns>
        private ConfigurationConector GetActualEnvironmentConfiguration(JObject json)
        {
            // new Guid(string) throws on text that is not in a guid format, so a bad configuration
            // reference aborts the load before the facade is called.
            var refe = json.SelectToken("configuration.baref.ref").ToString();
            var connectorConfigurationGuid = new Guid(refe);
            var jsonConfString = _connectorServiceFacade.GetConnectorConfiguration(connectorConfigurationGuid).Json;
            var jsonConf = JObject.Parse(jsonConfString);

            // The environment decides which section is read, so the same connector configuration
            // yields different hosts and credentials per environment.
            var environmentType = _DAService.GetCurrentEnvironment();

            // A null result, meaning no section for this environment, makes the Children call
            // below throw.
            var actualConfSection = GetActualConfToken(jsonConf, environmentType);

            // The configuration name comes from the shared data section, not the environment
            // section; a missing data section throws at dataSection.Value.
            var dataSection = jsonConf.Properties().FirstOrDefault(x => x.Name == "data");
            // Children<JObject>() keeps only direct children that are objects, so settings are
            // read from objects inside the environment section, such as array items, not from
            // properties placed on it directly. If several objects share a setting name,
            // FirstOrDefault takes the first one. The sequence is lazy and is enumerated again by
            // each lookup below.
            var properties = actualConfSection.Children<JObject>().Properties();
            var nameProperty = dataSection.Value.Children<JObject>().Properties().FirstOrDefault(x => x.Name == "Name");
            var appServerHostProperty = properties.FirstOrDefault(x => x.Name == "AppServerHost");
            var clientProperty = properties.FirstOrDefault(x => x.Name == "Client");
            var userProperty = properties.FirstOrDefault(x => x.Name == "User");
            var userPasswordProperty = properties.FirstOrDefault(x => x.Name == "UserPassword");
            var systemNumberProperty = properties.FirstOrDefault(x => x.Name == "SystemNumber");
            var languageProperty = properties.FirstOrDefault(x => x.Name == "Language");
            var idleTimeoutProperty = properties.FirstOrDefault(x => x.Name == "IdleTimeout");
            var sncModeProperty = properties.FirstOrDefault(x => x.Name == "SncMode");
            var sncLibraryPath = properties.FirstOrDefault(x => x.Name == "SncLibraryPath");
            var sncMyNameProperty = properties.FirstOrDefault(x => x.Name == "SncMyName");
            var sncPartnerNameProperty = properties.FirstOrDefault(x => x.Name == "SncPartnerName");
            var sncQOPProperty = properties.FirstOrDefault(x => x.Name == "SncQOP");
            var poolSize = properties.FirstOrDefault(x => x.Name == "PoolSize");
            var peakConnections = properties.FirstOrDefault(x => x.Name == "PeakConnectionsLimit");

            // Missing settings become empty strings, except PoolSize and PeakConnectionsLimit,
            // which default to "5" and "10". All values stay strings; for example, a numeric
            // PoolSize of 8 becomes "8".
            return new ConfigurationConector
            {
                ConfigurationName = nameProperty != null ? nameProperty.Value.ToString() : string.Empty,
                AppServerHost = appServerHostProperty != null ? appServerHostProperty.Value.ToString() : string.Empty,
                Client = clientProperty != null ? clientProperty.Value.ToString() : string.Empty,
                UserName = userProperty != null ? userProperty.Value.ToString() : string.Empty,
                Password = userPasswordProperty != null ? DecryptString(userPasswordProperty.Value.ToString()) : string.Empty,
                SystemNumber = systemNumberProperty != null ? systemNumberProperty.Value.ToString() : string.Empty,
                Language = languageProperty != null ? languageProperty.Value.ToString() : string.Empty,
                ConnectionIdleTimeout = idleTimeoutProperty != null ? idleTimeoutProperty.Value.ToString() : string.Empty,
                SncMode = sncModeProperty != null ? sncModeProperty.Value.ToString() : string.Empty,
                SncLibraryPath = sncLibraryPath != null ? sncLibraryPath.Value.ToString() : string.Empty,
                SncMyName = sncMyNameProperty != null ? sncMyNameProperty.Value.ToString() : string.Empty,
                SncPartnerName = sncPartnerNameProperty != null ? sncPartnerNameProperty.Value.ToString() : string.Empty,
                SncQOP = sncQOPProperty != null ? sncQOPProperty.Value.ToString() : string.Empty,
                PoolSize = poolSize != null ? poolSize.Value.ToString() : "5",
                PeakConnectionsLimit = peakConnections != null ? peakConnections.Value.ToString() : "10"
            };
        }

        /// <summary>
        /// Null or empty text returns an empty string without calling the encryption service, so a
        /// blank stored password gives a blank Password rather than a decryption attempt.
        /// </summary>
        private string DecryptString(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return _encryptionService.DecryptData(value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the actual environment conf token.
        /// </summary>
        /// <param name="jsonConf">The json conf.</param>
        /// <param name="environmentType">Type of the environment.</param>
        /// <returns></returns>
        private JToken GetActualConfToken(JObject jsonConf, Defs.EnvironmentType environmentType)
        {
            // Section names are shifted one step: PRODUCTION reads environments.prod, STAGING
            // reads environments.test and TEST reads environments.dev.
            switch (environmentType)
            {
                case Defs.EnvironmentType.PRODUCTION:
                    return jsonConf.SelectToken("environments.prod");
                case Defs.EnvironmentType.STAGING:
                    return jsonConf.SelectToken("environments.test");
                case Defs.EnvironmentType.TEST:
                    return jsonConf.SelectToken("environments.dev");
            }

            // Any other environment uses its lowercased enum name, so a member named Demo would
            // select environments.demo. SelectToken returns null when that section is absent.
            var node = String.Format("environments.{0}", environmentType.ToString().ToLower());
            var environment = jsonConf.SelectToken(node);
            return environment;
        }
    }
}
