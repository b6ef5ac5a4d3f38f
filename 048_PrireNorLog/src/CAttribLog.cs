/*
 * Records one attribute's new value against a parent entity log, and commits that parent first
 * when it has only been written. The parent's idEntityLog, which CEntityLog.commit fills in, links
 * the attribute row to the entity row. Several attribute logs can share one parent, and only the
 * first commit inserts the entity entry.
 */
#region References

using System;
using Prirenor.Diagnostics.Collector;
using PrireNor.Log.DA;

#endregion

namespace PrireNor.Log
{
    /// <summary>
    /// Clase que implementa un log referente a extributos
    /// </summary>
    public class CAttribLog : CBaseLog
    {
        #region Attributes

        private CEntityLog m_entityLog;
        private int m_idAttrib;
        private object m_newValue;

        #endregion Attributes

        #region Constructors

        public CAttribLog()
        {
        }

        /// <summary>
        /// The parent entity log must be supplied here or through EntityLog before commit, because
        /// commit reads its state directly.
        /// </summary>
        public CAttribLog(CEntityLog entityLog, int idAttrib, object newValue)
        {
            m_entityLog = entityLog;
            this.idAttrib = idAttrib;
            this.newValue = newValue;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get/Set Entity Log
        /// </summary>
        public CEntityLog EntityLog
        {
            get { return m_entityLog; }
            set { if (m_entityLog != value) { m_entityLog = value; } }
        }

        /// <summary>
        /// Get/Set idAttrib
        /// </summary>
        public int idAttrib
        {
            get { return m_idAttrib; }
            set { if (m_idAttrib != value) { m_idAttrib = value; } }
        }

        /// <summary>
        /// Get/Set newValue
        /// </summary>
        public object newValue
        {
            get { return m_newValue; }
            set { if (m_newValue != value) { m_newValue = value; } }
        }
        #endregion

        #region Methods

        public override void commit()
        {
            CLoggerDA logDA = new CLoggerDA();

            // The parent is already Commited, so its id exists and only the attribute row is
            // added. The unboxing cast needs idEntityLog to hold a boxed long.
            if (m_entityLog.getState() == PrireNor.Defs.LogState.Commited)
            {
                using (DiagnosticEvent diagnosticEvent = new BATime("BusinessLog").Define("@LogType", Defs.LogType.ATTRIB_LOG.ToString()).Define("@LogOperation", "WRITE"))
                {
                    logDA.addToAttribLog(m_idAttrib, m_newValue, (long)m_entityLog.idEntityLog);
                }
            }
            else if (m_entityLog.getState() == PrireNor.Defs.LogState.Writed)
            {
                // The parent is only Writed. Committing it stores its new id and moves it to
                // Commited, so the next attribute log on the same parent takes the first branch.
                m_entityLog.commit();

                using (DiagnosticEvent diagnosticEvent = new BATime("BusinessLog").Define("@LogType", Defs.LogType.ATTRIB_LOG.ToString()).Define("@LogOperation", "WRITE"))
                {
                    logDA.addToAttribLog(m_idAttrib, m_newValue, (long)m_entityLog.idEntityLog);
                }
            }

            // A parent still in the Created state matches neither branch. Nothing is sent to the
            // data layer, yet this log is still marked Commited.
            base.commit();
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.ATTRIB_LOG;
        }
        #endregion
    }
}
