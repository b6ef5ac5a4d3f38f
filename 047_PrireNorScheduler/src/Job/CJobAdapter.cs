/*
 * Models a scheduler job on top of three data-access objects: one for the job row, one for steps
 * and one for schedules. The id-only constructor resets state, runs the subclass hook
 * InitializeMembersInternal, then loads the job row and rebuilds the step and schedule tables from
 * their stored ids; the other constructors only fill fields. Steps and schedules live in
 * name-keyed tables and are added either with a database insert (Add methods) or from existing ids
 * (Attach methods). A private deleted flag set by Delete makes most setters and operations throw
 * afterwards. CalculateNextRuntime takes the earliest upcoming time over all schedules and
 * normalizes it in SetNextRuntime, and UpdateNextRunTime saves the result.
 */
namespace PrireNor.Scheduler.Job
{
    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using Prirenor.Interfaces.Jobs;
    using Prirenor.Settings;
    using Prirenor.UtilCommon;
    using Prirenor.UtilCommon.Scheduler.Enum;
    using Prirenor.UtilCommon.Scheduler.Interfaces;
    using Prirenor.UtilCommon.Scheduler.VOs;
    using PrireNor.Defs;
    using PrireNor.Globalization.TimeZone;
    using PrireNor.Log;
    using PrireNor.Organization;
    using PrireNor.Organization.Calendars;
    using PrireNor.Scheduler.Job.DA;
    using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
    using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
    using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
    using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;
    using IJob = Prirenor.UtilCommon.Scheduler.Interfaces.IJob;
    using IJobSchedule = Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule;
    using IJobStep = Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep;

    /// <summary>
    /// Every property setter that checks m_bDeleted throws CSchedulerException once Delete has run;
    /// Type, DplyJob and the Guid properties have no such check, and the explicit CJob members at
    /// the end route through these setters.
    /// </summary>
    public abstract class CJobAdapter : CJob, IJob, IDisposable
    {
        protected int m_idJob;
        protected string m_sName;
        protected string m_sDescription;
        protected JobType m_eType;
        /// <summary>
        /// Stays Undefined unless a subclass assigns it. It selects which step and schedule objects
        /// CJobFactory builds, and when it is Data the job counts as internal for logging and for
        /// loading dplyJob.
        /// </summary>
        protected JobContentType m_eContentType = JobContentType.Undefined;
        protected DateTime m_dCreationDate;
        protected bool m_bEnabled;
        protected int m_idCreatorUser;
        protected int m_idSuccessRule;
        protected int m_idFailureRule;
        /// <summary>
        /// Set through UpdateRpaMessage and copied into every execution-log record this job writes.
        /// </summary>
        protected string RpaMessage;
        /// <summary>
        /// DateTime.MinValue means no run time is stored yet (the database value was null or none
        /// was computed); DateTime.MaxValue means no schedule produced a time. CalculateNextRuntime
        /// and InternalAddJobSchedule both test for these marker values.
        /// </summary>
        protected DateTime m_dNextRunTime;
        /// <summary>
        /// Steps keyed by step name; GetJobSteps and the Steps setter replace the whole table
        /// rather than emptying it.
        /// </summary>
        protected CJobStepsHashTable m_htJobSteps;
        /// <summary>
        /// Schedules keyed by schedule name; GetJobSchedule and the Schedules setter replace the
        /// whole table rather than emptying it.
        /// </summary>
        protected CJobSchedulesHashTable m_htJobSchedules;
        protected int m_iProcessId;
        protected long m_idWorkitem;
        protected int m_dplyJob;
        protected Guid _guidJob;
        protected Guid? m_guidSuccessRule;
        protected Guid? m_guidFailureRule;
        /// <summary>
        /// DateTime.MinValue here means not yet fetched; the ModifiedDate getter loads it lazily
        /// from the database.
        /// </summary>
        protected DateTime _modifiedDate;
        /// <summary>
        /// None of the three data-access objects is assigned in this class; the subclass hook
        /// InitializeMembersInternal runs before the loading constructor first uses them.
        /// </summary>
        protected CJobAdapterDA m_oJobDA;
        protected CJobStepAdapterDA m_oJobStepDA;
        protected CJobScheduleAdapterDA m_oJobScheduleDA;

        /// <summary>
        /// Set only by Delete; once true, guarded setters and operations throw, and a second Delete
        /// throws cEXCJOBALREADYDELETED.
        /// </summary>
        private bool m_bDeleted;
        /// <summary>
        /// Makes Dispose run its cleanup once; it does not block any other member.
        /// </summary>
        private bool m_bDisposed;
        /// <summary>
        /// Called from InitializeMembers after the step and schedule tables exist and, in the
        /// loading constructor, before GetJobInfo queries m_oJobDA.
        /// </summary>
        protected abstract void InitializeMembersInternal();
        /// <summary>
        /// Internal jobs skip reading dplyJob in GetJobInfo, and this flag is copied into each log
        /// record.
        /// </summary>
        protected bool IsInternalJob => m_eContentType == JobContentType.Data;

        #region Constructors

        // Constructor just to load the job info from DataBase
        internal CJobAdapter(int idJob)
        {
            // Assigned before anything else because the three load calls below all query by
            // m_idJob.
            m_idJob = idJob;

            // Resets the flags, creates empty tables and runs the subclass hook, which must leave
            // m_oJobDA and the other data-access fields usable for the loads that follow.
            InitializeMembers();

            // Fills the scalar fields and throws if the id matches no row or more than one; steps
            // and schedules are then rebuilt from their own id queries.
            GetJobInfo();
            GetJobSteps();
            GetJobSchedule();
        }

