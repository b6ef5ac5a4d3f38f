using System;
using Prirenor.UtilCommon;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates the value of an user property
    /// </summary>
    [Serializable]
    public class CUserPropertyValueTO
    {
        private int m_iId;
        private bool m_bIsSimpleType;
        private bool m_bIsSingleMultipleRelation;
        private bool m_bIsMultipleMultipleRelation;
        
        private CUserPropertyValueSimpleTypeTO m_oSimpleTypeValue;
        
        private CEntityInstanceValueNameTO m_oSingMultValue;
        
        private CEntityInstancesTO m_oMultMultValue;
        
        private bool m_bUpdated;

        /// <summary>
        /// Gets the user property id
        /// </summary>
        public int Id
        {
            get { return m_iId; }
        }

        /// <summary>
        /// Gets whether or not this user property is of a simple type
        /// </summary>
        public bool IsSimpleType
        {
            get { return m_bIsSimpleType; }
        }

        /// <summary>
        /// Gets whether or not this user property is of a simple type relation
        /// </summary>
        public bool IsSingleMultipleRelation
        {
            get { return m_bIsSingleMultipleRelation; }
        }

        /// <summary>
        /// Gets whether or not this user property is of a multiple multiple type relation
        /// </summary>
        public bool IsMultipleMultipleRelation
        {
            get { return m_bIsMultipleMultipleRelation; }
        }

        /// <summary>
        /// Gets the user property value of a simple type
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown if the user property is not of a simple type, also if the property value is being set up with
        /// a value whose data type is different from the actual value data type</exception>
        public CUserPropertyValueSimpleTypeTO SimpleTypeValue
        {
            get
            {
                if (!m_bIsSimpleType) throw new InvalidOperationException();
                return m_oSimpleTypeValue;
            }

            set
            {
                if (!m_bIsSimpleType) throw new InvalidOperationException();
                // The setter needs a non-null current value and a non-null new value; otherwise it
                // throws NullReferenceException.
                if (m_oSimpleTypeValue.DataType != value.DataType) throw new InvalidOperationException();

                // The value is replaced only when the stored value is null or differs according to
                // Equals. Assigning an equal value leaves Updated unchanged.
                bool bDifferent = UtilCommons.IsNull(m_oSimpleTypeValue.Value) || !m_oSimpleTypeValue.Value.Equals(value.Value);
                if(bDifferent)
                {
                    m_bUpdated = true;
                    // The new object is stored by reference.
                    m_oSimpleTypeValue = value;
                }                
            }
        }

        /// <summary>
        /// Gets the user property value of a single multiple relationship type
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown if the user property is not of a single multiple relationship type</exception>
        public CEntityInstanceValueNameTO SingMultValue
        {
            get
            {
                if (!m_bIsSingleMultipleRelation) throw new InvalidOperationException();
                return m_oSingMultValue;
            }

            set
            {
                if (!m_bIsSingleMultipleRelation) throw new InvalidOperationException();

                // The comparison uses IdValue only, so a change of display name alone is not
                // recorded.
                bool bDifferent = UtilCommons.IsNull(m_oSingMultValue.IdValue) || !m_oSingMultValue.IdValue.Equals(value.IdValue);
                if (bDifferent)
                {
                    m_bUpdated = true;
                    // A copy is stored, holding only the id, display name and disabled flag; the
                    // parent value, organization and guid are dropped.
                    m_oSingMultValue = new CEntityInstanceValueNameTO(value.IdValue, value.DisplayName,value.Disabled);
                }
            }
        }

        /// <summary>
        /// Gets the user property value of a multiple multiple relationship type
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown if the user property is not of a multiple multiple relationship type</exception>
        public CEntityInstancesTO MultMultValue
        {
            get
            {
                if (!m_bIsMultipleMultipleRelation) throw new InvalidOperationException();
                return m_oMultMultValue;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the value of the user property has been modified
        /// </summary>
        /// <remarks>
        /// This property is implicitly reset when the value of the attribute is different from a previous one 
        /// </remarks>
        public bool Updated
        {
            get { return m_bUpdated; }
            // Callers can clear this after saving. The setters above only ever set it to true.
            set { m_bUpdated = value; }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertyValueTO with the given parameters
        /// </summary>
        /// <param name="iId">The user property id</param>
        /// <param name="bIsSimpleType">True: the user property is a simple type </param>
        /// <param name="bIsSingleMultipleRelation">True: the user property is a simple type relation</param>
        /// <param name="bIsMultipleMultipleRelation">True: the user property is a multiple multiple type relation</param>
        /// <param name="oSimpleTypeValue">The user property value of a simple type. This param must be null if bIsSimpleType is set to false</param>
        /// <param name="oSingMultValue">The user property value of a single multiple type. This param must be null if bIsSingleMultipleRelation is set to false</param>
        /// <param name="oMultMultValue">The user property value of a multiple multiple type. This param must be null if bIsMultipleMultipleRelation is set to false</param>
        public CUserPropertyValueTO(int iId, bool bIsSimpleType, bool bIsSingleMultipleRelation, bool bIsMultipleMultipleRelation,
            CUserPropertyValueSimpleTypeTO oSimpleTypeValue, CEntityInstanceValueNameTO oSingMultValue, CEntityInstancesTO oMultMultValue)
        {
            m_iId = iId;
            m_bIsSimpleType = bIsSimpleType;
            m_bIsSingleMultipleRelation = bIsSingleMultipleRelation;
            m_bIsMultipleMultipleRelation = bIsMultipleMultipleRelation;
            m_oSimpleTypeValue = oSimpleTypeValue;
            m_oSingMultValue = oSingMultValue;
            m_oMultMultValue = oMultMultValue;
            // A freshly built value always starts as not updated.
            m_bUpdated = false;
        }
    }
}
