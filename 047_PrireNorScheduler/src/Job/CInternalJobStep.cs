using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.Job.DA;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Class for an internal job step
    /// </summary>
    public class CInternalJobStep : CJobStepAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJobStep"/> class.
        /// </summary>
        internal CInternalJobStep(int idJobStep)
            : base(idJobStep)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJobStep"/> class.
        /// </summary>
        internal CInternalJobStep(int idJobStep, int idJob, string sName, string sDescription, string sCode, int idRunAsUser,
            int iOrder, OnEndStep OnStepSuccess, OnEndStep OnStepFailure)
            : base(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJobStep"/> class for steps using rules.
        /// </summary>
        /// <param name="idJobStep">The id job step.</param>
        /// <param name="idJob">The id job.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sDescription">The s description.</param>
        /// <param name="sCode">The s code.</param>
        /// <param name="idRunAsUser">The id run as user.</param>
        /// <param name="iOrder">The i order.</param>
        /// <param name="OnStepSuccess">if set to <c>true</c> [on step success].</param>
        /// <param name="OnStepFailure">if set to <c>true</c> [on step failure].</param>
        internal CInternalJobStep(int idJobStep, int idJob, string sName, string sDescription, string sCode, int idRunAsUser,
            int iOrder, OnEndStep OnStepSuccess, OnEndStep OnStepFailure, Guid RuleGuid)
            : base(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure, RuleGuid)
        { }

        /// <summary>
        /// Initializes the members internal for the object.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            // Built-in steps read and write through the Internal step data access class.
            m_oJobStepDA = new CInternalJobStepDA();
            // The factory checks this value right after construction.
            this.m_eContentType = JobContentType.Data;
        }
    }
}
