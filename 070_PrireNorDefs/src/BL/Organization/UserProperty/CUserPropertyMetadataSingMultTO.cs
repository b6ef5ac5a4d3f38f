using System;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates metadata about a user property of a relationship type
    /// </summary>
    [Serializable]
    public class CUserPropertyMetadataSingMultTO
    {
        private bool m_bIsRelationWithUser;
        private bool m_bIsParentChildentity;
        
        private CEntityInstancesTO m_oValuesToRelate;

        private int m_iIdRelatedEntity;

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
        /// The related entity id
        /// </summary>
        public int IdRelatedEntity
        {
            get { return m_iIdRelatedEntity; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertyMetadataSingMultTO with the given parameters
        /// </summary>		
        /// <param name="bIsRelationWithUser">True: the user is directly relationated with this user property values</param>
        /// <param name="bIsParentChildentity">True: the properties have a parent/child relationship</param>
        /// <param name="iIdRelatedEntity">Id of the entity to which this user property is related</param>
        /// <param name="oValuesToRelate">The user property values</param>        
        public CUserPropertyMetadataSingMultTO(bool bIsRelationWithUser, bool bIsParentChildentity, int iIdRelatedEntity, CEntityInstancesTO oValuesToRelate)
        {
            // The values to relate are kept by reference, so any change to that object is seen
            // through this metadata.
            m_bIsRelationWithUser = bIsRelationWithUser;
            m_bIsParentChildentity = bIsParentChildentity;
            m_iIdRelatedEntity = iIdRelatedEntity;
            m_oValuesToRelate = oValuesToRelate;
        }
    }
}
