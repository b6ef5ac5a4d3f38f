/*
 * Pairs an entity with an attribute name in a mutable holder; both values come from the
 * constructor and can be replaced through the properties without any null checks.
 */
using PrireNor.EntityManager;

namespace PrireNor.UI.Util
{
    public class CButtonInfo
    {
        private CEntity m_oEntity;
        private string m_sAttribute;

        public CButtonInfo(CEntity oEntity, string sAttribute)
        {
            m_oEntity = oEntity;
            m_sAttribute = sAttribute;
        }

        public CEntity Entity
        {
            get => m_oEntity;
            set => m_oEntity = value;
        }

        public string AttributeName
        {
            get => m_sAttribute;
            set => m_sAttribute = value;
        }
    }
}
