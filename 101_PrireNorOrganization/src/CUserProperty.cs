/*
 * Holds the metadata of one user property: display texts and flags, plus an optional link to an
 * attribute of an entity or to a fact, which is resolved from ids when the object is built.
 * Derived properties such as RelationType, RightEntityRelated, UserPropertyDataType and
 * UserPropertySrc classify that link by checking which of the related entity, attribute id and
 * fact are set. Visible can also depend on the current business environment, which comes from a
 * static lazily created service. The constructors differ in how many display fields they accept,
 * and the shorter ones fill in defaults.
 */
using System;

using Prirenor.UtilCommon;
using Prirenor.Injection.ServiceLocator;

using PrireNor.EntityManager;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.Organization
{
    /**
	<summary>Keeps information about an user's property</summary>
	*/
    [Serializable]
    public class CUserProperty
    {
        #region Members

        /// <summary>
        /// The user property id
        /// </summary>
        private int m_iId;

        /// <summary>
        /// The user property name
        /// </summary>
        private string m_sUserPropertyName;

        /// <summary>
        /// The user property display name
        /// </summary>
        private string m_sUserPropertyDisplayName;

        /// <summary>
        /// The user property description
        /// </summary>
        private string m_sUserPropertyDescription;

        /// <summary>
        /// The user property's help text to display in the web
        /// </summary>
        private string m_sUserPropertyHelpText;

        /// <summary>
        /// The display order
        /// </summary>
        private int m_iDisplayOrder;

        /// <summary>
        /// Visible property. Indicates if the property should be shown in the user detail web window.
        /// </summary>
        private bool m_bVisible;

        /// <summary>
        /// Editable property. Indicates if the object's value can be changed.
        /// </summary>
        private bool m_bEditable;

        /// <summary>
        /// Required nullablility of the property.
        /// </summary>
        private bool m_bRequired;

        /// <summary>
        /// Indicates if this property should be administrable by a user with administrative privileges.
        /// </summary>
        private bool m_bUserAdministrable;

        /// <summary>
        /// Indicates if a property is available to appear in the  Assign Cases' dialog
        /// </summary>
        private bool m_bAvailableForAssignation;

        /// <summary>
        /// Member to keep what attribute is linked to the user property 
        /// </summary>
        protected int m_iUserPropertyAttribId;

        /// <summary>
        /// The related entity
        /// </summary>
		private CEntity m_relatedEntity;

        /// <summary>
        /// The related fact instance
        /// </summary>
		private CFact m_relatedFact;

        /// <summary>
        /// The user property type
        /// </summary>
		private EUserPropertyType m_userPropertyType;

        /// <summary>
        /// Stores SQL mapping information
        /// </summary>
        private string m_sUserPropertySrc;

        /// <summary>
        /// Indicates if a property is related with organization data or is X-Tra
        /// </summary>
        private bool m_bIsRelatedWithOrganization;

        /// <summary>
        /// Indicates if a property will be visible only in development environment
        /// </summary>
        private bool m_bVisibleOnlyInDev;

        /// <summary>
        /// Indicate if a property is basic? From organization Xml definition
        /// </summary>
        private bool m_bIsBasic;

        /// <summary>
        /// Only the longest constructor or the GuidUserProperty setter assigns this, so otherwise
        /// it stays Guid.Empty.
        /// </summary>
        private Guid _guidUserProperty;

        /// <summary>
        /// Business environment service
        /// </summary>
        private static readonly Lazy<IBusinessEnvironmentService> BusinessEnvironmentService =
            new Lazy<IBusinessEnvironmentService>(() => GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service);
        #endregion Members

        #region Properties

        /**
		<summary>Identification providen by smartmaster</summary>
		*/
        public int Id
        {
            get { return m_iId; }
        }


        /**
		<summary>The user property name</summary>
		*/
        public string UserPropertyName
        {
            // The five-argument constructor sets this to an empty string; the longer constructors
            // store the passed value unchanged, null included.
            get { return m_sUserPropertyName; }
        }

        public string UserPropertyDisplayName
        {
            get { return m_sUserPropertyDisplayName; }
        }


        public string UserPropertyDescription
        {
            get { return m_sUserPropertyDescription; }
        }


        public bool UserAdministrable
        {
            get
            {
                return m_bUserAdministrable;
            }
        }

        public string UserPropertyHelpText
        {
            get { return m_sUserPropertyHelpText; }
        }


        /// <summary>
        /// The five-argument constructor defaults this to 1; otherwise it is the caller's value,
        /// with no range check.
        /// </summary>
        public int DisplayOrder
        {
            get { return m_iDisplayOrder; }
        }


        /// <summary>
        /// Combines the stored flag with the dev-only flag, so the stored value alone does not
        /// decide visibility.
        /// </summary>
        public bool Visible
        {
            get
            {
                bool bVisible = m_bVisible;
                // The environment is queried only for dev-only properties, so other properties
                // never touch the business environment service.
                if (m_bVisibleOnlyInDev)
                {
                    // The service sits behind a static Lazy, so the first dev-only read on any
                    // instance resolves it and all instances then share it.
                    var environment = BusinessEnvironmentService.Value.GetCurrentEnvironment();
                    // Example: m_bVisible true while the current environment is not DEVELOPMENT
                    // gives false; if m_bVisible is false, the property stays hidden in every
                    // environment.
                    bVisible = m_bVisible && environment.EnvType == EnvironmentType.DEVELOPMENT;
                }

                return bVisible;
            }
        }


        public bool Editable
        {
            get { return m_bEditable; }
        }


        public bool Required
        {
            get { return m_bRequired; }
        }

        public bool AvailableForAssignation
        {
            get { return m_bAvailableForAssignation; }
        }

        /// <summary>
        /// The id of the related attribute
        /// </summary>
        public int UserPropertyAttribId
        {
            // This stays zero unless both an attribute id and an entity id above zero reached a
            // constructor, so a fact-only property keeps zero here.
            get { return m_iUserPropertyAttribId; }
        }

        /// <summary>
        /// The related entity
        /// </summary>
        public CEntity RelatedEntity
        {
            // Set when both attribute and entity ids were above zero, or whenever a fact id above
            // zero was given; otherwise null.
            get { return m_relatedEntity; }
        }

        /// <summary>
        /// The related entity
        /// </summary>
        public CEntityMD RelatedEntityMD
        {
            get
            {
                // Reads the id of m_relatedEntity, so this needs a related entity to have been
                // resolved at construction.
                return CEntityManagerMD.GetEntityMD(m_relatedEntity.Id);
            }
        }

        /// <summary>
        /// The related attribute
        /// </summary>
        public CAttribute RelatedAttribute
        {
            get
            {
                // A zero or negative id means there is no attribute link, so null is returned
                // instead of indexing the entity's attribute table.
                if (m_iUserPropertyAttribId <= 0) return null;
                // Looked up from AttributesID on every access rather than cached.
                return m_relatedEntity.AttributesID[m_iUserPropertyAttribId];
            }
        }
        /// <summary>
        /// The related fact
        /// </summary>
        public CFact RelatedFact
        {
            get { return m_relatedFact; }
        }

        /// <summary>
        /// Gets the related fact identiflier
        /// </summary>
        public int RelatedFactId
        {
            get
            {
                if (m_relatedFact != null) return m_relatedFact.Id;
                // -1 signals that no fact is linked.
                return -1;
            }
        }


        /// <summary>
        /// The user property type
        /// </summary>
        public EUserPropertyType UserPropertyType
        {
            get { return m_userPropertyType; }
        }


        public EUserPropertyRelationType RelationType
        {
            get
            {
                // The fact check comes first, so a property built with both an attribute and a
                // fact counts as MultipleMultiple.
                if (m_relatedFact != null)
                {
                    return EUserPropertyRelationType.MultipleMultiple;
                }
                else if (RelatedAttribute != null && RelatedAttribute.IdRelatedEntity > 0)
                {
                    // Reached only when the linked attribute points at another entity
                    // (IdRelatedEntity above zero); plain attributes fall through to None.
                    return EUserPropertyRelationType.SingleMultiple;
                }
                else
                {
                    return EUserPropertyRelationType.None;
                }
            }
        }

        public bool isEntityProperty
        {
            get
            {
                // A fact-linked property also holds an entity but is excluded here, so this and
                // isMultipleMultipleRelation are never both true.
                return (m_relatedEntity != null && m_relatedFact == null);
            }
        }

        public bool isMultipleMultipleRelation
        {
            get
            {
                // This is the same test RelationType checks first, so it is true exactly when
                // RelationType is MultipleMultiple.
                return m_relatedFact != null;
            }
        }

        public EUserPropertyDataType UserPropertyDataType
        {
            get
            {
                // Properties linked through a fact or without an attribute id skip the switch and
                // report String.
                if (m_iUserPropertyAttribId > 0 && this.isEntityProperty)
                {
                    switch (m_relatedEntity.AttributesID[m_iUserPropertyAttribId].Type)
                    {
                        case EDataType.VarChar:
                        case EDataType.Int:
                        case EDataType.Real:
                        case EDataType.DateTime:
                        case EDataType.SmallDateTime:
                        case EDataType.Money:
                        case EDataType.Boolean:
                        case EDataType.Text:
                        case EDataType.Decimal:
                        case EDataType.NVarChar:
                        case EDataType.Guid:
                        case EDataType.Image:
                            return EUserPropertyDataType.String;

                        // Only these three relationship attribute types map to Number.
                        case EDataType.MxMUnidirectionalRelationship:
                        case EDataType.MxMUnidirectionalRelationshipWithoutFilter:
                        case EDataType.MxMBidirectionalRelationship:
                            return EUserPropertyDataType.Number;

                        case EDataType.NText:
                            return EUserPropertyDataType.String;
                    }

                    // Attribute types not listed in the switch also fall back to String.
                    return EUserPropertyDataType.String;
                }
                return EUserPropertyDataType.String;
            }
        }

        /// <summary>
        /// Gets the User propert source mapping
        /// </summary>
        public string UserPropertySrc
        {
            get
            {
                // Computed on the first read and kept in m_sUserPropertySrc; if the computed value
                // is null it is recomputed on the next read.
                if (m_sUserPropertySrc == null)
                {
                    // An attribute id of zero is treated as a fact link: the source is the
                    // surrogate key of the fact's right entity, so RelatedFact must be set on this
                    // path.
                    if (m_iUserPropertyAttribId == 0)
                        m_sUserPropertySrc = RelatedFact.RightEntity.SurrogateKey;
                    else
                    {
                        // For an attribute link, the Source mapping of that attribute in the
                        // related entity is used.
                        CAttribute oAttribute = RelatedEntity.AttributesID[m_iUserPropertyAttribId];
                        m_sUserPropertySrc = oAttribute.Source;
                    }
                }
                return m_sUserPropertySrc;
            }
        }

        /// <summary>
        /// Gets the right entity related. Whether is a many to many relation, attribute relation or attribute
        /// </summary>
        public CEntity RightEntityRelated
        {
            get
            {
                // RelationType is recomputed for each comparison, which may look up
                // RelatedAttribute again.
                if (RelationType == EUserPropertyRelationType.MultipleMultiple)
                {
                    // Many-to-many: the entity on the right side of the fact.
                    return RelatedFact.RightEntity;
                }
                else if (RelationType == EUserPropertyRelationType.SingleMultiple)
                {
                    // Single-to-many: the entity that the linked attribute refers to.
                    return RelatedAttribute.RelatedEntity;
                }
                else if (RelationType == EUserPropertyRelationType.None)
                {
                    // Plain attributes and unlinked properties have no right entity.
                    return null;
                }
                else
                {
                    throw new COrganizationException(BaseApplicationException.ENumberError.VALIDATION_ERROR,
                                                     CResources.GetResourceString("CUserProperty_NoRelationType", "Relation type not supported"));
                }

            }
        }

        public bool IsRelatedWithOrganization
        {
            // No constructor assigns this, so it stays false until set through this setter.
            get { return m_bIsRelatedWithOrganization; }
            set { m_bIsRelatedWithOrganization = value; }
        }

        /// <summary>
        /// Indicates if is a basic user prop or a defined by user
        /// </summary>
        public bool IsBasic
        {
            // Only the constructors that take bIsBasic can make this true; the fifteen-argument
            // form passes false.
            get { return m_bIsBasic; }
        }

        public Guid GuidUserProperty
        {
            get { return _guidUserProperty; }
            set { _guidUserProperty = value; }
        }
        #endregion Properties

        #region Constructors

        /**
		<summary>Default constructor for deserialization</summary>
		*/
        public CUserProperty()
        {
        }
        /**
		<summary>Constructor</summary>
		*/
        public CUserProperty(int iId,
                            int iUserPropertyAttribId,
                            int iRelatedEntityId,
                            int iRelatedFactId,
                             EUserPropertyType userPropertyType)
        {
            m_iId = iId;
            // The attribute link needs both ids above zero; if either is missing, the attribute id
            // stays zero and no entity is loaded here.
            if (iUserPropertyAttribId > 0 && iRelatedEntityId > 0)
            {
                m_iUserPropertyAttribId = iUserPropertyAttribId;
                m_relatedEntity = getRelatedEntity(iRelatedEntityId);
            }

            // A fact id above zero loads the entity from iRelatedEntityId again, whatever the
            // attribute id was, and then takes the fact from that entity's FactsID table.
            if (iRelatedFactId > 0)
            {
                m_relatedEntity = getRelatedEntity(iRelatedEntityId);
                m_relatedFact = RelatedEntity.FactsID[iRelatedFactId];
            }

            m_userPropertyType = userPropertyType;

            // Defaults: empty texts, display order 1, visible, editable, not required, available
            // for assignation, not user administrable, not dev-only and not basic.
            m_sUserPropertyName = String.Empty;
            m_sUserPropertyDisplayName = String.Empty;
            m_sUserPropertyDescription = String.Empty;
            m_sUserPropertyHelpText = String.Empty;
            m_iDisplayOrder = 1;
            m_bVisible = true;
            m_bEditable = true;
            m_bRequired = false;
            m_bAvailableForAssignation = true;
            m_bUserAdministrable = false;
            m_bVisibleOnlyInDev = false;
            m_bIsBasic = false;
        }
        /**
		<summary>Constructor</summary>
		*/
        public CUserProperty(int iId,
            string sUserPropertyName,
            string sUserPropertyDisplayName,
            string sUserPropertyDescription,
            string sUserPropertyHelpText,
            int iDisplayOrder,
            bool bVisible,
            bool bEditable,
            bool bRequired,
            bool bAvailableForAssignation,
            int iUserPropertyAttribId,
            int iRelatedEntityId,
            int iRelatedFactId,
            EUserPropertyType userPropertyType,
            bool bUserAdministrable)
            : this(iId,
            sUserPropertyName,
            sUserPropertyDisplayName,
            sUserPropertyDescription,
            sUserPropertyHelpText,
            iDisplayOrder,
            bVisible,
            bEditable,
            bRequired,
            bAvailableForAssignation,
            iUserPropertyAttribId,
            iRelatedEntityId,
            iRelatedFactId,
            userPropertyType,
            bUserAdministrable,
            false,
            false)
        {
        }

        /// <summary>
        /// Full form without the Guid. The fifteen-argument constructor forwards here with dev-only
        /// and basic set to false, and GuidUserProperty is left at Guid.Empty.
        /// </summary>
        public CUserProperty(int iId,
           string sUserPropertyName,
           string sUserPropertyDisplayName,
           string sUserPropertyDescription,
           string sUserPropertyHelpText,
           int iDisplayOrder,
           bool bVisible,
           bool bEditable,
           bool bRequired,
           bool bAvailableForAssignation,
           int iUserPropertyAttribId,
           int iRelatedEntityId,
           int iRelatedFactId,
           EUserPropertyType userPropertyType,
           bool bUserAdministrable,
           bool bVisibleOnlyInDev,
           bool bIsBasic)
        {
            m_iId = iId;
            // Resolves the entity and fact the same way as the five-argument constructor, so a
            // fact link also fills m_relatedEntity.
            if (iUserPropertyAttribId > 0 && iRelatedEntityId > 0)
            {
                m_iUserPropertyAttribId = iUserPropertyAttribId;
                m_relatedEntity = getRelatedEntity(iRelatedEntityId);
            }

            if (iRelatedFactId > 0)
            {
                m_relatedEntity = getRelatedEntity(iRelatedEntityId);
                m_relatedFact = m_relatedEntity.FactsID[iRelatedFactId];
            }

            m_userPropertyType = userPropertyType;


            // Texts and flags are stored as passed, with no null, empty or range checks.
            m_sUserPropertyName = sUserPropertyName;
            m_sUserPropertyDisplayName = sUserPropertyDisplayName;
            m_sUserPropertyDescription = sUserPropertyDescription;
            m_sUserPropertyHelpText = sUserPropertyHelpText;
            m_iDisplayOrder = iDisplayOrder;
            m_bVisible = bVisible;
            m_bEditable = bEditable;
            m_bRequired = bRequired;
            m_bAvailableForAssignation = bAvailableForAssignation;
            m_bUserAdministrable = bUserAdministrable;
            m_bVisibleOnlyInDev = bVisibleOnlyInDev;
            m_bIsBasic = bIsBasic;
        }

        /// <summary>
        /// Same as the previous constructor, plus the Guid, which is assigned through the property
        /// setter at the end.
        /// </summary>
        public CUserProperty(int iId,
          string sUserPropertyName,
          string sUserPropertyDisplayName,
          string sUserPropertyDescription,
          string sUserPropertyHelpText,
          int iDisplayOrder,
          bool bVisible,
          bool bEditable,
          bool bRequired,
          bool bAvailableForAssignation,
          int iUserPropertyAttribId,
          int iRelatedEntityId,
          int iRelatedFactId,
          EUserPropertyType userPropertyType,
          bool bUserAdministrable,
          bool bVisibleOnlyInDev,
          bool bIsBasic,
          Guid guidUserProperty)
        {
            m_iId = iId;
            if (iUserPropertyAttribId > 0 && iRelatedEntityId > 0)
            {
                m_iUserPropertyAttribId = iUserPropertyAttribId;
                m_relatedEntity = getRelatedEntity(iRelatedEntityId);
            }


            if (iRelatedFactId > 0)
            {
                m_relatedEntity = getRelatedEntity(iRelatedEntityId);
                m_relatedFact = m_relatedEntity.FactsID[iRelatedFactId];
            }

            m_userPropertyType = userPropertyType;


            m_sUserPropertyName = sUserPropertyName;
            m_sUserPropertyDisplayName = sUserPropertyDisplayName;
            m_sUserPropertyDescription = sUserPropertyDescription;
            m_sUserPropertyHelpText = sUserPropertyHelpText;
            m_iDisplayOrder = iDisplayOrder;
            m_bVisible = bVisible;
            m_bEditable = bEditable;
            m_bRequired = bRequired;
            m_bAvailableForAssignation = bAvailableForAssignation;
            m_bUserAdministrable = bUserAdministrable;
            m_bVisibleOnlyInDev = bVisibleOnlyInDev;
            m_bIsBasic = bIsBasic;
            // This is the only constructor that sets the Guid.
            GuidUserProperty = guidUserProperty;
        }
        #endregion Constructors

        #region Public Methods

        /**
		<summary>Retrieves that property entity</summary>
		<param name="iRelatedEntityId">Entity Id</param>
		*/
        private CEntity getRelatedEntity(int iRelatedEntityId)
        {
            // Every constructor that gets a positive attribute-and-entity pair or a positive fact
            // id calls this, so building a linked property reaches the entity manager immediately.
            return CEntityManager.GetEntity(iRelatedEntityId);
        }


        /// <summary>
        /// Gives three outcomes: true for types in the first list, false for types in the second
        /// list, and ArgumentException for a type in neither.
        /// </summary>
        public static bool IsValidTypeForUserProperty(EDataType eType)
        {
            bool result = true;

            // Money also appears in the second test but matches here first, so it yields true.
            if (eType == EDataType.VarChar || eType == EDataType.Int || eType == EDataType.Real ||
                eType == EDataType.Boolean || eType == EDataType.DateTime || eType == EDataType.SmallDateTime ||
                eType == EDataType.Money || eType == EDataType.MxMUnidirectionalRelationshipWithoutFilter || eType == EDataType.NVarChar ||
                eType == EDataType.Decimal || eType == EDataType.Guid || eType == EDataType.Guid)
            {
                result = true;
            }
            else if (eType == EDataType.Money || eType == EDataType.Char || eType == EDataType.MxMUnidirectionalRelationship ||
                     eType == EDataType.MxMBidirectionalRelationship || eType == EDataType.Text || eType == EDataType.Image)
            {
                // Example: Char, Text or Image lands here and yields false.
                result = false;
            }

            else
            {
                // Example: NText is in neither list, so passing it throws.
                throw new ArgumentException(string.Concat("EDataType not supported. ", eType.ToString()));
            }

            return result;
        }
        #endregion Public Methods
    }
}
