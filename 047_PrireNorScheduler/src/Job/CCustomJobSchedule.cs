using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.Job.DA;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Class for a custom job schedule
    /// </summary>
    public class CCustomJobSchedule : CJobScheduleAdapter, IJobSchedule 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJobSchedule"/> class.
        /// </summary>
        internal CCustomJobSchedule(int idJobSchedule)
            : base(idJobSchedule)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJobSchedule"/> class.
        /// </summary>
        internal CCustomJobSchedule(int idJobSchedule, int idJob, string sSchName, bool bSchRecurring, DateTime dSchStartDate,
                           int iOccurs, SchType iSchType)
            : base(idJobSchedule, idJob, sSchName, bSchRecurring, dSchStartDate, iOccurs, iSchType)
        { }


        /// <summary>
        /// Initializes the members internal for the object.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            // A custom schedule uses only the Custom schedule data access object.
            m_oJobScheduleDA = new CCustomJobScheduleDA();
            // The factory checks this value after construction.
            this.m_eContentType = JobContentType.Metadata;
        }
    }
}
