/*
 * Holds two kinds of workflow bookkeeping data. The first is a read-only set of switches for one
 * process definition (task logging, property logging, alarms, notifications), fixed at
 * construction. The second is a per-user tally of assignments, counted separately by process
 * definition id and by process id. Each tally lives in a Hashtable created on first write, so
 * reads on an empty log return 0 and writes need no setup. The paired increaseAllCounts and
 * decreaseAllCounts change both tables in one call.
 */
using System;

namespace PrireNor.WFES
{
    public class CProcessDefinitionConfiguration : IDisposable
    {
        private int iId;
        private bool bEnableTaskLogging;
        private bool bEnablePropertyLogging;
        private bool bEnableAlarms;
        private bool bEnableNotifications;
        /// <summary>
        /// Only Dispose sets this flag, and no property checks it, so the values stay readable
        /// after disposal.
        /// </summary>
        private bool disposed;

        public int Id
        {
            get
            {
                return iId;
            }
        }

        public bool EnableTaskLogging
        {
            get
            {
                return bEnableTaskLogging;
            }
        }

        public bool EnablePropertyLogging
        {
            get
            {
                return bEnablePropertyLogging;
            }
        }

        public bool EnableAlarms
        {
            get
            {
                return bEnableAlarms;
            }

        }

        public bool EnableNotifications
        {
            get
            {
                return bEnableNotifications;
            }

        }

        public CProcessDefinitionConfiguration(int iId, bool bEnableTaskLogging, bool bEnablePropertyLogging, bool bEnableAlarms, bool bEnableNotifications)
        {
            this.iId = iId;
            this.bEnableTaskLogging = bEnableTaskLogging;
            this.bEnablePropertyLogging = bEnablePropertyLogging;
            this.bEnableAlarms = bEnableAlarms;
            this.bEnableNotifications = bEnableNotifications;
        }

        /// <summary>
        /// Releases nothing and only marks the object as disposed; repeated calls are harmless
        /// because the guard leaves the flag set.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }

    public class CAssignationLog
    {
        int iUserId;
        /// <summary>
        /// Maps a process definition id (boxed int) to a boxed int count. A table supplied through
        /// the setter must hold int values, or the (int) casts below throw InvalidCastException;
        /// keys of another numeric type are not found as int ids.
        /// </summary>
        System.Collections.Hashtable procDefAssigCount;
        System.Collections.Hashtable procAssigCount;
        
        public int UserId
        {
            get { return iUserId; }
            set { iUserId = value; }
        }

        public System.Collections.Hashtable ProcDefAssigCount
        {
            get { return procDefAssigCount; }
            set { procDefAssigCount = value; }
        }

        public System.Collections.Hashtable ProcAssigCount
        {
            get { return procAssigCount; }
            set { procAssigCount = value; }
        }

        public CAssignationLog() { }
        public CAssignationLog(int iUserId) { this.iUserId = iUserId; }

        /// <summary>
        /// Returns 0 both when the table was never created and when the id has no entry, so an
        /// absent id and an explicit zero read the same.
        /// </summary>
        public int getProcDefAssignationCount(int iProcDefId)
        {
            int iCount = 0;
            if (this.procDefAssigCount != null && this.procDefAssigCount.ContainsKey(iProcDefId))
                iCount = (int)this.procDefAssigCount[iProcDefId];
            return iCount;
        }

        /// <summary>
        /// Overwrites without checks, so negative counts are stored as given.
        /// </summary>
        public void setProcDefAssignationCount(int iProcDefId, int iCount)
        {
            if (this.procDefAssigCount == null)
                this.procDefAssigCount = new System.Collections.Hashtable();
            if (this.procDefAssigCount.ContainsKey(iProcDefId))
                this.procDefAssigCount[iProcDefId] = iCount;
            else
                this.procDefAssigCount.Add(iProcDefId, iCount);
        }

