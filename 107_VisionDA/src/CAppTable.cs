/*
 * Holds a table's numeric id and name as a read-only pair. Only the internal constructor sets
 * them, so only this assembly creates instances and the values never change afterward.
 */
namespace Vision.DA
{
    public class CAppTable
    {
        #region Members

        private int m_iId;
        private string m_sTableName;

        #endregion
        #region Properties

        public int Id
        {
            get { return m_iId; }
        }
        public string TableName
        {
            get { return m_sTableName; }
        }

        #endregion
        #region Constructor

        internal CAppTable(int iId, string sTableName)
        {
            m_iId = iId;
            m_sTableName = sTableName;
        }

        #endregion
    }
}
