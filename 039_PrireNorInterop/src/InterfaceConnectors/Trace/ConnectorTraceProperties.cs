using PrireNor.Defs.Traces;
using Prirenor.Trace;

namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// Connector Trace Properties
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.TracePropertiesBase" />
    public class ConnectorTraceProperties : TracePropertiesBase
    {
        /// <summary>
        /// All connector traces go to the Work category unless Category is set.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Work.ToString("G");

        /// <summary>
        /// Gets or sets the radication number.
        /// </summary>
        /// <value>
        /// The radication number.
        /// </value>
        public string RadNumber { get; set; }

        /// <summary>
        /// Gets or sets the identifier case.
        /// </summary>
        /// <value>
        /// The identifier case.
        /// </value>
        public string IdCase { get; set; }

        /// <summary>
        /// Gets or sets the name of the connector.
        /// </summary>
        /// <value>
        /// The name of the connector.
        /// </value>
        public string ConnectorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the action.
        /// </summary>
        /// <value>
        /// The name of the action.
        /// </value>
        public string ActionName { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public override string Category { get; set; } = DefaultCategory;
    }
}
