/*
 * Manages user properties as metadata on the WFUSER entity: each is backed by either an attribute
 * or a many-to-many fact on WFUSER. Callers first run CheckUserPropertyName, which returns an
 * empty string when the name is usable and otherwise the first conflict message. They then create
 * the backing attribute or fact, and remove it by guid when needed. Reads go through
 * GetUserProperty, which checks the injected cache before the metadata manager. The result is
 * converted to CUserProperty, with the attribute and fact guids resolved to WFUSER's integer ids.
 * The name checks resolve IMetadataManager through the global service locator rather than the
 * injected field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon;
using Attribute = PrireNor.EntityManager.CAttributeMD;

namespace PrireNor.Organization
{
    /// <summary>
    /// Registered as a singleton, so the injected cache and metadata managers are shared by every
    /// caller of this instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CUserPropertyManager : IUserPropertyManager
    {
        // Fields
        private readonly ICacheManager _cacheManager;
        /// <summary>
        /// Only GetUserProperty uses the two injected services.
        /// </summary>
        private readonly IMetadataManager _metadataManager;

        // Properties
        public static CEntity UserPropertiesEntity
        {
            get
            {
                // Looked up from CEntityManager on each read; nothing is stored in this class.
                return CEntityManager.GetEntity("WFUSER");
            }
        }

        public static CEntityMD UserPropertiesEntityMD
        {
            get
            {
                // Resolved again on every read, so GetIdFact and GetIdAttrib each look WFUSER up
                // twice per call.
                return CEntityManagerMD.GetEntityMD("WFUSER");
            }
        }

        public static CUserPropertyHashTable AllUserProperties
        {
            // Each read returns a new, empty table, so anything added to it is not kept between
            // reads.
            get { return new CUserPropertyHashTable(); }
        }

        // Constructor
        public CUserPropertyManager(IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        // Deletes a Fact associated with a User Property
        public bool RemoveUserPropertyFact(Guid guidFact)
        {
            // The guid is resolved to fact metadata only to obtain its integer Id, which
            // DeleteFact on WFUSER needs; the boolean from DeleteFact is returned unchanged.
            var fact = CEntityManagerMD.GetFactMD(guidFact);
            CEntityMD entUserProperties = CEntityManagerMD.GetEntityMD("WFUSER");
            return entUserProperties.DeleteFact(fact.Id);
        }

        // Creates a Fact on Entity_WFUSER
        public CFactMD CreateUserPropertyFact(UserProperty userProperty, Guid guidRelatedEntity)
        {
            CEntityMD entRelated = CEntityManagerMD.GetEntityMD(guidRelatedEntity);

            // The new fact is named by the property's CatalogName and DisplayName and links WFUSER
            // to the related entity by that entity's integer Id.
            return CEntityManagerMD.GetEntityMD("WFUSER").AddFact(userProperty.CatalogName, userProperty.DisplayName,
                FactRelationType.Multiple_Multiple, string.Empty, entRelated.Id, true, false, null, "", false);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first non-empty message is returned: clashes with
        /// other user properties, then WFUSER attributes, then (only with a related entity) that
        /// entity's existence, fact names and its attributes; an empty string means every check
        /// passed.
        /// </summary>
        public string CheckUserPropertyName(UserProperty userProperty, Guid guidRelatedEntity)
        {
            CEntityMD entityUserProperties = UserPropertiesEntityMD;
            string str = CheckNameUserProperties(userProperty);
            if (!(str == ""))
            {
                return str;
            }
            str = CheckNameAttribute(userProperty, entityUserProperties);
            if (!(str == ""))
            {
                return str;
            }
            if (guidRelatedEntity != Guid.Empty)
            {
                CEntityMD entityRelated = CEntityManagerMD.GetEntityMD(guidRelatedEntity);
                // The related entity must exist only for Catalog and Fact relations; an Attrib
                // relation goes on to the next checks without this test.
                if (((userProperty.RelationType == UserPropertyRelationType.Catalog) ||
                     (userProperty.RelationType == UserPropertyRelationType.Fact)))
                {
                    if (UtilCommons.IsNull(entityRelated))
                    {
                        return string.Format(CResources.GetResourceString("CUserPropertyManager_RelEntNotExists",
                            "CUserPropertyManager - Related entity (id {0}) does not exist. "), guidRelatedEntity);
                    }
                }
                // Fact names are compared against WFUSER, while the attribute check here runs
                // against the related entity rather than WFUSER.
                str = CheckNameFact(userProperty, entityUserProperties, entityRelated);
                if (!(str == ""))
                {
                    return str;
                }
                str = CheckNameAttribute(userProperty, entityRelated);
                if (!(str == ""))
                {
                    return str;
                }
            }
            // This is reached only when every check returned empty, so an unsupported relation
            // type that also has a name clash gets the clash message instead of this exception.
            if (((userProperty.RelationType != UserPropertyRelationType.Fact) &&
                 (userProperty.RelationType != UserPropertyRelationType.Catalog)) &&
                (userProperty.RelationType != UserPropertyRelationType.Attrib))
            {
                throw new ApplicationException(CResources.GetResourceString("CUserPropertyMgr_NoRelationType",
                    "CUserPropertyManager - RelationType not supported"));
            }
            return str;
        }

        // Creates a User Property of a simple data type (or list)
        public Attribute CreateUserPropertySimpleDatatype(UserProperty userProperty,
            KeyValuePair<EDataType, int> simpleDataInfo)
        {
            var renderType = (simpleDataInfo.Key is RenderType) ? (RenderType) simpleDataInfo.Key : RenderType.None;
            // The message is built before validation and used only when IsValidTypeForUserProperty
            // returns false; types it does not list throw their own ArgumentException from inside
            // that method.
            string forUserAttribute =
                string.Format(
                    CResources.GetResourceString("CUserPropertyManager_InvalidSimpleDataType",
                        "DataType {0} is not supported for simple type user property."), simpleDataInfo.Key);
            if (!this.IsValidTypeForUserProperty(simpleDataInfo.Key))
            {
                throw new ArgumentException(forUserAttribute);
            }
            // The attribute on WFUSER takes CatalogName both as its name and as its final name
            // argument; the data type and the pair's int value are passed through unchanged.
            return
                CEntityManagerMD.GetEntityMD("WFUSER")
                    .AddAttribute(userProperty.CatalogName, userProperty.DisplayName, string.Empty, string.Empty,
                        simpleDataInfo.Key, renderType, simpleDataInfo.Value, userProperty.CatalogName, -1);
        }

        // Creates a Attribute on Entity_WFUSER
        public Attribute CreateUserPropertyAttribute(string userPropertyName, Guid guidRelatedEntity)
        {
            CEntityMD entUserProperties = CEntityManagerMD.GetEntityMD("WFUSER");
            CEntityMD entRelated = CEntityManagerMD.GetEntityMD(guidRelatedEntity);

            // Example: name "Country" and a related entity with a VarChar surrogate key give
            // attribute "idCountry" of type VarChar with length 10; any other key type gets length
            // -1.
            return entUserProperties.AddAttribute("id" + userPropertyName, "id" + userPropertyName,
                entRelated.SurrogateKeyDataType,
                entRelated.SurrogateKeyDataType == EDataType.VarChar ? 10 : -1,
                "id" + userPropertyName, entRelated.Id);
        }

        // Deletes a Attribute associated with a User Property
        public bool RemoveUserPropertyAttribute(Guid guidAttribute)
        {
            // Follows the same pattern as RemoveUserPropertyFact: the guid is resolved to its
            // integer Id, then the attribute is deleted from WFUSER.
            var attribute = CEntityManagerMD.GetAttributeMD(guidAttribute);
            var entUserProperties = CEntityManagerMD.GetEntityMD("WFUSER");
            return entUserProperties.DeleteAttribute(attribute.Id);
        }

        // Gets a User Property. For external use, should call GetUserPropertyInternal
        public CUserProperty GetUserProperty(Guid? guidUserProperty)
        {
            // A missing guid returns null without touching the cache.
            if (!guidUserProperty.HasValue)
            {
                return null;
            }
            // Entries are kept in the "UserProperty" cache region, keyed by the guid's string
            // form.
            var userPropertyWrapper = _cacheManager.GetData<NullableWrapper<UserProperty>>("UserProperty",
                guidUserProperty.Value.ToString());
            if (userPropertyWrapper == null)
            {
                // On a miss, the wrapper loaded from metadata is stored, so later calls for the
                // same guid are served from the cache.
                userPropertyWrapper =
                    (NullableWrapper<UserProperty>) _metadataManager.GetById<UserProperty>(guidUserProperty.Value);
                _cacheManager.Add("UserProperty", guidUserProperty.Value.ToString(), userPropertyWrapper);
            }
            return ConvertToCUserProperty((UserProperty) userPropertyWrapper);
        }

        // This function determines if the EDataType passed as a parameter requires a Attribute to be assigned to an User Property
        private bool IsValidTypeForUserProperty(EDataType eType)
        {
            // There are three outcomes: true for the listed types, false for NText, NChar,
            // NVarChar, UserAuth and None, and an ArgumentException for everything else.
            switch (eType)
            {
                case EDataType.Boolean:
                case EDataType.Int:
                case EDataType.BigInt:
                case EDataType.Float:
                case EDataType.Text:
                case EDataType.SmallDateTime:
                case EDataType.VarChar:
                case EDataType.DateTime:
                case EDataType.Image:
                    return true;
                // These types break out of the switch and reach the throw below.
                case EDataType.Guid:
                case EDataType.Char:
                case EDataType.Binary:
                case EDataType.VarBinary:
                    break;
                default:
                    // The nested switch returns false only for the five types listed; any other
                    // value breaks out and throws.
                    switch (eType)
                    {
                        case EDataType.NText:
                        case EDataType.NChar:
                        case EDataType.NVarChar:
                        case EDataType.UserAuth:
                        case EDataType.None:
                            return false;
                    }
                    break;
            }
            // Reached for Guid, Char, Binary, VarBinary and any enum value not named above.
            throw new
                ArgumentException("EDataType not supported. " + eType);
        }

        // Checks if there is any other User Property whith the same attribute name
        private string CheckNameAttribute(UserProperty userProperty, CEntityMD entityRelated)
        {
            string attributeName;
            bool validateIfUsePropertyExistInDataBase = true;
            string message = "";
            if ((userProperty.RelationType == UserPropertyRelationType.Catalog) ||
                (userProperty.RelationType == UserPropertyRelationType.Attrib))
            {
                // The name searched is CatalogName for Attrib, or "id" plus CatalogName for
                // Catalog, matching the name CreateUserPropertyAttribute gives the key column; for
                // example, Catalog "Country" searches "idCountry".
                attributeName = (userProperty.RelationType == UserPropertyRelationType.Attrib)
                            ? userProperty.CatalogName
                            : ("id" + userProperty.CatalogName);

                // Validate If UserProperty exists in database
                var data =
                    ServiceLocator.GlobalLazyComponentForLegacyCode
                        <IMetadataManager>.Service.GetById<UserProperty>(userProperty.Id.Value);
                // A property already stored in metadata skips the scan, so its own existing
                // attribute is not reported as a clash.
                if (data != null)
                {
                    validateIfUsePropertyExistInDataBase = false;
                }

                if (validateIfUsePropertyExistInDataBase == true)
                {
                    // Attribute names are compared case-insensitively. The loop does not stop
                    // early, so if several keys differ only by case, the message comes from the
                    // last match.
                    IEnumerator enumerator = entityRelated.Attributes.Keys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        string current = (string) enumerator.Current;
                        if (string.Compare(current, attributeName, true, CultureInfo.InvariantCulture) == 0)
                        {
                            if (userProperty.RelationType == UserPropertyRelationType.Catalog)
                            {
                                message = string.Format(
                                    CResources.GetResourceString("CUserPropertyManager_SMRelWithSameName",
                                        "CUserPropertyManager - There are another Single-Multiple relation with the same name ({0}). "),
                                    attributeName);
                            }
                            else
                            {
                                message =
                                    string.Format(
                                        CResources.GetResourceString("CUserPropertyManager_AtrWithSameName",
                                            "CUserPropertyManager - There are another Attribute with the same name ({0}). "),
                                        attributeName);
                            }
                        }
                    }
                }
            }
            return message;
        }

        // Checks if there is any other User Property whith the same Fact name
        private string CheckNameFact(UserProperty userProperty, CEntityMD entityUserProperty, CEntityMD entityRelated)
        {
            // Only Fact relations are checked here; every other type passes.
            if (userProperty.RelationType != UserPropertyRelationType.Fact)
            {
                return "";
            }
            Guid emptyGuid = Guid.Empty;
            // The name scan runs only when Fact holds Guid.Empty; a null Fact does not equal it
            // and skips the scan.
            if (emptyGuid.Equals(userProperty.Fact))
            {
                IEnumerator enumerator = entityUserProperty.Facts.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string current = (string) enumerator.Current;
                    if (string.Compare(current, userProperty.CatalogName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        return
                            string.Format(
                                CResources.GetResourceString("CUserPropertyManager_MMRelWithSameName",
                                    "CUserPropertyManager - There are another Multiple-Multiple relation with the same name ({0}). "),
                                current);
                    }
                }
            }
            // This key-type test applies whether or not the Fact guid is set: a related entity
            // with a string surrogate key always fails a Fact relation.
            if (entityRelated.SurrogateKeyType == EntityKeyType.String)
            {
                return string.Format(
                    CResources.GetResourceString("CUserPropertyManager_MMRelWithNoIntKey",
                        "CUserPropertyManager - Entity {0} does not have Int surrogate key, user property with multiple - multiple relation is not supported."),
                    entityRelated.DisplayName);
            }
            return "";
        }

        // Checks if there is any other User Property with the same name
        private string CheckNameUserProperties(UserProperty userProp)
        {
            // All user properties are fully loaded on each call; the entry with the same Id is
            // skipped, so a property does not conflict with itself.
            foreach (var current in ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetAll<UserProperty>(Prirenor.Metadata.LoadType.FullLoad))
            {
                if (!(current.Id == userProp.Id))
                {
                    // CatalogName is compared before DisplayName, both case-insensitively, and the
                    // first clash found is returned.
                    if (string.Compare(current.CatalogName, userProp.CatalogName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        return
                            string.Format(
                                CResources.GetResourceString("CUserPropertyManager_UserPropName",
                                    "CUserPropertyManager - There are another User Property with the same name ({0}). "),
                                current.CatalogName);
                    }
                    if (string.Compare(current.DisplayName, userProp.DisplayName, true, CultureInfo.InvariantCulture) ==
                        0)
                    {
                        return
                            string.Format(
                                CResources.GetResourceString("CUserPropertyManager_UserPropDisplayName",
                                    "CUserPropertyManager - There are another User Property with the same display name ({0}). "),
                                current.DisplayName);
                    }
                }
            }
            return string.Empty;
        }

        // Gets the Fact ID from a UserProperty
        private int GetIdFact(UserProperty userPropertyCatalog)
        {
            // Returns 0 when Fact is unset, unknown to WFUSER's FactsGUID, or mapped to a null
            // entry.
            var idFact = 0;
            if (userPropertyCatalog.Fact.HasValue &&
                UserPropertiesEntityMD.FactsGUID.ContainsKey(userPropertyCatalog.Fact))
            {
                var factMD = UserPropertiesEntityMD.FactsGUID[userPropertyCatalog.Fact];
                if (!UtilCommons.IsNull(factMD))
                {
                    idFact = factMD.Id;
                }
            }
            return idFact;
        }

        // Gets the Attribute ID from a UserProperty
        private int GetIdAttrib(UserProperty userPropertyCatalog)
        {
            // Same rule as GetIdFact: 0 when Attrib is unset, not in AttributesGUID, or null.
            var idAttrib = 0;
            if (userPropertyCatalog.Attrib.HasValue &&
                UserPropertiesEntityMD.AttributesGUID.ContainsKey(userPropertyCatalog.Attrib))
            {
                var attributeMD = UserPropertiesEntityMD.AttributesGUID[userPropertyCatalog.Attrib];
                if (!UtilCommons.IsNull(attributeMD))
                {
                    idAttrib = attributeMD.Id;
                }
            }
            return idAttrib;
        }

        // Converts a Metadata UserProperty to the related CUserProperty class
        private CUserProperty ConvertToCUserProperty(UserProperty userPropertyCatalog)
        {
            // The property type is mapped by enum member name, so Enum.Parse throws
            // ArgumentException if TypeUserProperty has no member of the same name in
            // EUserPropertyType; the Guid is rebuilt from the Id's string form.
            return new CUserProperty(0, userPropertyCatalog.CatalogName, userPropertyCatalog.DisplayName,
                userPropertyCatalog.Description, userPropertyCatalog.HelpText, userPropertyCatalog.DisplayOrder,
                userPropertyCatalog.Visible, userPropertyCatalog.Editable, userPropertyCatalog.Required,
                userPropertyCatalog.AvailableForAssignation, GetIdAttrib(userPropertyCatalog), 1,
                GetIdFact(userPropertyCatalog),
                (EUserPropertyType) Enum.Parse(typeof (EUserPropertyType), userPropertyCatalog.TypeUserProperty.ToString()),
                userPropertyCatalog.UserAdministrable, userPropertyCatalog.VisibleOnlyInDev, userPropertyCatalog.Basic,
                new Guid(userPropertyCatalog.Id.ToString()));
        }
    }
}