        /// <summary>
        /// A new id starts at 1, and an existing one goes up by one, for example 4 to 5. At
        /// int.MaxValue the addition wraps to int.MinValue in the default unchecked context.
        /// </summary>
        public void increaseProcDefAssignationCount(int iProcDefId)
        { 
            int iCount = 0;
            if (this.procDefAssigCount == null)
                this.procDefAssigCount = new System.Collections.Hashtable();
            if (this.procDefAssigCount.ContainsKey(iProcDefId))
                this.procDefAssigCount[iProcDefId] = (int)this.procDefAssigCount[iProcDefId] + 1;
            else
                this.procDefAssigCount.Add(iProcDefId, iCount = iCount + 1);
        }

        /// <summary>
        /// Clamps at zero, so a count of 1 becomes 0 and 0 stays 0. An unknown id is inserted with
        /// 0, so a decrease still creates an entry. A negative count from the setter is left
        /// unchanged because the &gt;= 1 test fails.
        /// </summary>
        public void decreaseProcDefAssignationCount(int iProcDefId)
        {
            int iCount = 0;
            if (this.procDefAssigCount == null)
                this.procDefAssigCount = new System.Collections.Hashtable();
            if (this.procDefAssigCount.ContainsKey(iProcDefId))
            {
                iCount = (int)this.procDefAssigCount[iProcDefId];
                if (iCount >= 1)
                    this.procDefAssigCount[iProcDefId] = (int)this.procDefAssigCount[iProcDefId] - 1;
            }
            else
                this.procDefAssigCount.Add(iProcDefId, 0);
        }

        /// <summary>
        /// Same lookup rule as the definition counts, but against the per-process table.
        /// </summary>
        public int getProcAssignationCount(int iProcId)
        {
            int iCount = 0;
            if (this.procAssigCount != null && this.procAssigCount.ContainsKey(iProcId))
                iCount = (int)this.procAssigCount[iProcId];
            return iCount;
        }

        public void setProcAssignationCount(int iProcId, int iCount)
        {
            if (this.procAssigCount == null)
                this.procAssigCount = new System.Collections.Hashtable();
            if (this.procAssigCount.ContainsKey(iProcId))
                this.procAssigCount[iProcId] = iCount;
            else
                this.procAssigCount.Add(iProcId, iCount);
        }

        /// <summary>
        /// Same rule as the definition-level increase: unknown ids start at 1.
        /// </summary>
        public void increaseProcAssignationCount(int iProcId)
        {
            int iCount = 0;
            if (this.procAssigCount == null)
                this.procAssigCount = new System.Collections.Hashtable();
            if (this.procAssigCount.ContainsKey(iProcId))
                this.procAssigCount[iProcId] = (int)this.procAssigCount[iProcId] + 1;
            else
                this.procAssigCount.Add(iProcId, iCount = iCount + 1);
        }

        /// <summary>
        /// Mirrors the definition-level decrease, with a floor at zero and unknown ids inserted as
        /// 0.
        /// </summary>
        public void decreaseProcAssignationCount(int iProcId)
        {
            int iCount = 0;
            if (this.procAssigCount == null)
                this.procAssigCount = new System.Collections.Hashtable();
            if (this.procAssigCount.ContainsKey(iProcId))
            {
                iCount = (int)this.procAssigCount[iProcId];
                if (iCount >= 1)
                    this.procAssigCount[iProcId] = (int)this.procAssigCount[iProcId] - 1;
            }
            else
                this.procAssigCount.Add(iProcId, 0);
        }
        
        /// <summary>
        /// Increments the definition count before the process count. The two tables are
        /// independent, so the order matters only if the first call throws and leaves the second
        /// undone.
        /// </summary>
        public void increaseAllCounts(int iProcDefId, int iProcId)
        {
            this.increaseProcDefAssignationCount(iProcDefId);
            this.increaseProcAssignationCount(iProcId);
        }

        public void decreaseAllCounts(int iProcDefId, int iProcId)
        {
            this.decreaseProcDefAssignationCount(iProcDefId);
            this.decreaseProcAssignationCount(iProcId);
        }
    }
}
