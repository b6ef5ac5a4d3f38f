using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.Job.DA;
using Prirenor.Interfaces.Jobs;
using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;
using Prirenor.Metadata.Authorization;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Class for an internal job schedule
    /// </summary>
    public class CInternalJobSchedule : CJobScheduleAdapter, ICInternalJobSchedule 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJobSchedule"/> class.
        /// </summary>
        internal CInternalJobSchedule(int idJobSchedule)
            : base(idJobSchedule)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJobSchedule"/> class.
        /// </summary>
        internal CInternalJobSchedule(int idJobSchedule, int idJob, string sSchName, bool bSchRecurring, DateTime dSchStartDate,
                            int iOccurs, SchType iSchType)
            : base(idJobSchedule, idJob, sSchName, bSchRecurring, dSchStartDate, iOccurs, iSchType)
        { }

        /// <summary>
        /// Initializes the members internal for the object.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            // Built-in schedules read and write through the Internal schedule data access class.
            m_oJobScheduleDA = new CInternalJobScheduleDA();
            // The factory checks this value right after construction.
            this.m_eContentType = JobContentType.Data;
        }
    }
}
