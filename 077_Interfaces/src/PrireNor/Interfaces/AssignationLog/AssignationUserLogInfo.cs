/*
 * Plain settable record of an assignation log entry: workflow, case, task, workitem and user ids,
 * entry date, full name and count, with only the log type nullable.
 */
using System;

namespace Prirenor.Interfaces.AssignationLog
{
    public class AssignationUserLogInfo
    {
        public int IdWorkflow { get; set; }
        public int IdCase { get; set; }
        public int IdTask { get; set; }
        public long IdWorkItem { get; set; }
        public int IdUser { get; set; }
        public DateTime AlEntryDate { get; set; }
        public int? IdAssignationLogType { get; set; }
        public string FullName { get; set; }
        public int ICount { get; set; }
    }
}
