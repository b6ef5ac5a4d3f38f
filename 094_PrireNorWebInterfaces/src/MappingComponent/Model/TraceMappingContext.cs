/*
 * Carries three mapping trace switches and a trace path. A new instance has every switch turned on
 * and an empty path, so callers that do not want tracing must switch it off explicitly.
 */
namespace PrireNor.Web.Interfaces.MappingComponent.Model
{
    public class TraceMappingContext
    {
        public bool IsTraceBeforeTransformationEnable { get; set; }

        public bool IsTraceAfterTransformationEnable { get; set; }

        public bool IsMappingDataTraceEnable { get; set; }

        public string TracePath { get; set; }

        public TraceMappingContext()
        {
            IsTraceBeforeTransformationEnable = true;
            IsTraceAfterTransformationEnable = true;
            IsMappingDataTraceEnable = true;
            TracePath = string.Empty;
        }

        
    }
}
