using System;
using Prirenor.DA.Defs;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates metadata about a user property of a simple type
    /// </summary>
    [Serializable]
    public class CUserPropertyMetadataSimpleTypeTO
    {
        private string m_sName;
        private EDataType m_eType;        
        private int m_iMaxLength;

        /// <summary>
        /// The internal user property name to use in queries and stored procedures		
        /// </summary>
        public string Name
        {
            get { return m_sName; }
        }

        /// <summary>
        /// The data type of the user property
        /// </summary>
        public EDataType Type
        {
            get { return m_eType; }
        }        

        /// <summary>
        /// The maximum value length of the user property
        /// </summary>
        public int MaxLength
        {
            get { return m_iMaxLength; }
        }
        
        /// <summary>
        /// Builds an instance of type CUserPropertyMetadataSimpleTypeTO with the given parameters
        /// </summary>		
        /// <param name="sName">The internal user property name to use in queries and stored procedures</param>
        /// <param name="eType">The data type of the user property</param>
        /// <param name="iMaxLength">The maximum value length of the user property</param>		
        public CUserPropertyMetadataSimpleTypeTO(string sName, EDataType eType, int iMaxLength)
        {
            // MaxLength is stored as passed, with no check for zero or negative values.
            m_sName = sName;
            m_eType = eType;            
            m_iMaxLength = iMaxLength;
        }
    }
}
