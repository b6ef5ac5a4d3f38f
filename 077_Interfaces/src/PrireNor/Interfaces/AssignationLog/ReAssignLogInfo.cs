/*
 * Plain settable record of a reassignment: workflow, case, task and work item ids, old and new
 * user ids, IdAdmonUser and the old assignment date; nothing is nullable.
 */
using System;

namespace Prirenor.Interfaces.AssignationLog
{
    public class ReAssignLogInfo
    {
        #region Properties

        public int IdWorkflow { get; set; }

        public int IdCase { get; set; }

        public int IdTask { get; set; }

        public long IdWorkItem { get; set; }

        public int IdOldUser { get; set; }

        public int IdNewUser { get; set; }

        public int IdAdmonUser { get; set; }

        public DateTime RlOldAssignDate { get; set; }

        #endregion Properties
    }
}
