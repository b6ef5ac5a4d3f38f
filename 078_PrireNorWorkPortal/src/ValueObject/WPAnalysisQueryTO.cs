/*
 * Read-only folder node: the constructor fixes its id and name, and no setter exists to change
 * them.
 */
namespace PrireNor.WorkPortal.ValueObject
{
    public class WPAnalysisQueryTO : IWPFolder
    {
        private int m_Id;
        private string m_Name;

        public int getId()
        {
            return m_Id;
        }

        public int getIdParent()
        {
            // Constant -1, so this entry never reports a parent node.
            return -1;
        }

        public string getName()
        {
            return m_Name;
        }

        public WPAnalysisQueryTO(int id, string sName)
        {
            m_Name = sName;
            m_Id = id;
        }
    }
}
