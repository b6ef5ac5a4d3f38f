/*
 * Holds one timing result with a name, whole seconds plus leftover milliseconds, and an open set
 * of extra measures for JSON reports.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.PerformanceMeasureStadistics
{
    public class MeasuredCode
    {
        #region Properties

        public MeasuredCode()
        {
            CustomMeasures = new Dictionary<string, object>();
        }

        public string Name { get; set; }

        public int Seconds { get; set; }

        public int MiliSeconds { get; set; }

        /// <summary>
        /// Combines both parts, e.g. Seconds 2 and MiliSeconds 350 give 2350.
        /// </summary>
        public int TotalMiliSeconds
        {
            get
            {
                return MiliSeconds + Seconds * 1000;
            }
        }

        /// <summary>
        /// Excluded from the JSON output.
        /// </summary>
        [JsonIgnore]
        public long Ticks { get; set; }

        public Dictionary<string, object> CustomMeasures { get; set; }

        #endregion
    }
}
