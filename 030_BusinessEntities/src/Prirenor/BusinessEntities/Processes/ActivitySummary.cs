/*
 * Plain data holder with an optional user id, assignee name, process name and guid, optional start
 * and finish dates, and a flag for more than one assignee.
 */
using System;

namespace Prirenor.BusinessEntities.Processes
{
    public class ActivitySummary
    {

        public int IdCase { get; set; }

        public Nullable<int> IdUser { get; set; }

        public string AssigneeName { get; set; }

        public string NameProcess { get; set; }

        public DateTime? InitDateActivity { get; set; }

        public DateTime? FinishDateActivity { get; set; }

        public Guid GuidProcess { get; set; }

        public Boolean HasManyAssignees { get; set; }

    }
}
