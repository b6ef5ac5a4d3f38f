using System;
using System.Collections.Generic;
using Vision.Web.Integration.SAPConnector.SAPClasses;

namespace PrireNor.WFES.Connectors.Model
{
    /// <summary>
    /// Represent a connector instance including its configuration and mappings
    /// </summary>
    public class ConnectorInstance
    {
        /// <summary>
        /// Gets or sets the connector parent guid.
        /// </summary>
        /// <value>The connector parent guid.</value>
        public Guid ParentGuid { get; set; }

        /// <summary>
        /// Gets or sets the connector version.
        /// </summary>
        /// <value>The connector version.</value>
        public ConnectorInstanceVersion Version { get; set; }

        /// <summary>
        /// Gets or sets the connector configuration guid.
        /// </summary>
        /// <value>The connector configuration guid.</value>
        public Guid ConfigurationGuid { get; set; }

        /// <summary>
        /// Gets or sets the connector name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the connector import mapping xml.
        /// </summary>
        /// <value>The import mapping guid.</value>
        public string ImportMappingGuid { get; set; }

        /// <summary>
        /// Gets or sets the connector export mapping xml.
        /// </summary>
        /// <value>The export mapping unique ID.</value>
        public string ExportMappingGuid { get; set; }

        /// <summary>
        /// Gets or sets the connector tables mapping xml.
        /// </summary>
        /// <value>The tables mapping unique ID.</value>
        public string TablesMappingGuid { get; set; }

        /// <summary>
        /// Gets or sets the connector configuration for SAP.
        /// </summary>
        /// <value>The SAP configuration.</value>
        public ConfigurationConector Configuration { get; set; }

        /// <summary>
        /// Gets or sets the system exception action.
        /// </summary>
        /// <value>The system exception action.</value>
        public string SystemExceptionAction { get; set; }

        /// <summary>
        /// Gets or sets the system exception transition.
        /// </summary>
        /// <value>The system exception transition.</value>
        public Guid SystemExceptionTransition { get; set; }

        /// <summary>
        /// Gets or sets the bapi exceptions that are cathed by the connector.
        /// </summary>
        /// <value>The bap i_ exceptions.</value>
        public List<BAPI_Exception> BAPI_Exceptions { get; set; }
    }
}
