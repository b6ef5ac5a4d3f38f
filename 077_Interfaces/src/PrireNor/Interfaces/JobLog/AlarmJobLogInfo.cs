/*
 * Plain holder for one alarm job run; each link to workflow, task, case, work item and job log is
 * nullable.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class AlarmJobLogInfo
    {
        public int IdJob { get; set; }
        public int IdAlarm { get; set; }
        public DateTime RegisterDate { get; set; }
        public int? IdWorkflow { get; set; }
        public int? IdTask { get; set; }
        public int? IdCase { get; set; }
        public long? IdWorkItem { get; set; }
        public int? IdJobLog { get; set; }
    }
}