        // Constructor just to create a new job
        internal CJobAdapter(int idJob, string sName, string sDescription, JobType eJobType, DateTime dCreationDate, bool bJobEnabled, int idCreatorUser, DateTime dNextRunTime, int iProcessId, long idWorkitem)
        {
            m_idJob = idJob;

            InitializeMembers();

            // Initialize Members
            m_idJob = idJob;
            m_sName = sName;
            // An empty description is stored as null; sDescription must not itself be null, since
            // Length is read on it. Steps and schedules stay empty and nothing is read from the
            // database.
            m_sDescription = (sDescription.Length > 0) ? sDescription : null;
            m_eType = eJobType;
            m_dCreationDate = dCreationDate;
            m_bEnabled = bJobEnabled;
            m_idCreatorUser = idCreatorUser;
            m_dNextRunTime = dNextRunTime;
            m_iProcessId = iProcessId;
            m_idWorkitem = idWorkitem;
        }

        // Constructor just to create a new job - V2
        internal CJobAdapter(int idJob, string sName, string sDescription, JobType eJobType, DateTime dCreationDate, bool bJobEnabled, int idCreatorUser, int idSuccessRule, int idFailureRule, DateTime dNextRunTime, int iProcessId, long idWorkitem, Guid guidJob, Guid? guidSuccessRule, Guid? guidFailureRule)
        {
            // Unlike the other creating constructor, the description is stored exactly as given,
            // the rule ids and guids are also set, and nothing is loaded.
            InitializeMembers();

            // Initialize Members
            m_idJob = idJob;
            m_sName = sName;
            m_sDescription = sDescription;
            m_eType = eJobType;
            m_dCreationDate = dCreationDate;
            m_bEnabled = bJobEnabled;
            m_idCreatorUser = idCreatorUser;
            m_idSuccessRule = idSuccessRule;
            m_idFailureRule = idFailureRule;
            m_dNextRunTime = dNextRunTime;
            m_iProcessId = iProcessId;
            m_idWorkitem = idWorkitem;

            // Set through the properties, which carry no deleted check.
            GuidJob = guidJob;
            GuidSuccessRule = guidSuccessRule;
            GuidFailureRule = guidFailureRule;
        }

        /// <summary>
        /// Disposes the step and schedule data-access objects and empties both tables. It does not
        /// mark the job deleted, so setters keep working afterwards; calls after the first do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                // Releases all persistence handles...
                // DB Handles
                m_oJobStepDA.Dispose();
                m_oJobScheduleDA.Dispose();
                // Hashtables
                m_htJobSteps.Clear();
                m_htJobSchedules.Clear();

