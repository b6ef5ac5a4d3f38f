using System.Collections.Generic;

namespace Prirenor.Metadata.Scheduler.Custom
{
    /// <summary>
    /// A custom job of the catalog: a scheduled job with steps. Written from 047's callers
    /// (JobMapper, JobsDataManager, CustomJobAdapterDA).
    /// </summary>
    public class Job : Prirenor.Metadata.Scheduler.Job
    {
        public List<JobStep> Steps { get; set; }
    }
}
