/*
 * Plain settable record tying workflow, case, task and user ids and a long work item id to an
 * entry date; IdAssignationLogType is its only nullable field.
 */
using System;

namespace Prirenor.Interfaces.AssignationLog
{
    public class AssignationLogInfo
    {
        #region Properties

        public int IdWorkflow { get; set; }

        public int IdCase { get; set; }

        public int IdTask { get; set; }

        public long IdWorkItem { get; set; }

        public int IdUser { get; set; }

        public DateTime AlEntryDate { get; set; }

        public int? IdAssignationLogType { get; set; }

        #endregion Properties
    }
}
