/*
 * Pairs a CAppTable with the name of one of its columns, and neither can be changed after the
 * internal constructor runs. The constructor does not check its arguments, so null values are
 * stored as given.
 */
namespace Vision.DA
{
    public class CAppTableIdentity
    {
        #region Members

        private CAppTable m_oTable;
        private string m_sColumnName;

        #endregion
        #region Properties

        public CAppTable Table
        {
            get { return m_oTable; }
        }
        public string ColumnName
        {
            get { return m_sColumnName; }
        }

        #endregion
        #region Constructor

        internal CAppTableIdentity(CAppTable oTable, string sColumnName)
        {
            m_oTable = oTable;
            m_sColumnName = sColumnName;
        }

        #endregion
    }
}
