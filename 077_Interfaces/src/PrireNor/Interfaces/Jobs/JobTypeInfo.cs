/*
 * Value type describing one job type, as listed by the job manager facade's GetJobTypes.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Job state info.
    /// </summary>
    public struct JobTypeInfo
    {
        public Prirenor.UtilCommon.Scheduler.Enum.JobType Type;
        /// <summary>
        /// Whether this job type is currently enabled.
        /// </summary>
        public bool Enabled;
        public string Name;
        public Prirenor.UtilCommon.Scheduler.Enum.JobContentType ContentJobType;
    }
}
