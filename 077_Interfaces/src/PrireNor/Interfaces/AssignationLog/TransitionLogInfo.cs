/*
 * Plain settable record of one transition taken in a case by a user at TlEntryDate; both work item
 * ids and the transition type id are nullable.
 */
using System;

namespace Prirenor.Interfaces.AssignationLog
{
    public class TransitionLogInfo
    {
        #region Properties

        public int IdCase { get; set; }

        public long IdTransition { get; set; }

        public int IdUser { get; set; }

        public DateTime TlEntryDate { get; set; }

        public long? IdWorkItemFrom { get; set; }

        public long? IdWorkItemTo { get; set; }

        public int? IdTransitionType { get; set; }

       #endregion Properties
    }
}
