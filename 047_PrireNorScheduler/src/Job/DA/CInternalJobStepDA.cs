/*
 * Points the base CJobStepAdapterDA at the JOBSTEP table with content type Data; the step queries
 * themselves come from the base class.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Job.DA
{
    /// <summary>
    /// This handles the Step Information
    /// </summary>
    public class CInternalJobStepDA : CJobStepAdapterDA
    {
        public CInternalJobStepDA()
        {
        }

        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Data;

            m_sDBJobStepTableName = "JOBSTEP";
        }
    }
}
