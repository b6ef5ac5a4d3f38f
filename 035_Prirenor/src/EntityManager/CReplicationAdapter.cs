/*
 * Holds a replication job's schedule (type, interval, sub-day frequency, start date, start time
 * and end time) and works out when the job runs next, keeping the job metadata and the replication
 * rows in step. A schedule is filled in one of three ways: loaded from the database by job Id,
 * passed in as explicit values, or set by AddReplication, which saves a new job and then computes
 * its first run. All three fill the same m_rep* fields. UpdateNextRunTime picks GetDaily,
 * GetWeekly or GetMonthlyDay by m_ScheduleType. These compare the clock against dates packed as
 * yyyymmdd integers and times packed as hhmmss integers, and build the result with SetDateTime.
 * After Delete the instance is marked deleted, and its setters and its log and query methods
 * throw.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.EntityManager
{
    using System;
    using System.Data;
    using System.Collections;

    using Prirenor.Interfaces.Jobs;
    using PrireNor.Defs;
    using PrireNor.Log;
    using PrireNor.Commons;
    using Prirenor.Metadata;
    using Prirenor.Metadata.Scheduler;
    using Prirenor.Metadata.Scheduler.Replication;
    using Prirenor.Injection;
    using PrireNor.EntityManager.DA;
    using Prirenor.Metadata.Interfaces;
    using Prirenor.UtilCommon;
    using Job = Prirenor.Metadata.Scheduler.Replication.Job;
    using ScheduleType = Prirenor.Interfaces.Jobs.ScheduleType;

    /// <summary>
    /// Replication job adapter that keeps the schedule and computes the next run time.
    /// </summary>
    public class CReplicationAdapter : CReplication, IReplication, IDisposable
    {
        /// <summary>
        /// Type of scheduling: DAILY - WEEKLY - MONTHLY
        /// </summary>
        protected int m_repType;

        /// <summary>
        /// Interval of scheduling
        /// </summary>
        protected int m_repInterval;

        /// <summary>
        /// Extra indicator to detect the type of sub-day frequency.
        /// </summary>
        protected int m_repSubDayType;

        /// <summary>
        /// Extra indicator to detect the interval of sub-day frequency.
        /// </summary>
        protected int m_repSubDayInterval;

        /// <summary>
        /// Filled together with the other schedule fields by the constructors, AddReplication and
        /// GetNextRunTime, and exposed through repRelativeInterval.
        /// </summary>
        protected int m_repRelativeInterval;

        /// <summary>
        /// Spacing between runs for the longer schedules. SetDateForWeekly multiplies it by 7 when
        /// a search wraps past the last scheduled weekday, and GetMonthlyDay passes it to
        /// SetDateForMonthly as the number of months between runs. The monthly search only ends
        /// when it is positive.
        /// </summary>
        protected int m_repRecurrenceFactor;

        /// <summary>
        /// Start Date: Used for all types of frequency: date of the internal start of the job.
        /// </summary>
        public int m_repStartDate {get;set;}

        /// <summary>
        /// Start time: Used for all types of frequency: time of the start of the job.
        /// </summary>
        public int m_repStartTime {get;set;}

        /// <summary>
        /// End time: Used for SUBDAYTYPE frequency. It indicates the time at which the job should stop.
        /// </summary>
        public int m_repEndTime {get;set;}

        /// <summary>
        /// Job scheduler properties.
        /// </summary>
        public Job Job {get;set;}

        /// <summary>
        /// Next run time for this job.
        /// </summary>
        protected DateTime m_dNextRunTime;
        /// <summary>
        /// Set by Delete and not cleared afterwards. While it is set, every setter, Delete,
        /// AddReplication and the log and query methods throw CEntityManagerException with
        /// ReplicationDeleted.
        /// </summary>
        private bool m_bDeleted;
        /// <summary>
        /// Guards Dispose so that repeated calls release m_oRepDA only once.
        /// </summary>
        private bool m_bDisposed;
        /// <summary>
        /// Data-access object kept by Delete and AddReplication; it is the only one Dispose
        /// releases, while the other methods create their own local instances.
        /// </summary>
        protected CReplicationAdapterDA m_oRepDA;
        /// <summary>
        /// Chooses the branch in UpdateNextRunTime. It is assigned only when a schedule is loaded
        /// or mapped (the full constructor, GetNextRunTime and AddReplication), so setting repType
        /// later does not change which calculation runs.
        /// </summary>
        private ScheduleType m_ScheduleType;


        /// <summary>
        /// Constructor that creates an instance for adding a new replication
        /// </summary>
        public CReplicationAdapter() : base()
        {
        }

        /// <summary>
        /// Create a replication using the Id of a existing job
        /// </summary>
        /// <param name="idReplication">Job identifier</param>
        public CReplicationAdapter(Guid idReplication)
        {
            // Only the Id is set here; the rest of the schedule is read by GetNextRunTime using
            // this Id.
            Job job = new Job();
            job.Id = idReplication;
            Job = job;

            InitializeMembers();

            // Job must already hold the Id before this call, which reads the stored next run time
            // and the schedule fields. The stored next run time is kept as it is and is not
            // recalculated.
            GetNextRunTime();
        }

        /// <summary>
        /// Builds an adapter from values already loaded elsewhere, without touching the database.
        /// repNextRunTime is kept as given until UpdateNextRunTime runs, and repType is also cast
        /// to ScheduleType so that method can branch on it.
        /// </summary>
        public CReplicationAdapter(Job job, DateTime repNextRunTime, int repType, int repInterval, int repSubDayType, int repSubDayInterval, int repRelativeInterval, int repRecurrenceFactor, int repStartTime, int repEndTime, int repStartDate)
        {
            InitializeMembers();
            Job = job;
            
            m_dNextRunTime = repNextRunTime;
            m_ScheduleType = (ScheduleType)repType;
            m_repType = repType;
            m_repInterval = repInterval;
            m_repSubDayType = repSubDayType;
            m_repSubDayInterval = repSubDayInterval;
            m_repRelativeInterval = repRelativeInterval;
            m_repRecurrenceFactor = repRecurrenceFactor;
            m_repStartTime = repStartTime;
            m_repEndTime = repEndTime;
            m_repStartDate = repStartDate;
        }

        /// <summary>
        /// Free resources
        /// </summary>
        public void Dispose()
        {
            // Only the first call does any work. m_oRepDA stays null unless Delete or
            // AddReplication ran, and in that case nothing is released.
            if (!m_bDisposed)
            {
                if (m_oRepDA != null)
                    m_oRepDA.Dispose();
                m_bDisposed = true;
            }
        }

        /// <summary>
        /// Gets the unique job identifier.
        /// </summary>
        public Guid Id
        {
            // Reads Job.Id through Value, so it throws InvalidOperationException when the job has
            // no Id and NullReferenceException when Job is null, as it is after the parameterless
            // constructor.
            get { return Job.Id.Value; }
        }

        /// <summary>
        /// Replication name
        /// </summary>
        public string repName
        {
            // Getters stay usable after Delete; only the setters check m_bDeleted.
            get { return ((Prirenor.Metadata.Scheduler.Job)Job).CatalogName; }
            set
            {
                // Writes go straight into the Job object and reach storage only when Update or
                // AddReplication saves the job through the metadata manager.
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                ((Prirenor.Metadata.Scheduler.Job)Job).CatalogName = value;
            }
        }

        /// <summary>
        /// Replication display name
        /// </summary>
        public string repDisplayName
        {
            get { return ((Prirenor.Metadata.Scheduler.Job)Job).DisplayName; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                ((Prirenor.Metadata.Scheduler.Job)Job).DisplayName = value;
            }
        }

        /// <summary>
        /// Replication description
        /// </summary>
        public string RepDescription
        {
            get { return ((Prirenor.Metadata.Scheduler.Job)Job).Description; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                ((Prirenor.Metadata.Scheduler.Job)Job).Description = value;
            }
        }

        /// <summary>
        /// Job enabled
        /// </summary>
        public bool Enabled
        {
            get { return ((Prirenor.Metadata.Scheduler.Job)Job).Enabled; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                ((Prirenor.Metadata.Scheduler.Job)Job).Enabled = value;
            }
        }

        /// <summary>
        /// Gets the job assembly
        /// </summary>
        public Guid? idSrcClass
        {
            get { return Job.AssemblyClass; }
        }

        /// <summary>
        /// Gets the job data provider
        /// </summary>
        public Guid? idSrcProvider
        {
            get { return Job.ParentId; }
        }

        /// <summary>
        /// Replication type
        /// </summary>
        public int repType
        {
            get { return m_repType; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                // Changes only m_repType, so the branch taken by UpdateNextRunTime stays as it
                // was.
                m_repType = value;
            }
        }

        /// <summary>
        /// Replication interval 
        /// </summary>
        public int repInterval
        {
            get { return m_repInterval; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                // The meaning depends on the schedule type: days between runs for daily, a bit
                // mask of weekdays for weekly, and the wanted day of the month for monthly.
                m_repInterval = value;
            }
        }

        /// <summary>
        /// Sub day type
        /// </summary>
        public int repSubDayType
        {
            get { return m_repSubDayType; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                // DailyFrequency.everyday means one run per scheduled day at the start time. Hours
                // and minutes make the next-run methods step through the day from m_repStartTime
                // up to m_repEndTime.
                m_repSubDayType = value;
            }
        }

        /// <summary>
        /// Sub day interval
        /// </summary>
        public int repSubDayInterval
        {
            get { return m_repSubDayInterval; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                // The number of hours or minutes between runs within a day, depending on
                // repSubDayType.
                m_repSubDayInterval = value;
            }
        }

        /// <summary>
        /// Replication relative interval
        /// </summary>
        public int repRelativeInterval
        {
            get { return m_repRelativeInterval; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                m_repRelativeInterval = value;
            }
        }

        /// <summary>
        /// Replication recurrrence factor
        /// </summary>
        public int repRecurrenceFactor
        {
            get { return m_repRecurrenceFactor; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                m_repRecurrenceFactor = value;
            }
        }

        /// <summary>
        /// Replication next run time
        /// </summary>
        public DateTime NextRunTime
        {
            get { return m_dNextRunTime; }
            set
            {
                if(m_bDeleted)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));
                // Changes only the in-memory value; Update persists it. UpdateNextRunTime writes
                // m_dNextRunTime directly and so bypasses this guard.
                m_dNextRunTime = value;
            }
        }

        /// <summary>
        /// Sets the next run time
        /// </summary>
        /// <param name="nextRunTime">Next run time</param>
        public void SetNextRunTime(DateTime nextRunTime)
        {
            // Goes through the NextRunTime setter, so it throws once the replication is deleted.
            NextRunTime = nextRunTime;
        }

        /// <summary>
        /// Sets the job scheduler associated to the replication
        /// </summary>
        /// <param name="job">Job scheduler</param>
        public void SetJob(Job job)
        {
            // Replaces the job without the deleted check and without refreshing the schedule; the
            // m_rep* fields keep their old values.
            Job = job;
        }

        /// <summary>
        /// Update a replication
        /// </summary>
        /// <returns>Always true</returns>
        public bool Update()
        {
            // The job metadata is saved first and the replication row's next run time second. Both
            // writes use the same Job.Id, which must have a value.
            var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            metadataManager.Save(Job);

            CReplicationAdapterDA replicationDA = new CReplicationAdapterDA();
            // Writes m_dNextRunTime as it is held in memory, even if it lies in the past.
            // UpdateNextRunTime, by contrast, stores DateTime.MinValue for such values.
            replicationDA.UpdateReplication(Job.Id.Value, m_dNextRunTime);
            return true;
        }

        /// <summary>
        /// Deletes a replication from de database
        /// </summary>
        /// <returns>Result of the deletion</returns>
        public bool Delete()
        {
            // A second Delete throws instead of returning false.
            if(m_bDeleted)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));

            m_oRepDA = new CReplicationAdapterDA();
            // The data-access result is returned as it is, and the instance is marked deleted
            // whatever that result is. If DeleteReplication throws, the flag stays unset.
            bool bRes = m_oRepDA.DeleteReplication(Job.Id.Value);

            m_bDeleted = true;
            return bRes;
        }

        /// <summary>
        /// Adds a valid replication to the base and returns a new execution CReplication,
        /// if the properties date definitions are invalid throws an exception
        /// </summary>
        /// <returns>The current replication</returns>
        public CReplication AddReplication(Job job)
        {
            if(m_bDeleted)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));

            var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            // The job is saved before the replication row is added. job.Id must have a value, or
            // the cast to Guid throws InvalidOperationException.
            metadataManager.Save(job);

            m_oRepDA = new CReplicationAdapterDA();
            m_oRepDA.AddReplication((Guid)job.Id);

            // Maps the saved job into an execution object with DateTime.Now as a provisional next
            // run time. Its schedule fields are copied onto this instance below, and the next run
            // is then recalculated.
            CReplication replication = CReplicationAdapterDA.MapBusinessToExecutionObject(new ReplicationJob(job, DateTime.Now));

            // From here on this adapter takes over the mapped job and schedule, so the object
            // returned is this adapter and not the mapped one.
            this.Job = ((IReplication)replication).Job;
            this.NextRunTime = ((IReplication)replication).NextRunTime;
            this.m_ScheduleType = (ScheduleType)replication.repType;
            this.m_repType = replication.repType;
            this.m_repInterval = replication.repInterval;
            this.m_repSubDayType = replication.repSubDayType;
            this.m_repSubDayInterval = replication.repSubDayInterval;
            this.m_repRelativeInterval = replication.repRelativeInterval;
            this.m_repRecurrenceFactor = replication.repRecurrenceFactor;

            //new properties
            this.m_repStartTime = replication.m_repStartTime;
            this.m_repEndTime = replication.m_repEndTime;
            this.m_repStartDate = replication.m_repStartDate;
            
            // Recomputes and persists the first real run from the copied schedule, replacing the
            // provisional value.
            UpdateNextRunTime();
            return this;
        }

        /// <summary>
        /// Updates the next run time of the replication
        /// </summary>
        public void UpdateNextRunTime(bool updateMetadata = true)
        {
            // This starting value stays in use when m_ScheduleType is none of Daily, Weekly or
            // Monthly, so such a schedule gets the current time.
            DateTime dNextrunTime = DateTime.Now;
            switch (m_ScheduleType)
            {
                case ScheduleType.Daily:
                    dNextrunTime = GetDaily();
                    break;
                case ScheduleType.Weekly:
                    dNextrunTime = GetWeekly();
                    break;
                case ScheduleType.Monthly:
                    dNextrunTime = GetMonthlyDay();
                    break;
            }

            if (updateMetadata)
            {
                CReplicationAdapterDA replicationDA = new CReplicationAdapterDA();
                // Storage receives DateTime.MinValue when the computed time is DateTime.MaxValue
                // or not in the future, while m_dNextRunTime below keeps the computed value. With
                // updateMetadata false, only the in-memory value changes.
                replicationDA.UpdateNextRunTime(this.Job.Id.Value, (dNextrunTime != DateTime.MaxValue && dNextrunTime > DateTime.Now) ? dNextrunTime : DateTime.MinValue);
            }
            m_dNextRunTime = dNextrunTime;
        }

        /// <summary>
        /// Adds a new entry in the replication execution log that is not an error
        /// </summary>
        public void addToExecutionLog()
        {
            if(m_bDeleted)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));

            // The replication logger comes from the shared CLogManager instance; guidReplication
            // ties the entry to this job.
            CLogManager oLogManager = CLogManager.getInstance();
            CReplicationLog replicationLog = (CReplicationLog)oLogManager.getLogger(LogType.REPLICATION_LOG);
            replicationLog.guidReplication = Job.Id.Value;
            // A null exception marks the entry as a normal execution record and not as an error.
            replicationLog.logException = null;
            oLogManager.write(replicationLog);
        }

        /// <summary>
        /// Adds a new execution log entry with the especified exception as a source
        /// </summary>
        /// <param name="ex">Exception</param>
        public void addToExecutionLog(Exception ex)
        {
            if(m_bDeleted)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));

            CLogManager oLogManager = CLogManager.getInstance();
            CReplicationLog replicationLog = (CReplicationLog)oLogManager.getLogger(LogType.REPLICATION_LOG);
            replicationLog.guidReplication = Job.Id.Value;
            // ex is stored as passed, so a null ex produces the same entry as the parameterless
            // overload.
            replicationLog.logException = ex;
            oLogManager.write(replicationLog);
        }

        /// <summary>
        /// Gets a Datatable with the execution log for the current replication
        /// </summary>
        /// <returns>Datatable with the execution log</returns>
        public DataTable getExecutionLog()
        {
            if(m_bDeleted)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));

            CReplicationAdapterDA replicationDA = new CReplicationAdapterDA();
            // Each call creates its own data-access object and queries the stored log by the job
            // Id.
            return replicationDA.getExecutionLog(Job.Id.Value);
        }

        /// <summary>
        /// Gets a Datatable with the replicated entities in the replication.
        /// </summary>
        /// <returns>Datatable with the replicated entities</returns>
        public DataTable getReplicationEntities()
        {
            if(m_bDeleted)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDeleted, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Deleted", "CReplication - Replication has been deleted."));

            CReplicationAdapterDA replicationDA = new CReplicationAdapterDA();
            // Like getExecutionLog, this uses a fresh data-access object keyed by the job Id.
            return replicationDA.GetRepEntities(Job.Id.Value);
        }

        #region Member Initialization and next run time functions
        /// <summary>
        /// Initializes private members
        /// </summary>
        private void InitializeMembers()
        {
            m_bDisposed = false;
            m_bDeleted = false;
        }

        /// <summary>
        /// Gets the next run time for the current replication from the database.
        /// </summary>
        private void GetNextRunTime()
        {
            CReplicationAdapterDA replicationDA = new CReplicationAdapterDA();
            DataTable dtResult = replicationDA.GetNextRunTime(Job.Id.Value);

            // Zero rows leave DateTime.MinValue. One row gives its repNextRunTime, or MinValue
            // when the column is DBNull. More than one row is treated as a duplicated key.
            m_dNextRunTime = DateTime.MinValue;
            if (dtResult.Rows.Count == 1)
            {
                m_dNextRunTime = dtResult.Rows[0]["repNextRunTime"] != DBNull.Value ? (DateTime)dtResult.Rows[0]["repNextRunTime"] : DateTime.MinValue;
            }
            else if (dtResult.Rows.Count > 1)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ReplicationDuplicated, Prirenor.UtilCommon.CResources.GetResourceString("CRep_Duplicated", "Error in Replication definition: Key duplicated."));
            }

            var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            // The schedule comes from the fully loaded job metadata, not from the replication row;
            // the row only supplies the next run time passed into the mapping.
            Job job = metadataManager.GetById<Job>(this.Job.Id.Value, LoadType.FullLoad);
            CReplication rep = CReplicationAdapterDA.MapBusinessToExecutionObject(new ReplicationJob(job, m_dNextRunTime));

            // Copies the mapped schedule, including m_ScheduleType, which later selects the
            // calculation in UpdateNextRunTime.
            m_ScheduleType = (ScheduleType)rep.repType;
            m_repType = rep.repType;
            m_repInterval = rep.repInterval;
            m_repSubDayType = rep.repSubDayType;
            m_repSubDayInterval = rep.repSubDayInterval;
            m_repRelativeInterval = rep.repRelativeInterval;
            m_repRecurrenceFactor = rep.repRecurrenceFactor;

            //New Properties
            m_repStartTime = rep.m_repStartTime;
            m_repEndTime = rep.m_repEndTime;
            m_repStartDate = rep.m_repStartDate;
            dtResult.Dispose();
        }

        /// <summary>
        /// Gets the next date and time for daily frequency.
        /// </summary>
        /// <returns>Next date and time</returns>
        private DateTime GetDaily()
        {
            DateTime dtStartDate;
            // Dates are packed as yyyymmdd and times as hhmmss, so plain integer comparison
            // follows calendar and clock order. For example, 20240315 with 143005 is 15 March 2024
            // at 14:30:05.
            int iCurrentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int iCurrentTime = DateTime.Now.Hour * 10000 + DateTime.Now.Minute * 100 + DateTime.Now.Second;
            // Before the first run (an earlier day, or the start day before the start time) the
            // result is simply the start date and time.
            if ((iCurrentDate < m_repStartDate) || ((iCurrentDate == m_repStartDate) && (iCurrentTime < m_repStartTime)))
            {
                //return start parameters
                dtStartDate = this.SetDateTime(m_repStartDate, m_repStartTime);
            }
            else
            {
                int iScheduledDate = m_repStartDate;
                int iScheduledTime = m_repStartTime;

                if (m_repSubDayType == (int)DailyFrequency.everyday)
                {
                    #region everyday execution

                    // Steps from the start date by m_repInterval days until the date is strictly
                    // after today, since iCurrentDate + 1 > d holds exactly when d is today or
                    // earlier. For example, start 20240101, interval 3 and today 20240105 give
                    // 20240104 and then 20240107. The loop ends only if m_repInterval is positive.
                    while (iCurrentDate + 1 > iScheduledDate)
                        iScheduledDate = AddDays(iScheduledDate, m_repInterval);

                    dtStartDate = this.SetDateTime(iScheduledDate, m_repStartTime);
                    #endregion
                }
                else
                {
                    // This search stops on today if today is a scheduled day, so the remaining
                    // sub-day slots of today can still be used.
                    while (iCurrentDate > iScheduledDate)
                    {
                        iScheduledDate = AddDays(iScheduledDate, m_repInterval);
                    }

                    // Sub-day stepping applies only when today is a scheduled day and the end time
                    // has not passed yet.
                    if (iCurrentTime < m_repEndTime && iScheduledDate == iCurrentDate)
                    {
                        // Advances from the start time one sub-day interval at a time until it
                        // reaches a slot at or after now, or reaches the end time. For example,
                        // start 080000, every 2 hours and now 113000 give 100000 and then 120000.
                        while (iCurrentTime > iScheduledTime && iScheduledTime < m_repEndTime)
                        {
                            int iNextTime = NextSubDayTime(iScheduledTime);
                            //a type or interval that does not move the time on stops the stepping
                            if (iNextTime <= iScheduledTime)
                                break;
                            iScheduledTime = iNextTime;
                        }

                        // A slot past the end time means today is used up, so the next scheduled
                        // day at the start time is chosen. For example, start 080000, every 2
                        // hours, end 170000 and now 165000 step to 180000.
                        if (iScheduledTime <= m_repEndTime)
                        {
                            dtStartDate = this.SetDateTime(iCurrentDate, iScheduledTime);
                        }
                        else
                        {
                            //Update the simulated date and proceed as for everyday execution
                            while (iCurrentDate + 1 > iScheduledDate)
                                iScheduledDate = AddDays(iScheduledDate, m_repInterval);

                            dtStartDate = this.SetDateTime(iScheduledDate, m_repStartTime);
                        }
                    }
                    else
                    {
                        // Restarts from m_repStartDate because iScheduledDate may already sit on
                        // today, which cannot be used in this branch.
                        iScheduledDate = m_repStartDate;
                        while (iCurrentDate + 1 > iScheduledDate)
                            iScheduledDate = AddDays(iScheduledDate, m_repInterval);

                        dtStartDate = this.SetDateTime(iScheduledDate, m_repStartTime);
                    }
                }
            }

            return dtStartDate;
        }

        /// <summary>
        /// Gets the next date and time for weekly frequency.
        /// </summary>
        /// <returns>Next date and time</returns>
        private DateTime GetWeekly()
        {
            DateTime dtStartDate;
            // Weekday bits are tested by doubling the mask from 2 up to WeeklyFrequency.saturday;
            // the Sunday bit is checked separately below.
            int iDayOfWeek = 2;
            int iMatch;
            int iAddition = 0;

            //Get the simulated date
            int iCurrentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int iCurrentTime = DateTime.Now.Hour * 10000 + DateTime.Now.Minute * 100 + DateTime.Now.Second;

            
            //get the days when the job is scheduled
            ArrayList arrDays = new ArrayList();
            for (iDayOfWeek = 2; iDayOfWeek <= (int)WeeklyFrequency.saturday; iDayOfWeek = iDayOfWeek * 2)
            {
                iMatch = this.m_repInterval & iDayOfWeek;
                if (iMatch == iDayOfWeek)
                {
                    // Days are collected in ascending order as 1 for Monday through 6 for
                    // Saturday, so arrDays[0] is the earliest scheduled weekday in that numbering.
                    switch (iMatch)
                    {
                        case (int)WeeklyFrequency.monday:
                            arrDays.Add(1); break;
                        case (int)WeeklyFrequency.tuesday:
                            arrDays.Add(2); break;
                        case (int)WeeklyFrequency.wednesday:
                            arrDays.Add(3); break;
                        case (int)WeeklyFrequency.thursday:
                            arrDays.Add(4); break;
                        case (int)WeeklyFrequency.friday:
                            arrDays.Add(5); break;
                        case (int)WeeklyFrequency.saturday:
                            arrDays.Add(6); break;
                        default:
                            break;
                    }
                }
            }
            //validate the SUNDAY day
            if ((m_repInterval & ((int)WeeklyFrequency.sunday)) == ((int)WeeklyFrequency.sunday))
            {
                // Sunday is appended last as 7, matching the numbering above and not DayOfWeek,
                // where Sunday is 0.
                arrDays.Add(7);
            }

            //Valitation of type of scheduling: Every N weeks
            if ((iCurrentDate < m_repStartDate) || ((iCurrentDate == m_repStartDate) && (iCurrentTime < m_repStartTime)))
            {
                //return start parameters
                dtStartDate = this.SetDateTime(m_repStartDate, m_repStartTime);

                // DayOfWeek gives Sunday as 0, so it is turned into 7 to match arrDays.
                int iStartDayOfWeek = Convert.ToInt32(dtStartDate.DayOfWeek);
                if (iStartDayOfWeek == 0)
                    iStartDayOfWeek = 7;
                int iDaySchedule = iStartDayOfWeek;

                // Walks forward from the start weekday to the first scheduled one, wrapping from
                // Sunday to Monday and adding a week. For example, a Thursday start (4) with only
                // Monday scheduled reaches 7, wraps to 1 with iAddition 7, and adds 1 - 4 + 7 = 4
                // days. At least one weekday must be set or this loop never ends.
                while (iDaySchedule <= 7)
                {
                    if (arrDays.Contains(iDaySchedule))
                    {
                        break;
                    }
                    else
                    {
                        if (iDaySchedule == 7)
                        {
                            iDaySchedule = 1;
                            iAddition = 7;
                        }
                        else
                        {
                            iDaySchedule++;
                        }
                    }
                }

                dtStartDate = dtStartDate.AddDays(iDaySchedule - iStartDayOfWeek + iAddition);
            }
            else
            {
                int iScheduledTime = this.m_repStartTime;

                if (this.m_repSubDayType == (int)DailyFrequency.everyday)
                {
                    // Everyday sub-day type: the first scheduled weekday strictly after today, at
                    // the start time.
                    dtStartDate = SetDateForWeekly(arrDays, 1);
                }
                else
                {
                    // iCheck 0 finds the first scheduled date on or after today, to see whether
                    // today still has sub-day slots left.
                    DateTime firstDate = SetDateForWeekly(arrDays, 0);
                    int firstScheduledDate = firstDate.Year * 10000 + firstDate.Month * 100 + firstDate.Day;

                    if (iCurrentTime < m_repEndTime && firstScheduledDate == iCurrentDate)
                    {
                        // The same slot stepping as in GetDaily, bounded by m_repEndTime.
                        while (iCurrentTime > iScheduledTime && iScheduledTime < this.m_repEndTime)
                        {
                            int iNextTime = NextSubDayTime(iScheduledTime);
                            //a type or interval that does not move the time on stops the stepping
                            if (iNextTime <= iScheduledTime)
                                break;
                            iScheduledTime = iNextTime;
                        }

                        if (iScheduledTime <= m_repEndTime)
                        {
                            dtStartDate = this.SetDateTime(iCurrentDate, iScheduledTime);
                        }
                        else
                        {
                            // Today's slots are used up, so the next scheduled date after today is
                            // taken.
                            dtStartDate = SetDateForWeekly(arrDays, 1);
                        }
                    }
                    else
                    {
                        dtStartDate = SetDateForWeekly(arrDays, 1);
                    }
                }
            }
            return dtStartDate;
        }

        /// <summary>
        /// Gets the next date and time for montlhy (day) frequency.
        /// </summary>
        /// <returns>Next date and time</returns>
        private DateTime GetMonthlyDay()
        {
            DateTime dtStartDate;

            //Get the simulated date
            int iCurrentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int iCurrentTime = DateTime.Now.Hour * 10000 + DateTime.Now.Minute * 100 + DateTime.Now.Second;

            int iScheduledTime = this.m_repStartTime;

            if ((iCurrentDate < this.m_repStartDate) || ((iCurrentDate == this.m_repStartDate) && (iCurrentTime < this.m_repStartTime)))
            {
                // Before the first run, the search steps one month at a time from the first target
                // day.
                dtStartDate = SetDateForMonthly(1, 1);
            }
            else
            {
                //1) define first date
                if (this.m_repSubDayType == (int)DailyFrequency.everyday)
                {
                    // Everyday sub-day type: the first target day strictly after today, stepping
                    // m_repRecurrenceFactor months at a time.
                    dtStartDate = SetDateForMonthly(this.m_repRecurrenceFactor, 1);
                }
                else
                {
                    //Get the first date
                    DateTime firstDate = SetDateForMonthly(this.m_repRecurrenceFactor, 0);

                    //Setup compare times
                    int firstScheduledDate = firstDate.Year * 10000 + firstDate.Month * 100 + firstDate.Day;
                    
                    // Today qualifies only when it is the first target day on or after today and
                    // the end time has not passed; the stepping then works as in GetDaily.
                    if (iCurrentTime < m_repEndTime && firstScheduledDate == iCurrentDate)
                    {
                        while (iCurrentTime > iScheduledTime && iScheduledTime < this.m_repEndTime)
                        {
                            int iNextTime = NextSubDayTime(iScheduledTime);
                            //a type or interval that does not move the time on stops the stepping
                            if (iNextTime <= iScheduledTime)
                                break;
                            iScheduledTime = iNextTime;
                        }

                        if (iScheduledTime <= m_repEndTime)
                        {
                            dtStartDate = this.SetDateTime(iCurrentDate, iScheduledTime);
                        }
                        else
                        {
                            dtStartDate = SetDateForMonthly(this.m_repRecurrenceFactor, 1);
                        }
                    }
                    else
                    {
                        // Otherwise the result is the first target day strictly after today, at
                        // the start time.
                        dtStartDate = SetDateForMonthly(this.m_repRecurrenceFactor, 1);
                    }
                }
            }
                       
            return dtStartDate;
        }
        #endregion

        #region Helpers functions

        /// <summary>
        /// Adds days to a yyyymmdd date along the calendar. For example, 20240130 plus 2 gives 20240201.
        /// </summary>
        private static int AddDays(int iDate, int iDays)
        {
            // Integer division splits yyyymmdd into year, month and day. The DateTime constructor
            // throws ArgumentOutOfRangeException when the value is not a real date.
            DateTime dtDate = new DateTime(iDate / 10000, (iDate % 10000) / 100, iDate % 100).AddDays(iDays);
            return dtDate.Year * 10000 + dtDate.Month * 100 + dtDate.Day;
        }

        /// <summary>
        /// The next slot after a hhmmss time, one sub-day interval of hours or minutes on; any other
        /// sub-day type leaves the time where it is.
        /// </summary>
        private int NextSubDayTime(int iTime)
        {
            switch (m_repSubDayType)
            {
                case (int)DailyFrequency.hours:
                    // Hours and minutes are turned into seconds so that AddSeconds can carry
                    // across minutes and hours.
                    return AddSeconds(iTime, m_repSubDayInterval * 3600);
                case (int)DailyFrequency.minutes:
                    return AddSeconds(iTime, m_repSubDayInterval * 60);
                default:
                    return iTime;
            }
        }

        /// <summary>
        /// Adds seconds to a hhmmss time along the clock. For example, 104500 plus 2700 gives 113000.
        /// </summary>
        private static int AddSeconds(int iTime, int iSeconds)
        {
            // The time is turned into seconds since midnight and back again. Nothing wraps at 24
            // hours, so 230000 plus 7200 seconds gives 250000.
            int iTotal = (iTime / 10000) * 3600 + ((iTime % 10000) / 100) * 60 + (iTime % 100) + iSeconds;
            return (iTotal / 3600) * 10000 + ((iTotal % 3600) / 60) * 100 + (iTotal % 60);
        }

        /// <summary>
        /// Sets a date and time for the current next run time.
        /// </summary>
        /// <param name="iDate">Date</param>
        /// <param name="iTime">Time</param>
        /// <returns>Date and time built from the given values</returns>
        private DateTime SetDateTime(int iDate, int iTime)
        {
            // Starts from the current local time and shifts each field to its target. Each step
            // subtracts the field's current value, so a day clamped by AddMonths is still put
            // right by the later AddDays. For example, 31 January moved toward 15 February clamps
            // to the 29th, then gains -29 + 15 days.
            DateTime dtReturn = DateTime.Now;

            //get exutable time
            dtReturn = dtReturn.AddYears(-dtReturn.Year + Convert.ToInt32((iDate / 10000)));
            dtReturn = dtReturn.AddMonths(-dtReturn.Month + Convert.ToInt32(((iDate % 10000) / 100)));
            dtReturn = dtReturn.AddDays(-dtReturn.Day + Convert.ToInt32((iDate % 100)));
            dtReturn = dtReturn.AddHours(-dtReturn.Hour + Convert.ToInt32((int)(iTime / 10000)));
            dtReturn = dtReturn.AddMinutes(-dtReturn.Minute + Convert.ToInt32(((iTime % 10000) / 100)));
            dtReturn = dtReturn.AddSeconds(-dtReturn.Second + Convert.ToInt32((iTime % 100)));
            dtReturn = dtReturn.AddMilliseconds(-dtReturn.Millisecond);

            return dtReturn;
        }

        /// <summary>
        /// Set the next date for Weekly type of scheduling.
        /// </summary>
        /// <param name="arrDays">Scheduled days of the week</param>
        /// <param name="iCheck">Days added to the current date for the comparison</param>
        /// <returns>Next scheduled date</returns>
        private DateTime SetDateForWeekly(ArrayList arrDays, int iCheck)
        {
            DateTime dtDateStart;

            //Set control dates
            dtDateStart = this.SetDateTime(m_repStartDate, m_repStartTime);

            //Get the simulated date
            int iCurrentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;

            // Every search begins at the start date and walks forward, so its cost grows with the
            // time elapsed since the start.
            int iScheduledDate = this.m_repStartDate;

            #region Get next run time
            int iAddings = 0;
            // iCheck 1 asks for a date strictly after today and 0 for one on or after today. Each
            // pass jumps from the current date to the next scheduled weekday.
            while (iCurrentDate + iCheck > iScheduledDate)
            {
                int iActualDay = Convert.ToInt32(dtDateStart.DayOfWeek);
                int iNextDay = Convert.ToInt32(dtDateStart.DayOfWeek) + 1;
            
                bool firstWeek = false;

                // Looks for a scheduled weekday later in the same Monday-to-Sunday week. Reaching
                // 7 without a match marks a wrap to the first scheduled day of a later week.
                for (; iNextDay <= 7; iNextDay++)
                {                   
                    if (arrDays.Contains(iNextDay))
                    {
                        break;
                    }
                    else
                    {
                        if (iNextDay == 7)
                        {
                            iNextDay = 1;
                            firstWeek = true;
                            break;
                        }
                    }                   
                }

                if (firstWeek == true)
                {
                    // On a wrap, the jump is the recurrence factor in weeks, less the distance
                    // back to the earliest scheduled day. For example, Wednesday (3) with Monday
                    // and Wednesday scheduled and factor 1 gives 7 - (3 - 1) = 5 days, landing on
                    // Monday. arrDays must not be empty here.
                    iAddings = 7 * this.m_repRecurrenceFactor - (iActualDay - System.Convert.ToInt32(arrDays[0]));
                }
                else
                {
                    // Within the week, the jump is simply the gap to the next scheduled weekday,
                    // for example 2 days from Monday (1) to Wednesday (3).
                    iAddings = iNextDay - iActualDay;
                }

                //increment the date
                dtDateStart = dtDateStart.AddDays(iAddings);
                iScheduledDate = dtDateStart.Year * 10000 + dtDateStart.Month * 100 + dtDateStart.Day;
            }
            #endregion Get next run time

            return dtDateStart;
        }

        /// <summary>
        /// Get the next date for Monthly (day) frequency.
        /// </summary>
        /// <param name="iMonthsFreq">Months between executions</param>
        /// <param name="iCheck">Days added to the current date for the comparison</param>
        /// <returns>Next scheduled date</returns>
        private DateTime SetDateForMonthly(int iMonthsFreq, int iCheck)
        {
            int iAdditions = 0;

            //Get the simulated date
            int iCurrentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;

            int iScheduledDate = this.m_repStartDate;
            
            DateTime dtDateStart = this.SetDateTime(m_repStartDate, m_repStartTime);  
            // iStartDay is the day of the month of the start date, taken from the yyyymmdd value.
            int iStartDay = Convert.ToInt32(iScheduledDate % 100);//Select day from start month            
            int iMaxDaysInMonth = DateTime.DaysInMonth(dtDateStart.Year, dtDateStart.Month);

            // m_repInterval is the wanted day of the month here, and the start date is moved by
            // the difference. For example, start 20240110 with day 25 gives +15, reaching
            // 20240125. Day 5 gives -5, reaching 20240105, which the loop below then pushes into
            // February because it falls before the start date.
            iAdditions = (this.m_repInterval - iStartDay);
            // A difference longer than the start month is capped at that month's length. For
            // example, start 20240201 with day 40 gives 39, which exceeds 29, so 29 days are added
            // to reach 20240301.
            if (iAdditions > iMaxDaysInMonth)
            {
                dtDateStart = dtDateStart.AddDays(iMaxDaysInMonth);
            }
            else
            {
                dtDateStart = dtDateStart.AddDays(iAdditions);
            }

            iScheduledDate = dtDateStart.Year * 10000 + dtDateStart.Month * 100 + dtDateStart.Day;
            //months are added to the first date each time, so a day clamped in a short month is not kept
            DateTime dtFirstDate = dtDateStart;
            int iMonths = 0;
            // Keeps adding iMonthsFreq months from the first date until the date is past today (or
            // on or after today when iCheck is 0) and is not before the start date. For example, a
            // first date of 31 January 2024 stepping monthly gives 29 February and then 31 March.
            // iMonthsFreq must be positive for the loop to end.
            while ((iCurrentDate + iCheck > iScheduledDate) || (iScheduledDate < m_repStartDate))
            {
                iMonths += iMonthsFreq;
                dtDateStart = dtFirstDate.AddMonths(iMonths);
                iScheduledDate = dtDateStart.Year * 10000 + dtDateStart.Month * 100 + dtDateStart.Day;
            }

            return dtDateStart;
        }
        #endregion Helpers functions
    }
}
