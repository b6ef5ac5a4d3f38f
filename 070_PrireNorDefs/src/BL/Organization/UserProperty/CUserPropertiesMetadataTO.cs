using System;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates an array of user properties metadata.
    /// </summary>
    [Serializable]
    public class CUserPropertiesMetadataTO
    {
        private CUserPropertyMetadataTO[] m_aoProperties;
       
        /// <summary>
        /// The array of user properties metadata		
        /// </summary>
        public CUserPropertyMetadataTO[] Properties
        {
            get { return m_aoProperties; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertiesMetadataTO with the given parameters
        /// </summary>
        /// <param name="aoProperties">An array of user properties metadata</param>
        public CUserPropertiesMetadataTO(CUserPropertyMetadataTO[] aoProperties)
        {
            m_aoProperties = aoProperties;
        }

        /// <summary>
        /// Returns the specified user property, if the property exists in this object: Otherwise:
        /// it returns a null value
        /// </summary>
        /// <param name="iId">The user property id to look for</param>
        /// <returns>The user property with the specified id, or a null value if the property doesn't exists in this object</returns>
        public CUserPropertyMetadataTO GetPropertyById(int iId)
        {
            CUserPropertyMetadataTO oPropResult = null;

            // This throws if the properties array is null. When ids are duplicated, the first
            // match wins.
            foreach (CUserPropertyMetadataTO oProp in m_aoProperties)
            {
                if (oProp.Id == iId)
                {
                    oPropResult = oProp;
                    break;
                }
            }

            // Returns null when no property has the given id, including when the array is empty.
            return oPropResult;
        }
    }
}
