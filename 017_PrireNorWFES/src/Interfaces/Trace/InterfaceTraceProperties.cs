using Prirenor.Trace;
using PrireNor.Defs.Traces;

namespace PrireNor.WFES.Interfaces.Trace
{
    /// <summary>
    /// Specific extension of TraceProperties to use in this library, indicating the Category for traces created in this project
    /// </summary>
    public class InterfaceTraceProperties : TracePropertiesBase
    {
        /// <summary>
        /// default trace category
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Connectors.ToString("G"); //Default category, can't be changed
        
        public string NamePrefix { get; set; }

        /// <summary>
        /// Gets or sets the RAD number.
        /// </summary>
        /// <value>
        /// The RAD number.
        /// </value>
        public string RadNumber { get; set; }
        
        /// <summary>
        /// The category defaults to InterfaceTrace. It is settable, but new instances always start
        /// with that value.
        /// </summary>
        public override string Category { get; set; } = DefaultCategory;

        public InterfaceTraceProperties()
        {
        }
    }
}
