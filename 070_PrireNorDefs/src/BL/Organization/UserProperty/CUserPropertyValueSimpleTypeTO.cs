using System;
using Prirenor.DA.Defs;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates a user property value of a simple type
    /// </summary>
    [Serializable]
    public class CUserPropertyValueSimpleTypeTO
    {
        private EDataType m_eDataType;
        private CValueType m_oValue;

        /// <summary>
        /// Gets The data type of the value
        /// </summary>
        public EDataType DataType
        {
            get { return m_eDataType; }
        }

        /// <summary>
        /// Gets the value of the user property
        /// </summary>
        public object Value
        {
            get { return m_oValue.InternalValue; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertyValueSimpleTypeTO with the given parameters
        /// </summary>
        /// <param name="eDataType">The value data type</param>
        /// <param name="oValue">The value</param>
        public CUserPropertyValueSimpleTypeTO(EDataType eDataType, object oValue)
        {
            m_eDataType = eDataType;
            // The raw object is wrapped, so Value gives back what CValueType kept, with null-like
            // values turned into null.
            m_oValue = new CValueType(oValue);
        }
    }
}
