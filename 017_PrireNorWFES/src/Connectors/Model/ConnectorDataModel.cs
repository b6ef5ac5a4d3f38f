using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.WFES.Interfaces.Model;

namespace PrireNor.WFES.Connectors.Model
{
    /// <summary>
    /// Class include all data that is necesary for DataModuleIntegrations, EmailIntegrations and SapIntegrations
    /// </summary>
    public class ConnectorDataModel
    {
        /// <summary>
        /// Starts empty rather than null, and the setter drops null, so RadicationNumber never
        /// returns null.
        /// </summary>
        private string _radicationNumber = string.Empty;

        /// <summary>
        /// Gets or sets the application entity id.
        /// </summary>
        /// <value>
        /// The application entity id.
        /// </value>
        public int ApplicationEntityId { get; set; }
        /// <summary>
        /// Gets or sets the global unique identifier connector instance.
        /// </summary>
        /// <value>
        /// The global unique identifier connector instance.
        /// </value>
        public System.Guid GuidConnectorInstance { get; set; }
        /// <summary>
        /// Gets or sets the scopeable.
        /// </summary>
        /// <value>
        /// The scopeable.
        /// </value>
        public IScopeable Scopeable { get; set; }
        /// <summary>
        /// Gets or sets the context entity.
        /// </summary>
        /// <value>
        /// The context entity.
        /// </value>
        public CEntity ContextEntity { get; set; }
        /// <summary>
        /// Gets or sets the context xpath.
        /// </summary>
        /// <value>
        /// The context xpath.
        /// </value>
        public string ContextXpath { get; set; }
        /// <summary>
        /// Gets or sets the caller.
        /// </summary>
        /// <value>
        /// The caller.
        /// </value>
        public InterfaceManagerDataModel.InterfaceCaller Caller { get; set; }

        /// <summary>
        /// Gets or sets the radication number
        /// </summary>
        public string RadicationNumber
        {
            get
            {
                return _radicationNumber;
            }

            set
            {
                // A null assignment is ignored and keeps the previous value instead of clearing
                // it.
                if (value != null)
                {
                    _radicationNumber = value;
                }
            }
        }
    }
}
