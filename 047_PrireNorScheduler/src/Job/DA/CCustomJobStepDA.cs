/*
 * Points the base CJobStepAdapterDA at the CUSTOMJOBSTEP table with content type Metadata; the
 * step queries themselves come from the base class.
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
    public class CCustomJobStepDA : CJobStepAdapterDA
    {
        public CCustomJobStepDA()
        {
        }

        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Metadata;
            m_sDBJobStepTableName = "CUSTOMJOBSTEP";
        }
    }
}
