using System.Diagnostics;
using Prirenor.MD.Trace;
using Prirenor.Injection.Attributes;
using Vision.Trace;

namespace Prirenor.MD.Services.Trace
{
    /// <summary>
    /// Class responsible for tracing log information
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class Tracer : ITracer
    {
        /// <summary>
        /// Gets a PrireNor tracer for metadata
        /// </summary>
        private static Vision.Trace.Tracer MetadataTracer
        {
            get
            {
                // Every message goes to the persistence trace, fetched again on each access.
                return TraceManager.GetTrace(PrireNorTraces.EntityManager_MD);
            }
        }

        /// <summary>
        /// Validate if level is enabled
        /// </summary>
        /// <param name="level">Level to validate</param>
        /// <returns>True if level is enabled, False otherwise</returns>
        public bool IsLevelEnabled(TraceLevel level)
        {
            return MetadataTracer.IsLevelEnabled(level);
        }

        /// <summary>
        /// Writes a trace informative message
        /// </summary>
        /// <param name="message">Message to trace</param>
        public void TraceInformation(string message)
        {
            MetadataTracer.TraceInformation(message);
        }

        /// <summary>
        /// Writes a trace warning message
        /// </summary>
        /// <param name="message">Message to trace</param>
        public void TraceWarning(string message)
        {
            MetadataTracer.TraceWarning(message);
        }

        /// <summary>
        /// Writes a trace error message
        /// </summary>
        /// <param name="message">Message to trace</param>
        public void TraceError(string message)
        {
            MetadataTracer.TraceError(message);
        }

        /// <summary>
        /// Gets an instance of the Metadata trace object
        /// </summary>
        /// <returns> A <see cref='ITracer'/> ready to use</returns>
        public static ITracer GetTracer()
        {
            return new Tracer();
        }
    }
}
