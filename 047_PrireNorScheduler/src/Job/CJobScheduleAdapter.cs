/*
 * Represents one job schedule row as an object that can be loaded, edited and saved through a
 * data-access object that a derived class supplies. Both constructors first run InitializeMembers,
 * which calls the abstract InitializeMembersInternal so the derived class can set m_oJobScheduleDA
 * and m_eContentType. After that, the id-only constructor reads the row through
 * GetJobScheduleInfo, while the other constructor fills the fields from its arguments without
 * touching the database. Update and Delete send the current fields or the id back through the same
 * data-access object, and Dispose releases that object.
 */
using System;
using System.Data;

using Prirenor.Metadata.Scheduler;

using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Custom Job Schedule object Class
    /// </summary>
    public abstract class CJobScheduleAdapter : Prirenor.UtilCommon.Scheduler.Interfaces.CJobSchedule, Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule, IDisposable
    {
        #region Internal members

        /// <summary>
        /// Primary key of the schedule; it is fixed at construction and sent as the key by Update
        /// and Delete.
        /// </summary>
        protected int m_idJobSchedule;
        protected int m_idJob;
        protected string m_sName;
        protected bool m_bRecurring;
        protected DateTime m_dStartDate;
        protected int m_iOccurs;
        protected SchType m_eSchType;
        /// <summary>
        /// Stays Undefined unless InitializeMembersInternal changes it; GetJobScheduleInfo reads
        /// dplyJobSchedule only when it is Metadata.
        /// </summary>
        protected JobContentType m_eContentType = JobContentType.Undefined;
        /// <summary>
        /// Loaded from the database only for Metadata content, becoming 0 when the column is null;
        /// otherwise it keeps whatever value it was given.
        /// </summary>
        protected int m_dplyJobSchedule;

        #endregion

        #region Private members

        // True if object has been already disposed
        private bool m_bDisposed;

        // Job schedule data access
        protected PrireNor.Scheduler.Job.DA.CJobScheduleAdapterDA m_oJobScheduleDA;

        #endregion

        #region Abstract Class Methods

        /// <summary>
        /// Called from inside the base constructor before any field is loaded, so a derived class
        /// must assign m_oJobScheduleDA and any content type here; a derived constructor body runs
        /// only after the base constructor has already used them.
        /// </summary>
        protected abstract void InitializeMembersInternal();

        #endregion

        #region Class Builder
        /// <summary>
        /// Loads an existing schedule; the id is stored first because GetJobScheduleInfo queries by
        /// it.
        /// </summary>
        internal CJobScheduleAdapter(int idJobSchedule)
        {
            m_idJobSchedule = idJobSchedule;

            // Must come before the load, since GetJobScheduleInfo calls m_oJobScheduleDA and
            // checks ContentType, and both are prepared here.
            InitializeMembers();

            // Get object's information.
            GetJobScheduleInfo();
        }

        /// <summary>
        /// Builds a schedule from values already in hand; nothing is read from the database, and
        /// m_dplyJobSchedule keeps its default unless it is set later.
        /// </summary>
        internal CJobScheduleAdapter(
            int idJobSchedule, int idJob, string sSchName, bool bSchRecurring, DateTime dSchStartDate,
            int iOccurs, SchType iSchType)
        {
            m_idJobSchedule = idJobSchedule;

            InitializeMembers();

            // These assignments come after InitializeMembers, so the arguments override anything
            // InitializeMembersInternal may have set on the same fields.
            m_idJob = idJob;
            m_sName = sSchName;
            m_bRecurring = bSchRecurring;
            m_dStartDate = dSchStartDate;
            m_iOccurs = iOccurs;
            m_eSchType = iSchType;
        }
        #endregion
        #region Class Dispose

        public void Dispose()
        {
            // The flag makes repeated Dispose calls harmless, because the data-access object is
            // disposed at most once.
            if (!m_bDisposed)
            {
                m_oJobScheduleDA.Dispose();
                m_bDisposed = true;
            }
        }
        #endregion

        #region IJobSchedule Members

        /// <summary>
        /// Gets and sets the catalog object
        /// </summary>
        public JobSchedule CatalogObject { get; set; }

        /// <summary>
        /// Schedule Id
        /// </summary>
        public int Id
        {
            get { return m_idJobSchedule; }
        }

        /// <summary>
        /// Job Id
        /// </summary>
        public int idJob
        {
            get { return m_idJob; }
        }

        /// <summary>
        /// Schedule name
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        /// <summary>
        /// Schedule recurring flag
        /// </summary>
        public bool Recurring
        {
            get { return m_bRecurring; }
            set { m_bRecurring = value; }
        }

        /// <summary>
        /// Schedule date and time to start job
        /// </summary>
        public DateTime StartDate
        {
            get { return m_dStartDate; }
            set { m_dStartDate = value; }
        }
        /// <summary>
        ///  Poperty added to implement occurrences
        /// </summary>
        public int Occurs
        {
            get { return m_iOccurs; }
            set { m_iOccurs = value; }
        }

        /// <summary>
        /// Schedule type
        /// </summary>
        public SchType ScheduleType
        {
            get { return m_eSchType; }
            set { m_eSchType = value; }
        }

        /// <summary>
        /// Schedule Content Type
        /// </summary>
        public JobContentType ContentType
        {
            get { return m_eContentType; }
        }

        /// <summary>
        /// Meaningful for Metadata schedules, where it is loaded from dplyJobSchedule; it is not
        /// passed in the Update call below.
        /// </summary>
        public int DplyJobSchedule
        {
            get { return m_dplyJobSchedule; }
            set { m_dplyJobSchedule = value; }
        }

        /// <summary>
        /// Save schedule information
        /// </summary>
        public bool Update()
        {
            // Sends the in-memory fields keyed by m_idJobSchedule. The remaining arguments are
            // fixed constants rather than values of this object, and the bool result is whatever
            // the data-access method reports.
            return m_oJobScheduleDA.UpdateJobScheduleData(
                m_idJobSchedule,
                m_idJob,
                m_sName,
                m_bRecurring,
                m_iOccurs,
                m_dStartDate,
                DateTime.MinValue,
                (int)m_eSchType,
                -1,
                "",
                -1,
                -1,
                -1, -1);
        }

        /// <summary>
        /// Delete schedule information (and relationships)
        /// </summary>
        public bool Delete()
        {
            // Deletes by id only; the in-memory fields are left as they were.
            return m_oJobScheduleDA.DeleteJobSchedule(m_idJobSchedule);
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
        private void GetJobScheduleInfo()
        {
            // Expects at most one row for the id; the row count decides between filling the fields
            // and throwing.
            DataTable dtItem = m_oJobScheduleDA.GetJobSchedule(m_idJobSchedule);

            if (dtItem.Rows.Count == 1)
            {
                // Job Schedule exists; fill the right variable members
                DataRow oRow = dtItem.Rows[0];

                // idJob, schRecurring, schName and schStartDate have no null check, and schName
                // and schStartDate are cast directly, so a null in any of these columns throws
                // instead of falling back to a default.
                m_idJob = Convert.ToInt32(oRow["idJob"]);
                m_sName = (string)oRow["schName"];
                m_bRecurring = Convert.ToBoolean(oRow["schRecurring"]);
                m_dStartDate = (DateTime)oRow["schStartDate"];

                // A null occurrence count is stored as -1.
                m_iOccurs = (oRow["schOccurs"] != DBNull.Value) ?
                    Convert.ToInt32(oRow["schOccurs"]) : -1;

                // A null schedule type maps to SchType.None rather than failing the cast.
                m_eSchType = (oRow["idSchType"] != DBNull.Value) ?
                    (SchType)UtilCommons.NullToEnum(typeof(SchType), oRow["idSchType"], null) : SchType.None;

                // Relies on m_eContentType having been set by InitializeMembersInternal before the
                // load.
                if (ContentType == JobContentType.Metadata)
                {
                    m_dplyJobSchedule = (!UtilCommons.IsNull(oRow["dplyJobSchedule"])) ? Convert.ToInt32(oRow["dplyJobSchedule"]) : 0;
                }
            }
            else
            {
                // Both error cases throw a CSchedulerException whose message is looked up by key,
                // falling back to the English text given here.
                if (dtItem.Rows.Count > 1)
                {
                    // Schedule found the same key more than once.
                    throw(new CSchedulerException(
                        CSchedulerException.ENumberError.CJobSch_Duplicated,
                        CResources.GetResourceString("CJobSch_Duplicated", "Error in Job schedule definition: Key duplicated.")));
                }
                else if (dtItem.Rows.Count == 0)
                {
                    // Schedule not found
                    throw(new CSchedulerException(
                        CSchedulerException.ENumberError.CJobSch_NotFound,
                        CResources.GetResourceString("CJobSch_NotFound", "Job schedule not found.")));
                }
            }
            dtItem.Dispose();
        }

        #endregion
    }
}
