/*
 * Plain data holder for one activity of a case: case, workflow and work-item ids, process and
 * activity names, an optional start date, and guids of the task, process, work item and optional
 * parent and previous work items.
 */
using System;

namespace Prirenor.BusinessEntities.Processes
{
    public class ActivityMap
    {
        public int IdCase { get; set; }
   
        public int IdWorkFlow { get; set; }

        public long IdWorkItem { get; set; }

        public string NameProcess { get; set; }

        public string NameActivity { get; set; }

        public DateTime? InitDateActivity { get; set; }

        public Guid GuidTask { get; set; }

        public Guid GuidProcess { get; set; }

        public Guid GuidWorkItem { get; set; }

        public Guid? GuidParentWorkItem { get; set; }

        public Guid? GuidPreviosWorkItem { get; set; }

        public string DisplayNameActivity { get; set; }

    }
}
