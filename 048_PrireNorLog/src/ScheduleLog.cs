/*
 * Holds one schedule execution log entry: the timer GUID, the ids, the object type, when it ran,
 * whether it succeeded and any exception. The entry is saved through CLoggerDA. Delete operations
 * remove the entry from the schedule log, and every other operation adds it, before the base
 * commit runs.
 */
using System;
using PrireNor.Defs;
using PrireNor.Log.DA;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Log
{
    public class ScheduleLog : CBaseLog
    {
        #region Property
        
        private Guid guidStartTimer;
        public Guid GuidStartTimer
        {
            get { return guidStartTimer; }
            set { guidStartTimer = value; }
        }
        private int id;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        private int objectId;
        public int ObjectId
        {
            get { return objectId; }
            set { objectId = value; }
        }
        private ScheduleObjectType scheduleObjectType;
        public ScheduleObjectType ScheduleObjectType
        {
            get { return scheduleObjectType; }
            set { scheduleObjectType = value; }
        }
        /// <summary>
        /// Defaults to the local clock at construction, so an entry whose date is never set records
        /// when it was created.
        /// </summary>
        private DateTime executionDate = DateTime.Now;
        public DateTime ExecutionDate
        {
            get { return executionDate; }
            set { executionDate = value; }
        }
        private bool executionResult;
        public bool ExecutionResult
        {
            get { return executionResult; }
            set { executionResult = value; }
        }
        private Exception ex;
        public Exception Ex
        {
            get { return ex; }
            set { ex = value; }
        }
        #endregion

        /// <summary>
        /// Any operation other than Delete, including updates, goes through addToScheduleLog. If
        /// the data access call throws, base.commit is skipped.
        /// </summary>
        public override void commit()
        {
            // A new data access object is created on every commit, so no connection state carries
            // over between commits.
            CLoggerDA logService = new CLoggerDA();            
            if (this.m_operation != LogOperation.Delete)
            {
                logService.addToScheduleLog(this);
            }
            else
            {
                logService.removeScheduleFromLog(this);
            }
            base.commit();         
        }

        public override LogType GetLogType()
        {
            return LogType.SCHEDULE_LOG;
        }
    }
}
