using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.Job.DA;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Class for a custom job step.
    /// </summary>
    public class CCustomJobStep : CJobStepAdapter, IJobStep, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJobStep"/> class.
        /// </summary>
        internal CCustomJobStep(int idJobStep)
            : base(idJobStep)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJobStep"/> class.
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
        internal CCustomJobStep(int idJobStep, int idJob, string sName, string sDescription, string sCode, int idRunAsUser, 
            int iOrder, OnEndStep OnStepSuccess, OnEndStep OnStepFailure)
            : base(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure)
        { }

        /// <summary>
        /// Overload for steps that run a rule, identified by RuleGuid.
        /// </summary>
        internal CCustomJobStep(int idJobStep, int idJob, string sName, string sDescription, string sCode, int idRunAsUser,
            int iOrder, OnEndStep OnStepSuccess, OnEndStep OnStepFailure, Guid RuleGuid)
            : base(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure, RuleGuid)
        { }

        /// <summary>
        /// Initializes the members internal for the object.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            // A custom step uses only the Custom step data access object.
            m_oJobStepDA = new CCustomJobStepDA();
            // The factory checks this value after construction.
            this.m_eContentType = JobContentType.Metadata;
        }
    }
}
