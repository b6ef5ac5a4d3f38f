/*
 * Carries the level, endpoint and service of one SOA trace. The category defaults to the Api trace
 * category's name, computed once and shared by all instances.
 */
using PrireNor.Defs.Traces;
using Prirenor.Trace;

namespace PrireNor.SOA.Logger
{
    public class SoaTraceProperties : TracePropertiesBase
    {
        private static readonly string DefaultCategory = PrirenorTraceCategory.Api.ToString("G");

        public SOALogManager.SOALogType LogType { get; set; }

        public string Endpoint { get; set; }

        public string Service { get; set; }

        public override string Category { get; set; } = DefaultCategory;
    }
}
