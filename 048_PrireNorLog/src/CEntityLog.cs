/*
 * Records an operation on one entity instance through EntityLogService and keeps the id the
 * service returns. The entry carries the entity id, surrogate key, work item, user, operation type
 * and an optional disabled-state change. CAttribLog attaches its attribute rows to that id: an
 * attribute log commits its parent entity log when the parent is only Writed, then reads
 * idEntityLog. The service call is wrapped in a DiagnosticEvent tagged with ENTITY_LOG and WRITE.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
#region References

using System;
using Prirenor.Diagnostics.Collector;
using PrireNor.Defs;
using PrireNor.Log.DA;
using Prirenor.Injection;

#endregion

namespace PrireNor.Log
{
    /// <summary>
    /// Clase que implementa la generacion de logs asociados a instancias de entidades
    /// </summary>
    public class CEntityLog : CBaseLog
    {
        #region Attributes

        /// <summary>
        /// This stays null until commit stores the service's returned id. CAttribLog unboxes it as
        /// long.
        /// </summary>
        private object m_idEntityLog;

        private int m_idEnt;
        /// <summary>
        /// Control uniqueness value
        /// </summary>

        private object m_idSurrogateKey;
        private long m_idWorkItem;
        private int m_idUser;
        /// <summary>
        /// Operation Type
        /// </summary>

        private EntityLogType m_eEntLogOpType;
        /// <summary>
        /// Status Change Flag
        /// </summary>

        private bool m_bDisabledChange = false;
        /// <summary>
        /// New Status
        /// </summary>

        private bool m_bNewDisabled = false;
        /// <summary>
        /// The constructor does not set this, so it stays DateTime.MinValue unless assigned, and
        /// commit does not forward it.
        /// </summary>
        private DateTime m_entryDate;

        #endregion Attributes

        #region Constructors

        public CEntityLog()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Get/Set idEntityLog
        /// </summary>
        public object idEntityLog
        {
            get { return m_idEntityLog; }
            // For object properties, != compares references. Assigning an equal value in a
            // different box still replaces the stored one, so the effect matches a plain
            // assignment.
            set { if (m_idEntityLog != value) { m_idEntityLog = value; } }
        }

        /// <summary>
        /// Get/Set idEnt
        /// </summary>
        public int idEnt
        {
            get { return m_idEnt; }
            set { if (m_idEnt != value) { m_idEnt = value; } }
        }

        /// <summary>
        /// Get/Set idSurrogateKey
        /// </summary>
        public object idSurrogateKey
        {
            get { return m_idSurrogateKey; }
            set { if (m_idSurrogateKey != value) { m_idSurrogateKey = value; } }
        }

        /// <summary>
        /// Get/Set idWorkItem
        /// </summary>
        public long idWorkItem
        {
            get { return m_idWorkItem; }
            set { if (m_idWorkItem != value) { m_idWorkItem = value; } }
        }

        /// <summary>
        /// Get/Set idUser
        /// </summary>
        public int idUser
        {
            get { return m_idUser; }
            set { if (m_idUser != value) { m_idUser = value; } }
        }

        /// <summary>
        /// Get/Set eEntLogOpType
        /// </summary>
        public EntityLogType eEntLogOpType
        {
            get { return m_eEntLogOpType; }
            set { if (m_eEntLogOpType != value) { m_eEntLogOpType = value; } }
        }

        /// <summary>
        /// Get/Set bDisabledChange
        /// </summary>
        public bool bDisabledChange
        {
            get { return m_bDisabledChange; }
            set { if (m_bDisabledChange != value) { m_bDisabledChange = value; } }
        }

        /// <summary>
        /// Get/Set bNewDisabled
        /// </summary>
        public bool bNewDisabled
        {
            get { return m_bNewDisabled; }
            set { if (m_bNewDisabled != value) { m_bNewDisabled = value; } }
        }

        public DateTime entryDate
        {
            get { return m_entryDate; }
            set { if (m_entryDate != value) { m_entryDate = value; } }
        }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            using (DiagnosticEvent diagnosticEvent = new BATime("BusinessLog").Define("@LogType", Defs.LogType.ENTITY_LOG.ToString()).Define("@LogOperation", "WRITE"))
            {
                // bDisabledChange and bNewDisabled are sent as a pair, and both are false unless
                // set. The returned id overwrites any idEntityLog set earlier, so committing the
                // same object twice leaves it holding the id from the second insert.
                m_idEntityLog = ServiceLocator.GlobalLazyComponentForLegacyCode<EntityLogService>.Service.addToEntityLog(m_idEnt, m_idSurrogateKey, m_idWorkItem, m_idUser, m_eEntLogOpType, m_bDisabledChange, m_bNewDisabled);
                // This sits inside the using block, so the state becomes Commited before the
                // diagnostic event is disposed. If the service throws, the state keeps its
                // previous value and CAttribLog will not see Commited.
                base.commit();
            }
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override LogType GetLogType()
        {
            return Defs.LogType.ENTITY_LOG;
        }

        #endregion Methods
    }
}
