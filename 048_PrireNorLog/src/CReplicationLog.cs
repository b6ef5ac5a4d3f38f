/*
 * Records or removes replication runs through CLoggerDA, keyed by the replication Guid. commit
 * writes a failure entry when an exception is set and a plain entry otherwise. When Operation is
 * Delete it removes the entries instead, and in every case it then marks the log Commited.
 */
using System;
using Defs = PrireNor.Defs;
using PrireNor.Log.DA;

namespace PrireNor.Log
{
    public class CReplicationLog : CBaseLog
    {
        #region Attributes

        /// <summary>
        /// commit never reads this integer id or the execution date; only guidReplication and the
        /// exception reach the data layer.
        /// </summary>
        private int m_idReplication;

        private Guid _guidReplication;

        private Exception m_Exception;

        private DateTime m_RepExecutionDate;

        #endregion Attributes

        #region Construction

        public CReplicationLog()
        {
            m_RepExecutionDate = DateTime.Now;
        }

        #endregion Construction

        #region Properties

        public int idReplication
        {
            get { return m_idReplication; }
            set { if (m_idReplication != value) { m_idReplication = value; } }
        }

        public Guid guidReplication
        {
            get { return _guidReplication; }
            set { if (_guidReplication != value) { _guidReplication = value; } }
        }

        public Exception logException
        {
            get { return m_Exception; }
            set { if (m_Exception != value) { m_Exception = value; } }
        }

        public DateTime repExecutionDate
        {
            get { return m_RepExecutionDate; }
            set { if (m_RepExecutionDate != value) { m_RepExecutionDate = value; } }
        }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            CLoggerDA logDA = new CLoggerDA();

            // Write, the default operation, and any other value except Delete take the insert
            // path.
            if (m_operation != Defs.LogOperation.Delete)
            {
                // A null exception selects the overload without one, so a run with no error is
                // logged as a plain entry.
                if (m_Exception != null)
                    logDA.addToReplicationLog(_guidReplication, m_Exception);
                else
                    logDA.addToReplicationLog(_guidReplication);
            }
            else
            {
                logDA.removeReplicationFromLog(_guidReplication);
            }

            base.commit();
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.REPLICATION_LOG;
        }

        #endregion Methods
    }
}
