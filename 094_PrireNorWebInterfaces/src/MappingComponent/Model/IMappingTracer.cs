/*
 * Declares tracing hooks for a mapping transformation. Three ShouldTrace checks tell a caller
 * whether to trace before the transformation, after it, or on metadata load. Matching On callbacks
 * receive the mapping XML, optionally with JSON data and a content type, and there are also
 * callbacks for error messages and JSON mapping metadata.
 */
using PrireNor.Web.Interfaces.MappingComponent.DataSources;

namespace PrireNor.Web.Interfaces.MappingComponent.Model
{
    public interface IMappingTracer
    {
        bool ShouldTraceOnBeforeTransformation();
        bool ShouldTraceOnAfterTransformation();
        bool ShouldTraceOnMetadataLoadTransformation();
        void OnTraceBeforeTransformation(string xmlMappingData);
        void OnTraceBeforeTransformation(string xmlMappingData, string jsonData);
        void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType);
        void OnTraceAfterTransformation(string xmlMappingData);
        void OnTraceAfterTransformation(string xmlMappingData, string jsonData);
        void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType);
        void OnMappingError(string errorMessage);
        void OnMappingMetadataLoad(string jsonMappingMetadata);
    }
}