                m_bDisposed = true;
            }
        }

        #endregion Constructors

        #region Properties

        /**
         *  Get the job identification
         */

        public int Id
        {
            get
            {
                return m_idJob;
            }
        }

        /**
         *  Job name
         */

        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                // Only the in-memory field changes here; Update is what hands the whole object to
                // the job data-access object.
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_sName = value;
            }
        }

        /**
         *  Job description
         */

        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_sDescription = value;
            }
        }

        /**
         *  Job type
         */

        public JobType Type
        {
            get
            {
                return m_eType;
            }

            // Unlike the neighbouring setters, this one accepts changes even after Delete.
            set
            {
                m_eType = value;
            }
        }

        /**
         *  Job creation date
         */

        public DateTime CreationDate
        {
            get
            {
                return m_dCreationDate;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_dCreationDate = value;
            }
        }

        /**
         *  Is job enabled to be executed?
         */

        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_bEnabled = value;
            }
        }

        /**
         *  Job creator User
         */

        public int idCreatorUser
        {
            get
            {
                return m_idCreatorUser;
            }

            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_idCreatorUser = value;
            }
        }

        /// <summary>
        /// Loading by id always sets this to -1 in GetJobInfo and Delete sets it to -1; other
        /// values come only from the V2 constructor or this setter.
        /// </summary>
        public int idSuccessRule
        {
            get
            {
                return m_idSuccessRule;
            }

            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_idSuccessRule = value;
            }
        }

        public int idFailureRule
        {
            get
            {
                return m_idFailureRule;
            }

            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_idFailureRule = value;
            }
        }

        /**
         *  Job date in witch the job will be executed
         */

        public DateTime NextRunTime
        {
            get
            {
                return m_dNextRunTime;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_dNextRunTime = value;
            }
        }

        /**
         *  Job steps sequence
         */

        public CJobStepsHashTable Steps
        {
            get
            {
                return m_htJobSteps;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_htJobSteps = value;
            }
        }

        /**
         *  Job schedules to launch the job
         */

        public CJobSchedulesHashTable Schedules
        {
            get
            {
                return m_htJobSchedules;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_htJobSchedules = value;
            }
        }

        /**
         *  Case ID
         */

        public int ProcessId
        {
            get
            {
                return m_iProcessId;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_iProcessId = value;
            }
        }

        /**
         *  Workitem ID
         */

        public long idWorkitem
        {
            get
            {
                return m_idWorkitem;
            }
            set
            {
                if (m_bDeleted)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
                }

                m_idWorkitem = value;
            }
        }

        /// <summary>
        /// Read-only here; it stays Undefined unless a subclass assigns m_eContentType.
        /// </summary>
        public JobContentType ContentType
        {
            get
            {
                return m_eContentType;
            }
        }

        /// <summary>
        /// Loaded in GetJobInfo for non-internal jobs only, defaulting to 0 when the column is
        /// null; the setter has no deleted check.
        /// </summary>
        public int DplyJob
        {
            get
            {
                return m_dplyJob;
            }

            set
            {
                m_dplyJob = value;
            }
        }

        public Guid GuidJob
        {
            get { return _guidJob; }
            set { _guidJob = value; }
        }

        public Guid? GuidSuccessRule
        {
            get
            {
                return m_guidSuccessRule;
            }

            set
            {
                m_guidSuccessRule = value;
            }
        }

        public Guid? GuidFailureRule
        {
            get
            {
                return m_guidFailureRule;
            }

            set
            {
                m_guidFailureRule = value;
            }
        }

        #endregion Properties

        /// <summary>
        /// Each access wraps the result of Steps.ToDictionary in a new ReadOnlyDictionary, so
        /// callers cannot add or remove entries through this view.
        /// </summary>
        ReadOnlyDictionary<string, IJobStep> IJob.Steps
        {
            get
            {
                return new ReadOnlyDictionary<string, IJobStep>(this.Steps.ToDictionary());
            }
        }

        /// <summary>
        /// Same as the steps view, built from the schedules table on every access.
        /// </summary>
        ReadOnlyDictionary<string, IJobSchedule> IJob.Schedules
        {
            get
            {
                return new ReadOnlyDictionary<string, IJobSchedule>(this.Schedules.ToDictionary());
            }
        }

        /// <summary>
        /// DateTime.MinValue acts as not loaded: the first read asks the data-access object by
        /// GuidJob and caches the result, and if the stored value is itself MinValue every read
        /// queries again. The getter never returns null.
        /// </summary>
        public DateTime? ModifiedDate
        {
            get
            {
                if (_modifiedDate == DateTime.MinValue)
                {
                    _modifiedDate = m_oJobDA.GetJobModifiedDate(GuidJob);
                }

                return _modifiedDate;
            }
            set
            {
                // Assigning null throws InvalidOperationException from Nullable.Value.
                _modifiedDate = value.Value;
            }
        }

        /**
        * Adds a Step to the job
        * @param sCode the string to be interpreted by the steptype to be executed
        * @param iOrder specifies the order fot the step
        */

        public CJobStep AddJobStep(string sName, string sCode, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure)
        {
            // Shortcut for a step with an empty description and -1 as the run-as user id.
            return this.InternalAddJobStep(sName, String.Empty, sCode, -1, iOrder, iOnStepSuccess, iOnStepFailure);
        }

        public CJobStep AddJobStep(string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure)
        {
            // The idRunAsUser argument is passed on as given.
            return this.InternalAddJobStep(sName, sDescription, sCode, idRunAsUser, iOrder, iOnStepSuccess, iOnStepFailure);
        }

        /// <summary>
        /// The rule guid reaches only the in-memory step; see the matching InternalAddJobStep
        /// overload.
        /// </summary>
        public CJobStep AddJobStep(string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure, Guid RuleGuid)
        {
            return this.InternalAddJobStep(sName, sDescription, sCode, idRunAsUser, iOrder, iOnStepSuccess, iOnStepFailure, RuleGuid);
        }

        /**
        * AddSchedule
        * @param sSchName Schedule name
        * @param bSchRecurring TPRUE if this schedule is recurring
        * @param dSchStartDate
        */
        #region Add With optional parameters (from DT)

        public CJobSchedule AddJobSchedule(string sSchName, bool bSchRecurring, DateTime dSchStartDate)
        {
            // Occurrence count and schedule type are left null for the database insert and become
            // -1 on the in-memory schedule.
            return this.InternalAddJobSchedule(sSchName, bSchRecurring, dSchStartDate, null, null);
        }

        /// <summary>
        /// The enum is passed as its int value; InternalAddJobSchedule casts it back for the
        /// in-memory schedule.
        /// </summary>
        public CJobSchedule AddJobSchedule(string sSchName, bool bSchRecurring, DateTime dSchStartDate, int iOccurs, SchType eSchType)
        {
            return this.InternalAddJobSchedule(sSchName, bSchRecurring, dSchStartDate, iOccurs, (int)eSchType);
        }

        #endregion Add With optional parameters (from DT)

        /// <summary>
        /// Returns true whenever the data-access call returns; a failure surfaces as an exception
        /// rather than false.
        /// </summary>
        public bool Update()
        {
            this.m_oJobDA.UpdateJobData(this);

            return true;
        }

        /// <summary>
        /// Same contract as Update, but calls the data-access method limited to schedule data.
        /// </summary>
        public bool Update_OnlyScheduleData_SchedulerRunning()
        {
            this.m_oJobDA.UpdateJobData_OnlyScheduleData_SchedulerRunning(this);
            return true;
        }

        /// <summary>
        /// Rebuilds the step and schedule tables from the database; name, dates and the other
        /// scalar fields are not reread.
        /// </summary>
        public void Reload()
        {
            GetJobSteps();
            GetJobSchedule();
        }

        /// <summary>
        /// Marks the job deleted through the data-access object, then clears the fields whatever
        /// that call returned. The id becomes -1, so later calls that pass m_idJob send -1.
        /// </summary>
        public virtual bool Delete()
        {
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCJOBALREADYDELETED, CResources.GetResourceString("CJob_AlreadyDeleted", "CJob - Job is already deleted."));
            }

            bool deleted = m_oJobDA.MarkJobAsDeleted(m_idJob);

            // Clear all Member Vars
            m_sName = m_sDescription = null;
            m_idJob = m_idCreatorUser = m_idSuccessRule = m_idFailureRule = -1;
            m_dCreationDate = DateTime.MinValue;
            m_bEnabled = false;
            m_bDeleted = true;
            return deleted;
        }

        /**
         * Deletes job's steps, schedules and also the Job information from DataBase
         * @return return TRUE if the job definition was successfuly deleted from DataBase. False otherwise
         */

        public bool DeleteJobStepsAndSchedules()
        {
            // First, we dispose of this job's schedules
            System.Collections.IDictionaryEnumerator enumerator = m_htJobSchedules.GetEnumerator();
            // Schedules go first, then steps, then the job row. Every table value is expected to
            // be a CJobScheduleAdapter; each is deleted and disposed in turn, and the table is
            // cleared only after the loop, since changing a collection while enumerating it
            // invalidates the enumerator.
            while (enumerator.MoveNext())
            {
                CJobScheduleAdapter oJobSchedule = enumerator.Value as CJobScheduleAdapter;
                oJobSchedule.Delete();
                oJobSchedule.Dispose();
            }

            // Then, Delete the sched collection from the collection
            m_htJobSchedules.Clear();

            // Then, we dispose of this job's steps
            enumerator = m_htJobSteps.GetEnumerator();
            // Steps are handled the same way and must all be CJobStepAdapter instances.
            while (enumerator.MoveNext())
            {
                CJobStepAdapter oJobStep = enumerator.Value as CJobStepAdapter;
                oJobStep.Delete();
                oJobStep.Dispose();
            }

            // Then, Delete the steps collection from the collection
            m_htJobSteps.Clear();

            // Then we dispose of the job itself
            return m_oJobDA.DeleteJob(m_idJob);
        }

        /// <summary>
        /// Reads the log through the job data-access object; throws if the job was deleted.
        /// </summary>
        public DataTable getExecutionLog()
        {
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            return this.m_oJobDA.GetExecutionLog(this);
        }

        /**
         * This function adds a record to the Execution Log Table.
         * @param ex It contains the exception we want to log
         */

        public void addToExecutionLog(Exception ex)
        {
            // Records a failed run: the exception goes into the log record along with the job id,
            // guid, internal flag and RpaMessage. Process and workitem ids are not set here,
            // unlike the success overload.
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            // The logger comes from the log-manager singleton and is cast to CJobLog; the cast
            // throws if the JOBLOG logger is of another type.
            CLogManager manager = CLogManager.getInstance();
            CJobLog jobLog = (CJobLog)manager.getLogger(PrireNor.Defs.LogType.JOBLOG);
            jobLog.IsInternalJob = IsInternalJob;
            jobLog.idJob = m_idJob;
            jobLog.GuidJob = _guidJob;
            jobLog.logException = ex;
            jobLog.RpaMessage = RpaMessage;

            manager.write(jobLog);
        }

        /**
         * This function adds a record to the Execution Log Table. Must be called when the job was successfuly executed, so no exceptions are needed
         */

        public void addToExecutionLog()
        {
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            // Records a successful run. When the logger's DisablejobSuccessfulExecutionLog flag is
            // on, nothing is written and the call simply returns.
            var manager = CLogManager.getInstance();
            var jobLog = (CJobLog)manager.getLogger(PrireNor.Defs.LogType.JOBLOG);

            // Only Save if the logging of successful executions isn't disabled
            if (!jobLog.DisablejobSuccessfulExecutionLog)
            {
                jobLog.idJob = m_idJob;
                jobLog.GuidJob = _guidJob;
                jobLog.IsInternalJob = IsInternalJob;
                jobLog.idProcess = m_iProcessId;
                jobLog.IdWorkitem = m_idWorkitem;
                // A null exception marks the record as a success.
                jobLog.logException = null;
                jobLog.RpaMessage = RpaMessage;
                manager.write(jobLog);
            }
        }

        /**
         * This function returns the job stepss in a DataTable
         */

        public DataTable getJobSteps()
        {
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            // Queries the database for this job's steps rather than reading m_htJobSteps.
            return m_oJobDA.getJobSteps(m_idJob);
        }

        /**
         * This function returns the job schedules in a DataTable
         */

        public DataTable getJobSchedules()
        {
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            // Queries the database for this job's schedules rather than reading m_htJobSchedules.
            return m_oJobDA.getJobSchedules(m_idJob);
        }

        /// <summary>
        /// Gives every step the same code and saves each one with its own Update. There is no
        /// deleted check, steps updated before a failing Update keep the new code, and each value
        /// must be a CJobStepAdapter or the foreach cast throws.
        /// </summary>
        public void reassignJob(string sJobCode)
        {
            // Iterate all job steps and update the job code to the new code entered
            foreach (CJobStepAdapter oJobStep in Steps.Values)
            {
                oJobStep.Code = sJobCode;
                oJobStep.Update();
            }
        }

        /// <summary>
        /// Computes the time first, saves it through the data-access object and only then stores it
        /// in the field, so a failing save leaves m_dNextRunTime unchanged.
        /// </summary>
        public void UpdateNextRunTime()
        {
            DateTime nextRunTime = this.CalculateNextRuntime();

            this.m_oJobDA.UpdateNextRunTime(this, nextRunTime);
            this.m_dNextRunTime = nextRunTime;
        }

        /// <summary>
        /// Kept only in memory; the next addToExecutionLog call copies it into the log record.
        /// </summary>
        public void UpdateRpaMessage(string rpaMessage)
        {
            this.RpaMessage = rpaMessage;
        }

        public string GetRpaMessage()
        {
            return this.RpaMessage;
        }

        /// <summary>
        /// Stores the given time as is, without CalculateNextRuntime; the save comes before the
        /// field update, as in UpdateNextRunTime.
        /// </summary>
        public void UpdateBotJobNextRunTime(DateTime dateNextRunTimeBot)
        {
            this.m_oJobDA.UpdateNextRunTime(this, dateNextRunTimeBot);
            this.m_dNextRunTime = dateNextRunTimeBot;
        }

        /// <summary>
        /// Passes the id argument, not m_idJob, so it can target any job.
        /// </summary>
        public void UpdateBotJobData(int idJob, string jsCode)
        {
            this.m_oJobDA.UpdateBotJobData(idJob, jsCode);
        }

        /**
         * This function calculates the next job execution date depending on the selection
         * @return the next job execution time
         */

        private DateTime CalculateNextRuntime()
        {
            // Read once and reused for every schedule below; the re-enable branch takes its own
            // fresh reading.
            DateTime currentTimeServer = GetCurrentTimeServer();

            // MaxValue means no schedule has produced a time yet; it survives to the end when none
            // does.
            DateTime nextRunTime = DateTime.MaxValue;
            System.Collections.IDictionaryEnumerator enumrator = m_htJobSchedules.GetEnumerator();
            while (enumrator.MoveNext())
            {
                CJobScheduleAdapter oSchedule = enumrator.Value as CJobScheduleAdapter;
                // Each schedule must be a CJobScheduleAdapter; any other value, or null, stops the
                // whole calculation with an exception.
                if (oSchedule == null)
                {
                    throw new ArgumentException("Empty Job Schedule Data");
                }

                // Every branch starts from the schedule's start date and either keeps it, replaces
                // it or steps it forward.
                DateTime schNextRunTime = oSchedule.StartDate;

                // Read again for each schedule.
                string disableTimersOnError = CSettingsFactory.Settings["DisableTimersOnError"];

                // Disabled timer jobs are enabled again and fired in a minute
                if (!string.IsNullOrEmpty(disableTimersOnError) && disableTimersOnError.ToLower() == "false" && Type == JobType.Wait && !m_bEnabled)
                {
                    // Taken when the DisableTimersOnError setting is present and reads false in
                    // any letter case, the job is a Wait job and it is disabled. The job is
                    // re-enabled in memory only, so a later schedule in the same loop no longer
                    // takes this branch, and this schedule yields now plus one minute.
                    m_bEnabled = true;
                    schNextRunTime = GetCurrentTimeServer().AddMinutes(1);
                }
                else if (!oSchedule.Recurring || oSchedule.Recurring && NextRunTime == DateTime.MinValue && oSchedule.StartDate > currentTimeServer)
                {
                    // Not recurring or no been fired yet first time
                    if (oSchedule.StartDate <= currentTimeServer)
                    {
                        // In this branch, a one-off schedule, or a recurring one that has never
                        // fired and starts in the future, keeps its start date unless that date is
                        // already reached. MinValue is ignored by the selection below, so a
                        // one-off starting 10:00 checked at 11:00 contributes nothing, while a
                        // start of 15:00 is kept.
                        schNextRunTime = DateTime.MinValue;
                    }
                }
                else if (NextRunTime == DateTime.MinValue)
                {
                    // No been fired yet first time
                    schNextRunTime = currentTimeServer;
                }
                else
                {
                    // Reached by a recurring schedule once the job has a stored run time. A count
                    // of zero or less is rejected because the loops below would never move the
                    // time forward and would not end.
                    if (oSchedule.Occurs <= 0)
                    {
                        throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDCJOB,
                            CResources.GetResourceString("CJob_InvalidRecurringTime", $"Job {oSchedule.idJob} failed, occurring time is 0 or lower"));
                    }

                    // Recurring
                    bool enableWorkingTimeSchemaInCustomJobs = CSettingsFactory.Settings["EnableWorkingTimeSchemaInCustomJobs"] == "1";
                    // Each setting turns on the working-time path only when it is exactly "1".
                    bool enableWorkingTimeSchemaInAlarms = CSettingsFactory.Settings["EnableWorkingTimeSchemaInAlarms"] == "1";

                    // Working-time path: taken for every job type when the custom-jobs setting is
                    // on, or for Alarm jobs when the alarm setting is on.
                    if (enableWorkingTimeSchemaInCustomJobs || (enableWorkingTimeSchemaInAlarms && Type == JobType.Alarm))
                    {
                        COrganization organization = null;
                        // Multi-organization installs with a process id of 0 or more use that
                        // process's organization; otherwise the one from getOrganizationEx is
                        // used.
                        if (COrganizationManager.GetInstance().isMultiOrganization() && m_iProcessId >= 0)
                        {
                            organization = COrganizationManager.GetInstance().getOrganizationByProcess(m_iProcessId);
                        }
                        else
                        {
                            organization = COrganizationManager.GetInstance().getOrganizationEx();
                        }

                        CalendarFacade calendarFacade = new CalendarFacade();
                        // Steps forward by whole periods until the time is no longer before now.
                        // Daily, Weekly and Monthly use plain calendar arithmetic; Hourly and
                        // Minutely go through CalendarFacade.SolutionDate with a count of minutes
                        // (Occurs * 60 for hourly) and the organization. ScheduleType must be one
                        // of these five, since any other value leaves the time unchanged and the
                        // loop would not end.
                        while (schNextRunTime < currentTimeServer)
                        {
                            switch (oSchedule.ScheduleType)
                            {
                                case SchType.Daily:
                                    // Example: start Monday 09:00, Occurs 2, now Thursday 10:00
                                    // gives Wednesday 09:00 and then Friday 09:00, the first value
                                    // not before now.
                                    schNextRunTime = schNextRunTime.AddDays(oSchedule.Occurs);
                                    break;

                                case SchType.Weekly:
                                    // Occurs counts weeks, so Occurs 2 adds 14 days per step.
                                    schNextRunTime = schNextRunTime.AddDays(oSchedule.Occurs * 7);
                                    break;

                                case SchType.Monthly:
                                    schNextRunTime = schNextRunTime.AddMonths(oSchedule.Occurs);
                                    break;

                                case SchType.Hourly:
                                    schNextRunTime = calendarFacade.SolutionDate(schNextRunTime, oSchedule.Occurs * 60, organization, null);
                                    break;

                                case SchType.Minutely:
                                    schNextRunTime = calendarFacade.SolutionDate(schNextRunTime, oSchedule.Occurs, organization, null);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Same stepping without a calendar. Example: Hourly, Occurs 3, start
                        // 08:00, now 14:30 passes 11:00 and 14:00 and stops at 17:00.
                        while (schNextRunTime < currentTimeServer)
                        {
                            switch (oSchedule.ScheduleType)
                            {
                                case SchType.Daily:
                                    schNextRunTime = schNextRunTime.AddDays(oSchedule.Occurs);
                                    break;

                                case SchType.Weekly:
                                    schNextRunTime = schNextRunTime.AddDays(oSchedule.Occurs * 7);
                                    break;

                                case SchType.Monthly:
                                    schNextRunTime = schNextRunTime.AddMonths(oSchedule.Occurs);
                                    break;

                                case SchType.Hourly:
                                    schNextRunTime = schNextRunTime.AddHours(oSchedule.Occurs);
                                    break;

                                case SchType.Minutely:
                                    schNextRunTime = schNextRunTime.AddMinutes(oSchedule.Occurs);
                                    break;
                            }
                        }
                    }
                }

                // Keeps the earliest time seen so far and skips MinValue. With schedules yielding
                // 17:00 and 12:00, 12:00 wins; if every schedule yields MinValue, nextRunTime
                // stays MaxValue.
                nextRunTime = schNextRunTime < nextRunTime && schNextRunTime > DateTime.MinValue ? schNextRunTime : nextRunTime;
            }

            // Normalizes the winner against a fresh clock reading in SetNextRuntime.
            DateTime result = SetNextRuntime(nextRunTime);

            return result;
        }

        /// <summary>
        /// Every time comparison in this class uses this: the local DateTime.Now is passed through
        /// a CTimeZoneManager built with the server's current Olson zone name.
        /// </summary>
        public static DateTime GetCurrentTimeServer()
        {
            string xTimeZoneClient = string.Empty;
            string xTimeZoneServer = OlsonTimeZone.CurrentTimeZone.Name;

            //Convert client time zone in server time zone
            CTimeZoneManager tZoneManager = new CTimeZoneManager(xTimeZoneClient, xTimeZoneServer);

            return tZoneManager.ClientDateToServerDate(DateTime.Now);
        }

        /**
         * Attaches a Step to the job
         * @param sCode the string to be interpreted by the steptype to be executed
         * @param idRunAsUser the user identification under which the job step will be executed
         * @param iOrder specifies the ordinal for the step
         */

        public CJobStep AttachStep(int idJobStep, string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure)
        {
            // Builds the step from a known id and puts it in the table without a database insert,
            // unlike AddJobStep; throws if the job was deleted.
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            CJobStep jStep = CJobFactory.CreateJobStep(
                this.m_eContentType, idJobStep,
                m_idJob,
                sName,
                sDescription,
                sCode,
                idRunAsUser,
                iOrder,
                iOnStepSuccess,
                iOnStepFailure
            );

            // Add this step to internal collection of Job Steps.
            m_htJobSteps.InternalAdd(jStep.Name, jStep);

            return jStep;
        }

        /// <summary>
        /// Maps the chosen time to one of three outcomes: MaxValue passes through when no schedule
        /// produced a time, a time at or after now is kept, and anything earlier becomes MinValue.
        /// Example: with now 12:00, 12:05 stays 12:05 and 11:55 becomes MinValue.
        /// </summary>
        private DateTime SetNextRuntime(DateTime nextRunTime)
        {
            if (nextRunTime == DateTime.MaxValue)
            {
                return DateTime.MaxValue;
            }

            if (nextRunTime != DateTime.MaxValue && nextRunTime >= GetCurrentTimeServer())
            {
                return nextRunTime;
            }

            return DateTime.MinValue;
        }

        /**
         * Attaches a Schedule to the job, using the job schedule identification
         * @param sName schedule name to be added
         * @param bRecurring specifies if the schedule will be recurring
         * @param dStartDate defines when is going to start this schedule
         * @param iOccurs Determines time distance between repetitions
         * @param iSchType Sets how the time distance is interpreted (days, months, years, etc)
         */

        public CJobSchedule AttachSchedule(int idJobSchedule, string sSchName, bool bSchRecurring, DateTime dSchStartDate, int iOccurs, int iSchType)
        {
            // Builds the schedule from an existing id and adds it to the table with no database
            // insert and no next-run-time update, unlike AddJobSchedule. iSchType is cast to
            // SchType without a range check.
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            CJobSchedule sched = CJobFactory.CreateJobSchedule(
                m_eContentType,
                idJobSchedule,
                m_idJob,
                sSchName,
                bSchRecurring,
                dSchStartDate,
                iOccurs,
                (SchType)iSchType
            );

            m_htJobSchedules.InternalAdd(sched.Name, sched);
            return sched;
        }

        /**
         * Convert the Job to a JobVO
         * @return a JobVO
         */

        public JobVO ConvertToJobVO()
        {
            // Creation date is set to the current server time and Enabled to true rather than
            // copied from the job; Priority is fixed at 1.
            JobVO jobVO = new JobVO();
            jobVO.IdJob = this.Id;
            jobVO.GuidJob = this.GuidJob.ToString();
            jobVO.Name = this.Name;
            jobVO.Description = this.Description;
            jobVO.JobType = this.Type;
            jobVO.CreationDate = GetCurrentTimeServer();
            jobVO.NextRunTime = this.NextRunTime;
            jobVO.Enabled = true;
            jobVO.IdCreatorUser = this.idCreatorUser;
            jobVO.IdCase = this.ProcessId;
            jobVO.IdWorkItem = this.idWorkitem;
            jobVO.Priority = 1;
            // Reading ModifiedDate may query the database when the cached value is MinValue.
            if (ModifiedDate != null)
            {
                jobVO.ModifiedDate = ModifiedDate.Value;
            }

            if (Schedules != null && Schedules.Count > 0)
            {
                // Every schedule must be a CJobScheduleAdapter or the foreach cast throws; the VO
                // gets recurrence, start date, count and type only.
                foreach (CJobScheduleAdapter schedule in Schedules.Values)
                {
                    jobVO.AddScheduling(new SchedulingVO
                    {
                        Recurring = schedule.Recurring,
                        StartDate = schedule.StartDate,
                        Ocurrs = schedule.Occurs,
                        SchType = schedule.ScheduleType
                    });
                }
            }

            if (Steps != null && Steps.Count > 0)
            {
                // Steps are copied field by field, including the rule guid; the run-as user is not
                // copied.
                foreach (CJobStep step in Steps.Values)
                {
                    jobVO.AddStep(new StepVO
                    {
                        IdStep = step.Id,
                        Name = step.Name,
                        Description = step.Description,
                        Code = step.Code,
                        GuidRule = step.GuidRule,
                        Order = step.Order,
                        OnStepSuccess = step.OnStepSuccess,
                        OnStepFailure = step.OnStepFailure
                    });
                }
            }

            return jobVO;
        }

        /// <summary>
        /// Resets both flags and gives the job fresh, empty tables before the subclass hook runs,
        /// so the hook can rely on them existing.
        /// </summary>
        private void InitializeMembers()
        {
            m_bDisposed = m_bDeleted = false;
            m_htJobSchedules = new CJobSchedulesHashTable();
            m_htJobSteps = new CJobStepsHashTable();

            InitializeMembersInternal();
        }

        /// <summary>
        /// Expects exactly one row: none throws cEXCJOBNOTFOUND and several throw
        /// cEXCJOBDEFINITIONERROR. A null description falls back to the job name, a null creator
        /// becomes -1 and a null next run time becomes MinValue, the not-yet-run marker. Rule ids
        /// are always reset to -1, and idWorkItem and idCase are converted without a null check, so
        /// a null there throws.
        /// </summary>
        private void GetJobInfo()
        {
            DataTable dtInfo = m_oJobDA.GetJob(m_idJob);

            if (dtInfo.Rows.Count == 1)
            {
                DataRow row = dtInfo.Rows[0];
                // Name
                m_sName = (string)row["jobName"];
                // Description
                m_sDescription = row["jobDescription"] != System.DBNull.Value ? (string)row["jobDescription"] : (string)row["jobName"];
                // Type
                m_eType = (JobType)Convert.ToInt32(row["jobType"]);
                // Creation Date
                m_dCreationDate = (DateTime)row["jobCreationDate"];
                // Enabled
                m_bEnabled = Convert.ToBoolean(row["jobEnabled"]);
                // ID Success Rule
                m_idSuccessRule = -1;
                // ID Failure Rule
                m_idFailureRule = -1;
                // idCreatorUser
                m_idCreatorUser = row["idCreatorUser"] != System.DBNull.Value ? Convert.ToInt32(row["idCreatorUser"]) : -1;
                // Next Run Time
                m_dNextRunTime = row["jobNextRunTime"] != System.DBNull.Value ? (DateTime)row["jobNextRunTime"] : DateTime.MinValue;
                // idWorkitem
                m_idWorkitem = Convert.ToInt64(row["idWorkItem"]);
                // ProcessId
                m_iProcessId = Convert.ToInt32(row["idCase"]);
                // Dply
                if (!IsInternalJob)
                {
                    // Internal jobs skip this column and keep their current m_dplyJob value;
                    // others get 0 when it is null.
                    m_dplyJob = !UtilCommons.IsNull(row["dplyJob"])
                        ? Convert.ToInt32(row["dplyJob"])
                        : 0;
                }
            }
            else if (dtInfo.Rows.Count > 1) // this should never happen
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCJOBDEFINITIONERROR, CResources.GetResourceString("CJob_Duplicated", "Error in Job definition: Key duplicated."));
            }
            else if (dtInfo.Rows.Count == 0)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCJOBNOTFOUND, CResources.GetResourceString("CJob_NotFound", "Job not found."));
            }

            dtInfo.Dispose();
        }

        /// <summary>
        /// Replaces the table rather than clearing it, then lets CJobFactory load each step by id
        /// and files it under the loaded step's name. The factory receives m_eContentType, so
        /// whatever the subclass set there decides the step type.
        /// </summary>
        private void GetJobSteps()
        {
            // Clean job steps collection
            m_htJobSteps = new CJobStepsHashTable();

            DataTable dtJobStepsIDs = m_oJobDA.GetJobStepsIDs(m_idJob);

            if (dtJobStepsIDs.Rows.Count > 0)
            {
                foreach (DataRow row in dtJobStepsIDs.Rows)
                {
                    int idJobStep = Convert.ToInt32(row["idJobStep"]);
                    // Create the new JobStep
                    CJobStep step = CJobFactory.CreateJobStep(m_eContentType, idJobStep);
                    m_htJobSteps.InternalAdd(step.Name, step);
                }
            }

            dtJobStepsIDs.Dispose();
        }

        /// <summary>
        /// Same pattern as GetJobSteps, for schedules loaded by idJobSchedule.
        /// </summary>
        private void GetJobSchedule()
        {
            // Clean job schedules collection
            m_htJobSchedules = new CJobSchedulesHashTable();

            DataTable dtJobSchedulesIDs = m_oJobDA.GetJobScheduleIDs(m_idJob);

            if (dtJobSchedulesIDs.Rows.Count > 0)
            {
                foreach (DataRow row in dtJobSchedulesIDs.Rows)
                {
                    int idJobSchedule = Convert.ToInt32(row["idJobSchedule"]);
                    // Create the new JobSchedule
                    CJobSchedule sched = CJobFactory.CreateJobSchedule(m_eContentType, idJobSchedule);
                    m_htJobSchedules.InternalAdd(sched.Name, sched);
                }
            }

            dtJobSchedulesIDs.Dispose();
        }

        /**
         * Adds a Step to the job.
         * @param sName Name of the step
         * @param sDescription Description of the step
         * @param sCode the string to be interpreted by the steptype to be executed
         * @param idRunAsUser the user identification under which the job step will be executed
         * @param iOrder specifies the ordinal for the step
         */

        private CJobStep InternalAddJobStep(string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure)
        {
            // Shared body of the first two AddJobStep overloads: the database insert runs first to
            // obtain the step id, then the in-memory step is built with that id and added by name.
            // If the insert throws, the table is left untouched; OnEndStep values are cast to byte
            // for storage.
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            // Add step to Database
            int idStep = m_oJobStepDA.AddJobStep(
                m_idJob,
                sName,
                sDescription,
                sCode,
                iOrder,
                idRunAsUser,
                (byte)iOnStepSuccess,
                (byte)iOnStepFailure
            );

            // Create the step
            CJobStep jStep = CJobFactory.CreateJobStep(
                this.m_eContentType, idStep,
                m_idJob,
                sName,
                sDescription,
                sCode,
                idRunAsUser,
                iOrder,
                iOnStepSuccess,
                iOnStepFailure
            );

            // Add this step to internal collection of Job Steps.
            m_htJobSteps.InternalAdd(jStep.Name, jStep);

            return jStep;
        }

        /// <summary>
        /// Same as the overload above except that RuleGuid goes to the factory; the database insert
        /// receives the same arguments as before, without the guid.
        /// </summary>
        private CJobStep InternalAddJobStep(string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure, Guid RuleGuid)
        {
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }

            // Add step to Database
            int idStep = m_oJobStepDA.AddJobStep(
                m_idJob,
                sName,
                sDescription,
                sCode,
                iOrder,
                idRunAsUser,
                (byte)iOnStepSuccess,
                (byte)iOnStepFailure
            );

            // Create the step
            CJobStep jStep = CJobFactory.CreateJobStep(
                this.m_eContentType, idStep,
                m_idJob,
                sName,
                sDescription,
                sCode,
                idRunAsUser,
                iOrder,
                iOnStepSuccess,
                iOnStepFailure,
                RuleGuid               
            );

            // Add this step to internal collection of Job Steps.
            m_htJobSteps.InternalAdd(jStep.Name, jStep);

            return jStep;
        }

        /**
        * AddSchedule adds a Schedule to the job
        * @param sSchName Schedule name
        * @param bSchRecurring TPRUE if this schedule is recurring
        * @param dSchStartDate
        * @param iOccurs Determines time distance between repetitions
        * @param iSchType Sets how the time distance is interpreted (days, months, years, etc)
        */

        private CJobSchedule InternalAddJobSchedule(string sSchName, bool bSchRecurring, DateTime dSchStartDate, int? iOccurs, int? iSchType)
        {
            // Inserts the schedule first to get its id; the weekly mask, end date and monthly
            // fields are sent as fixed defaults, and a missing count or type becomes -1 on the
            // in-memory schedule.
            if (m_bDeleted)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.cEXCINVALIDJOBID, CResources.GetResourceString("CJob_Deleted", "CJob - Job has been deleted."));
            }
            // Add schedule to Database
            int idSched = m_oJobScheduleDA.AddJobSchedule(new JobScheduleParameters(
                idJob: m_idJob,
                schName: sSchName,
                schRecurring: bSchRecurring,
                schStartDate: dSchStartDate,
                weeklyMask: "",
                schOccurs: iOccurs,
                schEndDate: null,
                idSchType: iSchType,
                monthlyFrequency: default,
                schTypeValue: default,
                idMonthlyWeekday: default
            ));


            // Create schedule
            CJobSchedule sched = CJobFactory.CreateJobSchedule(
                m_eContentType,
                idSched,
                m_idJob,
                sSchName,
                bSchRecurring,
                dSchStartDate,
                iOccurs ?? -1,
                (SchType)(iSchType ?? -1)
            );

            m_htJobSchedules.InternalAdd(sched.Name, sched);

            // If next run time is MAXVALUE or MINVALUE, we update the job next run time, using this schedule
            if (m_dNextRunTime == DateTime.MaxValue || m_dNextRunTime == DateTime.MinValue)
            {
                // Recalculates from all schedules, this one included, only while the stored time
                // is a marker value. Example: a new job holding MinValue that gets a one-off
                // schedule for tomorrow 09:00 ends with tomorrow 09:00 saved and stored.
                UpdateNextRunTime();
            }

            return sched;
        }
        #region CJob Implementations

        /// <summary>
        /// Goes through the Enabled property, so it throws once the job is deleted.
        /// </summary>
        void CJob.SetEnabled(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>
        /// Goes through the NextRunTime property, so it only sets the field and throws once the job
        /// is deleted.
        /// </summary>
        void CJob.SetNextRunTime(DateTime nextRunTime)
        {
            NextRunTime = nextRunTime;
        }

        /// <summary>
        /// Copies the given entries into a new table under their own keys and installs it through
        /// the Steps setter, so the previous table is replaced, not merged, and a deleted job
        /// throws.
        /// </summary>
        void CJob.SetSteps(System.Collections.Generic.IReadOnlyDictionary<string, IJobStep> steps)
        {
            var newHash = new CJobStepsHashTable();
            foreach (var item in steps)
            {
                newHash.InternalAdd(item.Key, (IJobStep)item.Value);
            }

            Steps = newHash;
        }

        /// <summary>
        /// Public rather than an explicit CJob member, but works like SetSteps: the schedules table
        /// is replaced through the Schedules setter.
        /// </summary>
        public void SetSchedules(System.Collections.Generic.IReadOnlyDictionary<string, IJobSchedule> schedules)
        {
            var newHash = new CJobSchedulesHashTable();
            foreach (var item in schedules)
            {
                newHash.InternalAdd(item.Key, (IJobSchedule)item.Value);
            }

            Schedules = newHash;
        }
        #endregion
    }
}
