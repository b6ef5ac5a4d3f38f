using PrireNor.Log.DA;

namespace PrireNor.Log
{
	/// <summary>
	/// Summary description for CUserAccessLog.
	/// </summary>
	public class CUserAccessLog : CBaseLog
	{
        /// <summary>
        /// Pagina a la que accede el usuario
        /// </summary>
        private string m_accessedPage;

        /// <summary>
        /// Identificador de usuario
        /// </summary>
        private int m_idUser;

        /// <summary>
        /// Both fields default to null and zero; set them before commit or those values are
        /// written.
        /// </summary>
        public CUserAccessLog()
		{
		}

        #region Properties

        /// <summary>
        /// Pagina a la que accede el usuario
        /// </summary>
        public string accessedPage
        {
            get { return m_accessedPage; }
            set { if (m_accessedPage != value) { m_accessedPage = value; } }
        }

        public int idUser
        {
            get { return m_idUser; }
            set { if (m_idUser != value) { m_idUser = value; } }
        }
        #endregion

        #region Methods

        public override void commit()
		{
            CLoggerDA logDA = new CLoggerDA();
            // Only the page and user are stored; the data layer supplies any timestamp.
            logDA.addToUserAccessLog(m_accessedPage, m_idUser);
			base.commit ();
		}

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.USERACCESS_LOG;
        }
		#endregion
	}
}
