using PrireNor.Defs.Traces;
using Prirenor.Trace;

namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// SAP CLoud Platform Trace Properties
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.TracePropertiesBase" />
    public class SapTraceProperties : TracePropertiesBase
    {
        /// <summary>
        /// SAP traces default to the Work category.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Work.ToString("G");
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the radication number.
        /// </summary>
        /// <value>
        /// The radication number.
        /// </value>
        public string RadNumber { get; set; }

        /// <summary>
        /// Gets or sets the SAP Function.
        /// </summary>
        /// <value>
        /// The SAP Function.
        /// </value>
        public string SapFunction { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public override string Category { get; set; } = DefaultCategory;
    }
}
