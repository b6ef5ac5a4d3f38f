/*
 * Points the base CJobScheduleAdapterDA at the CUSTOMJOBSCHEDULE table and marks its content type
 * as Metadata; the queries themselves come from the base class.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Job.DA
{
    /// <summary>
    /// This handles the Schedule Information
    /// </summary>
    public class CCustomJobScheduleDA : CJobScheduleAdapterDA
    {
        #region Class Constructor

        public CCustomJobScheduleDA()
        {
        }

        #endregion

        #region Abstract Class Methods

        /// <summary>
        /// Called by the base class to choose the schedule table; no other setup is done here.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Metadata;
            m_sDBJobScheduleTableName = "CUSTOMJOBSCHEDULE";
        }

        #endregion
    }
}
