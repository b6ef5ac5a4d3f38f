/*
 * Holds the values the SAP connector trace strategies use to build file names, with a fixed
 * default category.
 */
using Prirenor.Trace;
using PrireNor.Defs.Traces;

namespace PrireNor.WFES.Connectors.DataServices
{
    public class SapConnectorTraceProperties : TracePropertiesBase
    {
        /// <summary>
        /// Computed once per process; "G" gives the enum member's name.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Connectors.ToString("G");
        public string RadNumber { get; set; }
        public string Function { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Callers may still assign another category.
        /// </summary>
        public override string Category { get; set; } = DefaultCategory;
    }
}
