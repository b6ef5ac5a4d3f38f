using Prirenor.Diagnostics.Collector;
using PrireNor.Defs;

namespace PrireNor.Log
{
    /// <summary>
    /// Clase que implementa un log generico
    /// </summary>
    public abstract class CBaseLog : IPrireNorLog
    {
        #region Variables

        /// <summary>
        /// Lifecycle flag: Idle after construction, Writen after write(), Commited after commit().
        /// </summary>
        protected LogState m_state;
        protected LogOperation m_operation;

        #endregion Variables

        #region Constructors

        public CBaseLog()
        {
            // New logs start Idle and default to a write; subclasses check Operation to decide
            // between insert and delete.
            m_state = LogState.Created;
            m_operation = LogOperation.Write;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns the log state (writen, commited).
        /// </summary>
        /// <returns></returns>
        public LogState getState()
        {
            return m_state;
        }

        /// <summary>
        /// Gets the log type associatted with this object
        /// </summary>
        /// <returns></returns>
        public abstract LogType GetLogType();

        #endregion Public Methods

        #region IPrireNorLog Members

        /// <summary>
        /// Gets or sets the operation for the log.
        /// </summary>
        /// <value>The operation.</value>
        public virtual LogOperation Operation
        {
            get { return m_operation; }
            set { if (m_operation != value) { m_operation = value; } }
        }

        /// <summary>
        /// Escribe el log en memoria
        /// </summary>
        public virtual void write()
        {
            m_state = LogState.Writed;
        }

        /// <summary>
        /// Guarda el log en archivo o tabla
        /// </summary>
        public virtual void commit()
        {
            // Subclasses call this last, so a failed database call leaves the state unchanged.
            m_state = LogState.Commited;
        }

        #endregion IPrireNorLog Members
    }
}
