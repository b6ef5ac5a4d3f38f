using System;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulate an array of the values of the user properties.
    /// </summary>
    [Serializable]
    public class CUserPropertiesValuesTO
    {
        private CUserPropertyValueTO[] m_aoValues;
        
        /// <summary>
        /// Gets the array of user properties values
        /// </summary>
        public CUserPropertyValueTO[] Values
        {
            get { return m_aoValues; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertiesValuesTO with the given parameters
        /// </summary>
        /// <param name="aoValues">An array of user properties values</param>        
        public CUserPropertiesValuesTO(CUserPropertyValueTO[] aoValues)
        {
            m_aoValues = aoValues;
        }

        /// <summary>
        /// Returns the specified user property value, if the property exists in this object: Otherwise:
        /// it returns a null value
        /// </summary>
        /// <param name="iId">The user property id to look for</param>
        /// <returns>The user property value with the specified id, or a null value if the property doesn't exists in this object</returns>
        public CUserPropertyValueTO GetValueById(int iId)
        {
            CUserPropertyValueTO oValueResult = null;

            // This throws if the values array is null. The first match wins; no match returns
            // null.
            foreach(CUserPropertyValueTO oProp in m_aoValues)
            {
                if(oProp.Id == iId)
                {
                    oValueResult = oProp;
                    break;
                }
            }

            return oValueResult;
        }
    }
}
