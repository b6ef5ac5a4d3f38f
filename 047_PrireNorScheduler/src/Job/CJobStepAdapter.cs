/*
 * Represents one step of a job as an object that is loaded, edited and saved through a data-access
 * object that a derived class supplies. Each constructor stores the id and calls
 * InitializeMembers, which runs the abstract InitializeMembersInternal so the derived class can
 * set m_oJobStepDA and m_eContentType. The id-only constructor then reads the row through
 * GetJobStepInfo, while the other two fill the fields from their arguments without reading the
 * database. Update, Delete and UpdateJsCode forward the current fields or ids to that data-access
 * object.
 */
using System;
using System.Data;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Custom Job step object Class
    /// </summary>
    public abstract class CJobStepAdapter : Prirenor.UtilCommon.Scheduler.Interfaces.CJobStep, Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep, IDisposable
    {
        #region internal members

        protected int m_idJobStep;
        protected int m_idJob;
        /// <summary>
        /// Held as a byte, so the order is limited to 0–255; the constructors narrow an int into
        /// it.
        /// </summary>
        protected byte m_iOrder;
        protected string m_sName;
        protected string m_sDescription;
        /// <summary>
        /// Neither read by GetJobStepInfo nor set by any constructor, so it holds 0 unless
        /// InitializeMembersInternal or the idRule setter assigns it; Update still always sends it.
        /// </summary>
        protected int m_idRule;
        protected string m_sCode;
        protected int m_idRunAsUser;
        protected OnEndStep m_eOnStepSuccess;
        protected OnEndStep m_eOnStepFailure;
        /// <summary>
        /// Stays Undefined unless InitializeMembersInternal sets it; it decides whether dplyJobStep
        /// is read on load.
        /// </summary>
        protected JobContentType m_eContentType = JobContentType.Undefined;
        protected int m_dplyJobStep;

        #endregion
        #region private members

        // True if object has been already disposed
        private bool m_bDisposed;
        /// <summary>
        /// Must be assigned in InitializeMembersInternal, because the id-only constructor queries
        /// through it before any derived constructor body runs.
        /// </summary>
        protected PrireNor.Scheduler.Job.DA.CJobStepAdapterDA m_oJobStepDA;

        #endregion

        #region Abstract Class Methods

        /// <summary>
        /// Runs inside every base constructor, before the fields are loaded or assigned.
        /// </summary>
        protected abstract void InitializeMembersInternal();

        #endregion

        #region Class Builders

        /// <summary>
        /// Loads an existing step by id; the id is stored first because the load queries by it.
        /// </summary>
        internal CJobStepAdapter(int idJobStep)
        {
            m_idJobStep = idJobStep;

            InitializeMembers();

            // Get object's information.
            GetJobStepInfo();
        }

        /// <summary>
        /// Builds a step from values in hand with no database read; GuidRule stays Guid.Empty and
        /// m_idRule keeps its default.
        /// </summary>
        internal CJobStepAdapter(
            int idJobStep, int idJob, string sName, string sDescription,
            string sCode, int idRunAsUser, int iOrder,
            OnEndStep OnStepSuccess, OnEndStep OnStepFailure)
        {
            m_idJobStep = idJobStep;

            InitializeMembers();

            m_idJob = idJob;
            // The int-to-byte cast is unchecked by default, so an order of 300 is stored as 44
            // (300 − 256) instead of failing.
            m_iOrder = (byte)iOrder;
            m_sName = sName;
            m_sDescription = sDescription;
            m_sCode = sCode;
            m_idRunAsUser = idRunAsUser;
            m_eOnStepSuccess = OnStepSuccess;
            m_eOnStepFailure = OnStepFailure;
        }

        /// <summary>
        /// Same as the previous constructor, but it also sets GuidRule.
        /// </summary>
        internal CJobStepAdapter(
            int idJobStep, int idJob, string sName, string sDescription,
            string sCode, int idRunAsUse, int iOrder,
            OnEndStep OnStepSuccess, OnEndStep OnStepFailure, Guid guidRule)
        {
            m_idJobStep = idJobStep;

            InitializeMembers();

            m_idJob = idJob;
            m_iOrder = (byte)iOrder;
            m_sName = sName;
            m_sDescription = sDescription;
            m_sCode = sCode;
            m_idRunAsUser = idRunAsUse;
            m_eOnStepSuccess = OnStepSuccess;
            m_eOnStepFailure = OnStepFailure;
            GuidRule = guidRule;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only marks the object as disposed; m_oJobStepDA is not disposed here.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
            }
        }
        #endregion

        #region IJobStep Members

        /// <summary>
        /// Set only by the constructor that takes a rule Guid or by callers; the load and Update
        /// shown here do not touch it.
        /// </summary>
        public Guid GuidRule { get; set; }

        /// <summary>
        /// Step Id
        /// </summary>
        public int Id
        {
            get { return m_idJobStep; }
        }

        /// <summary>
        /// Job Id
        /// </summary>
        public int idJob
        {
            get { return m_idJob; }
        }

        /// <summary>
        /// Step order
        /// </summary>
        public byte Order
        {
            get { return m_iOrder; }
            set { m_iOrder = value; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        /// <summary>
        /// Task Description
        /// </summary>
        public string Description
        {
            get { return m_sDescription; }
            set { m_sDescription = value; }
        }

        /// <summary>
        /// Rule Id
        /// </summary>
        public int idRule
        {
            get { return m_idRule; }
            set { m_idRule = value; }
        }

        /// <summary>
        /// Code
        /// </summary>
        public string Code
        {
            get { return m_sCode; }
            set { m_sCode = value; }
        }

        /// <summary>
        /// idRunAsUser
        /// </summary>
        public int idRunAsUser
        {
            get { return m_idRunAsUser; }
            set { m_idRunAsUser = value; }
        }

        /// <summary>
        /// On step success
        /// </summary>
        public OnEndStep OnStepSuccess
        {
            get { return m_eOnStepSuccess; }
            set { m_eOnStepSuccess = value; }
        }

        /// <summary>
        /// On Step Failure
        /// </summary>
        public OnEndStep OnStepFailure
        {
            get { return m_eOnStepFailure; }
            set { m_eOnStepFailure = value; }
        }

        /// <summary>
        /// Job Step Type
        /// </summary>
        public JobContentType ContentType
        {
            get { return m_eContentType; }
        }

        public int DplyJobStep
        {
            get { return m_dplyJobStep; }
            set { m_dplyJobStep = value; }
        }

        /// <summary>
        /// Save step information
        /// </summary>
        public bool Update()
        {
            // Sends the in-memory fields keyed by m_idJobStep; both OnEndStep values are narrowed
            // to byte for the data-access call.
            return m_oJobStepDA.UpdateJobStepData(
               m_idJobStep,
               m_idJob,
               m_sName,
               m_sDescription,
               m_idRule,
               m_sCode,
               m_iOrder,
               m_idRunAsUser,
               (byte)m_eOnStepSuccess,
               (byte)m_eOnStepFailure);
        }

        /// <summary>
        /// Delete step information
        /// </summary>
        public bool Delete()
        {
            // Delete from database
            return m_oJobStepDA.DeleteJobStep(m_idJobStep);
        }

        /// <summary>
        /// Update the code of the job's steps
        /// </summary>
        public bool UpdateJsCode(string newJsCode)
        {
            // Passes the job id, not this step's id, so the data-access method applies the new
            // code at the job level.
            return m_oJobStepDA.UpdateJsCode(m_idJob, newJsCode);
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Initialize members for this object.
        /// </summary>
        private void InitializeMembers()
        {
            m_bDisposed = false;

            InitializeMembersInternal();
        }

        // Get data form the database for this object
        private void GetJobStepInfo()
        {
            // Expects at most one row; the row count decides between filling the fields and
            // throwing.
            DataTable dtItem = m_oJobStepDA.GetJobStep(m_idJobStep);

            if (dtItem.Rows.Count == 1)
            {
                // Job step exists; fill the right variable members
                DataRow oRow = dtItem.Rows[0];

                m_idJob = Convert.ToInt32(oRow["idJob"]);
                // Convert.ToByte throws an OverflowException when the stored order is above 255.
                m_iOrder = Convert.ToByte(oRow["jsOrder"]);
                m_sName = (string)oRow["jsName"];
                // A null description falls back to the step name, and jsName is cast directly just
                // before this, so Description is never null after a successful load.
                m_sDescription = (oRow["jsDescription"] != DBNull.Value) ? (string)oRow["jsDescription"] : (string)oRow["jsName"];
                // A null code stays null, while a null run-as user becomes 0.
                m_sCode = (oRow["jsCode"] != DBNull.Value) ? (string)oRow["jsCode"] : null;
                m_idRunAsUser = (oRow["idRunAsUser"] != DBNull.Value) ? Convert.ToInt32(oRow["idRunAsUser"]) : 0;
                // Values pass through ToString before Convert.ToInt32, so the column may hold a
                // number or numeric text; a null column gives an empty string, which throws a
                // FormatException.
                m_eOnStepSuccess = (OnEndStep)(Convert.ToInt32(oRow["OnStepSuccess"].ToString()));
                m_eOnStepFailure = (OnEndStep)(Convert.ToInt32(oRow["OnStepFailure"].ToString()));

                // Unlike the optional columns above, dplyJobStep has no null check and goes
                // through Convert.ToByte, so a null value or a value above 255 throws.
                if (ContentType == JobContentType.Metadata)
                {
                    m_dplyJobStep = Convert.ToByte(oRow["dplyJobStep"]);
                }
            }
            else
            {
                // Both error cases throw a CSchedulerException whose message is looked up by key,
                // falling back to the English text given here.
                if (dtItem.Rows.Count > 1)
                {
                    // Job Step found the same key more than once.
                    throw(new CSchedulerException(
                        CSchedulerException.ENumberError.CJobStep_Duplicated,
                        CResources.GetResourceString("CJobStep_Duplicated", "Error in Job step definition: Key duplicated.")));
                }
                else if (dtItem.Rows.Count == 0)
                {
                    // Job Step not found
                    throw(new CSchedulerException(
                        CSchedulerException.ENumberError.CJobStep_NotFound,
                        CResources.GetResourceString("CJobStep_NotFound", "Job step not found.")));
                }
            }
            dtItem.Dispose();
        }
        #endregion
    }
}
