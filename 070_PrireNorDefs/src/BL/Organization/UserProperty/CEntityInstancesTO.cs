using System;
using System.Collections.Generic;
using Prirenor.UtilCommon;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates metadata about an entity instance set
    /// </summary>
    [Serializable]
    public class CEntityInstancesTO
    {
        private string m_sDisplayAttrib;
        private string m_sSurrogateKey;
        private string m_sIdParentAttribute;
        private bool m_bUseJoinSearch;

        private List<CEntityInstanceValueNameTO> m_oAllValues;

        private string _guid;

        /// <summary>
        /// The display Attribute
        /// </summary>
        public string DisplayAttrib
        {
            get { return m_sDisplayAttrib; }
        }

        /// <summary>
        /// The surrogate key 
        /// </summary>
        public string SurrogateKey
        {
            get { return m_sSurrogateKey; }
        }

        /// <summary>
        /// The parent attribute
        /// </summary>
        public string IdParentAttribute
        {
            get { return m_sIdParentAttribute; }
        }

        public bool UseJoinSearch
        {
            get { return m_bUseJoinSearch; }
        }
        /// <summary>
        /// The values 
        /// </summary>
        public List<CEntityInstanceValueNameTO> AllValues
        {
            get { return m_oAllValues; }
            set { m_oAllValues = value; }
        }

        public string Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Builds an instance of type CEntityInstancesTO with the given parameters
        /// </summary>		
        /// <param name="sDisplayAttrib">The display Attribute</param>
        /// <param name="sSurrogateKey">The surrogate key</param>
        /// <param name="sIdParentAttribute">The parent attribute</param>
        /// <param name="aoAllValues">The values</param>
        public CEntityInstancesTO(string sDisplayAttrib, string sSurrogateKey, string sIdParentAttribute, List<CEntityInstanceValueNameTO> aoAllValues)
        {
            m_sDisplayAttrib = sDisplayAttrib;
            m_sSurrogateKey = sSurrogateKey;
            m_sIdParentAttribute = sIdParentAttribute;
            // The caller's list is kept by reference, not copied, and UseJoinSearch stays false.
            m_oAllValues = aoAllValues;
        }

        public CEntityInstancesTO(string sDisplayAttrib, string sSurrogateKey, string sIdParentAttribute, bool bUseJoinSearch)
        {
            m_sDisplayAttrib = sDisplayAttrib;
            m_sSurrogateKey = sSurrogateKey;
            m_sIdParentAttribute = sIdParentAttribute;
            // This constructor starts with an empty list, so AllValues is never null here.
            m_oAllValues = new List<CEntityInstanceValueNameTO>();
            m_bUseJoinSearch = bUseJoinSearch;
        }
        public CEntityInstancesTO(string sDisplayAttrib, string sSurrogateKey, string sIdParentAttribute, List<CEntityInstanceValueNameTO> aoAllValues, string guid)
        {
            m_sDisplayAttrib = sDisplayAttrib;
            m_sSurrogateKey = sSurrogateKey;
            m_sIdParentAttribute = sIdParentAttribute;
            m_oAllValues = aoAllValues;
            // Only this constructor sets Guid; the other two leave it null.
            _guid = guid;
        }
    }
}
