using System;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates metadata about a user property of a multiple multiple relationship type
    /// </summary>
    [Serializable]
    public class CUserPropertyMetadataMultMultTO
    {
        private bool m_bIsRelationWithUser;
        private bool m_bIsParentChildentity;
        
        private CEntityInstancesTO m_oValuesToRelate;

        /// <summary>
        /// True: This relationship is with the user entity
        /// </summary>
        public bool IsRelationWithUser
        {
            get { return m_bIsRelationWithUser; }
        }

        /// <summary>
        /// True: This relationship is of a parent/child type i.e. values shown must be filtered depending on the parent value
        /// </summary>
        public bool IsParentChildentity
        {
            get { return m_bIsParentChildentity; }
        }
        
        /// <summary>
        /// The values that can be related with the user property
        /// </summary>
        public CEntityInstancesTO ValuesToRelate
        {
            get { return m_oValuesToRelate; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertyMetadataMultMultTO with the given parameters
        /// </summary>		
        /// <param name="bIsRelationWithUser">True: the user is directly relationated with this user property values</param>
        /// <param name="bIsParentChildentity">True: the properties has a parent/child relationship</param>
        /// <param name="oValuesToRelate">The user property values</param>		        
        public CUserPropertyMetadataMultMultTO(bool bIsRelationWithUser, bool bIsParentChildentity, CEntityInstancesTO oValuesToRelate)
        {
            // Unlike the single multiple metadata, this class holds no related entity id.
            m_bIsRelationWithUser = bIsRelationWithUser;
            m_bIsParentChildentity = bIsParentChildentity;
            m_oValuesToRelate = oValuesToRelate;
        }
    }
}
