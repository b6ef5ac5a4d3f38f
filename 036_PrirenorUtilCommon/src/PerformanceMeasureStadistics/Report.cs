using System.Collections.Generic;

namespace Prirenor.UtilCommon.PerformanceMeasureStadistics
{
    /// <summary>
    /// A named set of measured code blocks, written out by the report serializers.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// MeasuredCodes starts empty, never null.
        /// </summary>
        public Report()
        {
            MeasuredCodes = new List<MeasuredCode>();
        }

        public string Name { get; set; }

        public List<MeasuredCode> MeasuredCodes { get; set; }
    }
}
