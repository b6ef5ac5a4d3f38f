using System;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that contains a user's properties and these properties values.
    /// It is used to perform operations of reading or saving properties data to the database.		
    /// </summary>
    [Serializable]
    public class CUserPropertiesTO
    {
        private CUserPropertiesMetadataTO m_oMetadata;
        private CUserPropertiesValuesTO m_oValues;

        /// <summary>
        /// Gets the properties of a user with additional information about the UI controls
        /// </summary>
        public CUserPropertiesMetadataTO Metadata
        {
            get { return m_oMetadata; }
        }

        /// <summary>
        /// Gets the user properties values						
        /// </summary>
        public CUserPropertiesValuesTO Values
        {
            get { return m_oValues; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertiesTO with the given parameters
        /// </summary>
        /// <param name="oMetadata">The user's properties metadata</param>
        /// <param name="oValues">The user's properties values</param>		
        public CUserPropertiesTO(CUserPropertiesMetadataTO oMetadata, CUserPropertiesValuesTO oValues)
        {
            // Both references are stored as passed, with no null checks and no copying.
            m_oMetadata = oMetadata;
            m_oValues = oValues;
        }
    }    
}
