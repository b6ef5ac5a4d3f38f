/*
 * Records an operation on a fact through CLoggerDA and keeps the id the data layer returns in
 * idFactLog. The entry carries the fact id, surrogate key, user, operation type and an optional
 * left entity key. Callers fill the properties before commit, which does not check the operation,
 * so every commit inserts.
 */
using System;

using PrireNor.Defs;
using PrireNor.Log.DA;

namespace PrireNor.Log
{
    public class CFactLog : CBaseLog
    {
        #region Attributes

        /// <summary>
        /// Logger id
        /// </summary>
        private long m_idFactLog;

        private int m_idFact;
        /// <summary>
        /// Control uniqueness value
        /// </summary>
        private object m_idSurrogateKey;

        private int m_idUser;
        /// <summary>
        /// Operation Type
        /// </summary>
        private FactLogType m_eFactLogOpType;

        /// <summary>
        /// The constructor does not set this and commit does not pass it. It keeps whatever the
        /// caller assigns, or DateTime.MinValue by default.
        /// </summary>
        private DateTime m_entryDate;
        /// <summary>
        /// This is null unless a caller sets it, and it is passed to the data layer as is. A fact
        /// log without a left entity therefore sends null.
        /// </summary>
        private object m_idLeftEntityKey = null;

        #endregion Attributes

        #region Constructors

        public CFactLog()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Get/Set idFactLog
        /// </summary>
        public long idFactLog
        {
            get { return m_idFactLog; }
            set { if (m_idFactLog != value) { m_idFactLog = value; } }
        }

        /// <summary>
        /// Get/Set idFact
        /// </summary>
        public int idFact
        {
            get { return m_idFact; }
            set { if (m_idFact != value) { m_idFact = value; } }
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
        /// Get/Set idUser
        /// </summary>
        public int idUser
        {
            get { return m_idUser; }
            set { if (m_idUser != value) { m_idUser = value; } }
        }

        /// <summary>
        /// Get/Set eFactLogOpType
        /// </summary>
        public FactLogType eFactLogOpType
        {
            get { return m_eFactLogOpType; }
            set { if (m_eFactLogOpType != value) { m_eFactLogOpType = value; } }
        }

        /// <summary>
        /// Get/Set entryDate
        /// </summary>
        public DateTime entryDate
        {
            get { return m_entryDate; }
            set { if (m_entryDate != value) { m_entryDate = value; } }
        }

        /// <summary>
        /// Get/Set idLeftEntityKey
        /// </summary>
        public object idLeftEntityKey
        {
            get { return m_idLeftEntityKey; }
            set
            {
                // Unlike the other setters, this assigns without comparing first, which leaves the
                // same stored result.
                m_idLeftEntityKey = value;
            }
        }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            CLoggerDA logDA = new CLoggerDA();
            // The returned id replaces whatever idFactLog held, including a value a caller set
            // before commit.
            m_idFactLog = logDA.addToFactLog(m_idFact, m_idSurrogateKey, m_idUser, m_eFactLogOpType, m_idLeftEntityKey);

            // This is reached only after the insert returns, so a failed insert leaves the state
            // unchanged.
            base.commit();
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override LogType GetLogType()
        {
            return Defs.LogType.FACT_LOG;
        }

        #endregion Methods
    }
}
