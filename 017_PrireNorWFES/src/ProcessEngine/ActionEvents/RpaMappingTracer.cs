/*
 * Implements IMappingTracer as a no-op tracer. Each ShouldTrace check returns false, and each
 * trace, error and metadata-load callback has an empty body, so nothing passed to an instance is
 * recorded.
 */
using PrireNor.Web.Interfaces.MappingComponent.Model;

namespace PrireNor.WFES.ProcessEngine.ActionEvents
{
    public class RpaMappingTracer : IMappingTracer
    {
        public bool ShouldTraceOnBeforeTransformation()
        {
            return false;
        }

        public bool ShouldTraceOnAfterTransformation()
        {
            return false;
        }

        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            return false;
        }

        public void OnTraceBeforeTransformation(string xmlMappingData)
        {
        }

        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
        }

        /// <summary>
        /// Mapping errors are dropped as well; reporting one neither throws nor logs anything.
        /// </summary>
        public void OnMappingError(string errorMessage)
        {
        }

        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
        }

        /// <summary>
        /// The overloads that take a content type discard their arguments just as the shorter ones
        /// do.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }
    }
}
