using System;
using Prirenor.DA.Defs;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates metadata about a user property.
    /// </summary>
    [Serializable]
    public class CUserPropertyMetadataTO
    {
        private bool m_bIsSimpleType;
        private bool m_bIsSingleMultipleRelation;
        private bool m_bIsMultipleMultipleRelation;        
        private int m_iId;
        private string m_sUserPropertyName;
        private string m_sUserPropertyDisplayName;
        private EUserPropertyType m_eUserPropertyType;
        private Guid _guidUserProperty;
        private bool m_bUserAdministrable;
        private bool m_bRelatedWithOrganization;
        private bool m_bEditable;
        private bool m_bVisible;
        private bool m_bRequired;
        private int m_iDisplayOrder;
        private bool m_bIsBasic;
        private CUserPropertyMetadataSimpleTypeTO m_oSimpleTypeMetadata;
        private CUserPropertyMetadataSingMultTO m_oSingMultMetadata;
        private CUserPropertyMetadataMultMultTO m_oMultMultMetadata;
        
        /// <summary>
        /// Gets whether or not the user property is of a simple type		
        /// </summary>
        public bool IsSimpleType
        {
            get { return m_bIsSimpleType; }
        }

        /// <summary>
        /// Gets whether or not the user property is a simple type relationship
        /// </summary>
        public bool IsSingleMultipleRelation
        {
            get { return m_bIsSingleMultipleRelation; }
        }
        
        /// <summary>
        /// Gets whether or not the user property is a multiple multiple relationship
        /// </summary>
        public bool IsMultipleMultipleRelation
        {
            get { return m_bIsMultipleMultipleRelation; }
        }

        /// <summary>
        /// Gets the user property id
        /// </summary>
        public int Id
        {
            get { return m_iId; }
        }

        /// <summary>
        /// Gets the user property name
        /// </summary>
        public string UserPropertyName
        {
            get { return m_sUserPropertyName; }
        }

        /// <summary>
        /// Gets the user property display name		
        /// </summary>
        public string UserPropertyDisplayName
        {
            get { return m_sUserPropertyDisplayName; }
        }

        /// <summary>
        /// Gets the user property type	
        /// </summary>
        public EUserPropertyType UserPropertyType
        {
            get { return m_eUserPropertyType; }
        }
        /// <summary>
        /// gets or sets the guid property for userproperty
        /// </summary>
        public System.Guid GuidUserProperty
        {
            get { return _guidUserProperty; }
            set { _guidUserProperty = value; }
        }

        /// <summary>
        /// Gets whether or not the user property can be edited by an authorized user
        /// </summary>
        public bool IsUserAdministrable
        {
            get { return m_bUserAdministrable; }
        }

        /// <summary>
        /// Gets whether or not the user property is synchronized with an external data source
        /// </summary>
        public bool IsRelatedWithOrganization
        {
            get { return m_bRelatedWithOrganization; }
        }

        /// <summary>
        /// Gets whether or not the UI control of this user property can have its properties changed
        /// </summary>		
        public bool Editable
        {
            get { return m_bEditable; }
        }

        /// <summary>
        /// Gets whether or not the user property is visible in the UI
        /// </summary>
        public bool Visible
        {
            get { return m_bVisible; }
        }

        /// <summary>
        /// Gets whether or not the user property is mandatory		
        /// </summary>
        public bool Required
        {
            get { return m_bRequired; }
        }

        /// <summary>
        /// Gets the order of the user property, it indicates in which sequence should appear in UI representations
        /// </summary>
        public int DisplayOrder
        {
            get { return m_iDisplayOrder; }
        }

        /// <summary>
        /// Gets whether or not the user property is basic		
        /// </summary>
        public bool IsBasic
        {
            get { return m_bIsBasic; }
        }

        /// <summary>
        /// Metadata of a simple type user property. Returns null value if the user property is not of a simple type,
        /// also this value is null for user properties of a relationship type.
        /// </summary>
        public CUserPropertyMetadataSimpleTypeTO SimpleTypeMetadata
        {
            get
            {
                // Reading this property returns null when the property is not of a simple type,
                // as the summary says.
                if (!m_bIsSimpleType) return null;
                return m_oSimpleTypeMetadata;
            }
        }

        /// <summary>
        /// Metadata of a single multiple type user property.Returns null value if the user property is not a relationship,
        /// a multiple multiple relationship, also this value is null for user properties of a simple type.
        /// </summary>
        public CUserPropertyMetadataSingMultTO SingMultMetadata
        {
            get
            {
                // Reading this returns null unless the single multiple flag is set.
                if (!m_bIsSingleMultipleRelation) return null;
                return m_oSingMultMetadata;
            }
        }

        /// <summary>
        /// Metadata of a multiple multiple type user property.Returns null value if the user property is not a relationship,
        /// a single multiple relationship, also this value is null for user properties of a simple type.
        /// </summary>
        public CUserPropertyMetadataMultMultTO MultMultMetadata
        {
            get
            {
                // Reading this returns null unless the multiple multiple flag is set.
                if (!m_bIsMultipleMultipleRelation) return null;
                return m_oMultMultMetadata;
            }
        }

        /// <summary>
        /// Builds an instance of type CUserPropertyMetadataMultMultTO with the given parameters
        /// </summary>		
        /// <param name="bIsSimpleType">True: the user property is of a simple type rather than a relationship</param>
        /// <param name="bIsSingleMultipleRelation">True: the user property is a single multiple relationship rather than a simple type</param>
        /// <param name="bIsMultipleMultipleRelation">True: the user property is a multiple multiple relationship rather than a simple type</param>        
        /// <param name="iId">The user property id corresponding to the user property in the current user data model</param>
        /// <param name="sUserPropertyName">The internal user property name to use in queries and stored procedures</param>
        /// <param name="sUserPropertyDisplayName">The user property name as it appear in UI representations</param>
        /// <param name="eUserPropertyType">The data type of the user property</param>
        /// <param name="bUserAdministrable">True: the user property can be edited by an authorized user</param>        
        /// <param name="bRelatedWithOrganization">True: the user property is synchronized with an external data source</param>
        /// <param name="bEditable">True: the UI control of this user property can have its properties changed</param>
        /// <param name="bVisible">True: the user property is visible in the UI</param>
        /// <param name="bRequired">True: the user property is mandatary</param>
        /// <param name="iDisplayOrder">The order of the user property, it indicates in which sequence should appear in UI representations</param>
        /// <param name="oSimpleTypeMetadata">Metadata of a simple type user property. Must be null if bIsSimpleType is set to false</param>
        /// <param name="oSingMultMetadata">Metadata of a single multiple type user property.Must be null if bIsSingleMultipleRelation is set to false</param>
        /// <param name="oMultMultMetadata">Metadata of a multiple multiple type user property.Must be null if bIsMultipleMultipleRelation is set to false</param>
        /// <param name="bIsBasic">True: the user property is basic </param>
        public CUserPropertyMetadataTO(bool bIsSimpleType, bool bIsSingleMultipleRelation, bool bIsMultipleMultipleRelation, int iId, string sUserPropertyName,
            string sUserPropertyDisplayName, EUserPropertyType eUserPropertyType, bool bEditable, bool bVisible, bool bRequired, int iDisplayOrder, 
            CUserPropertyMetadataSimpleTypeTO oSimpleTypeMetadata, CUserPropertyMetadataSingMultTO oSingMultMetadata, CUserPropertyMetadataMultMultTO oMultMultMetadata,
            bool bUserAdministrable, bool bRelatedWithOrganization, bool bIsBasic)
        {
            // The three kind flags are not checked against each other, so more than one can be
            // true. Each metadata getter checks only its own flag.
            m_bIsSimpleType = bIsSimpleType;
            m_bIsSingleMultipleRelation = bIsSingleMultipleRelation;
            m_bIsMultipleMultipleRelation = bIsMultipleMultipleRelation;
            m_iId = iId;
            m_sUserPropertyName = sUserPropertyName;
            m_sUserPropertyDisplayName = sUserPropertyDisplayName;
            m_eUserPropertyType = eUserPropertyType;            
            m_bEditable = bEditable;
            m_bVisible = bVisible;
            m_bRequired = bRequired;
            m_iDisplayOrder = iDisplayOrder;
            // The metadata objects are stored as passed; nothing enforces that they are null when
            // their flag is false.
            m_oSimpleTypeMetadata = oSimpleTypeMetadata;
            m_oSingMultMetadata = oSingMultMetadata;
            m_oMultMultMetadata = oMultMultMetadata;
            m_bUserAdministrable = bUserAdministrable;
            m_bRelatedWithOrganization = bRelatedWithOrganization;
            m_bIsBasic = bIsBasic;
        }
    }
}
