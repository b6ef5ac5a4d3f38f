/*
 * Converts between a stored nullable integer id and a value object that wraps a loaded system
 * entity for a UserGroupCondition. Deserialize works out which entity the id refers to from the
 * condition's idUserProperty. It takes either the right entity of a Multiple_Multiple fact whose
 * left entity equals idEnt, or the related entity of an attribute. It then hands that entity to
 * ReturnCorrespondentSystemEntity, which maps the entity's Source to a persisted type and item
 * pair and calls GetSystemEntity to load and wrap it. Each rejection adds an Error to the caller's
 * errorList and returns null instead of throwing. Serialize keeps only the wrapped entity's Id, so
 * the kind of entity is never stored and must be derived again on every load.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Security;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.ManagerVO
{
    /// <summary>
    /// Class for serialize or deserialize the lob
    /// </summary>
    public class CBAUserGroupConditionDepIdUserPropertyManagerVO : IValueObjectManager<UserGroupCondition, CBAUserGroupConditionDepIdUserPropertyVO, int?>
    {
        /// <summary>
        /// Deserialize a lob into a value object
        /// </summary>
        /// <param name="businessEntity">Business entity join to lob</param>
        /// <param name="valueLob">value lob saved into database</param>
        /// <param name="persistenceManager">persistence manager</param>
        /// <param name="errorList">error list when validation deserialixe</param>
        /// <returns>Deserialize value object</returns> 
        public CBAUserGroupConditionDepIdUserPropertyVO Deserialize(UserGroupCondition businessEntity, int? valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // A null stored value means no dependency and returns null without adding an error;
            // every other null return in this method comes after an error has been added here or
            // in the helper.
            if (valueLob == null)
                return null;

                // Check if IdEnty is filled
                if (businessEntity.idUserProperty.idEnt != null)
                {
                    // Check IdFact
                    if (businessEntity.idUserProperty.idFact != null)
                    {
                        // Only Multiple_Multiple facts are accepted; any other relation type skips
                        // this block and ends at the relation type error below.
                        if (businessEntity.idUserProperty.idFact.FactRelationType.ValueObject.FactRelationType == FactRelationType.Multiple_Multiple)
                        {
                            // Check that left entity is the same as idEnt
                            if (businessEntity.idUserProperty.idFact.LeftEntity.Id == businessEntity.idUserProperty.idEnt.Id)
                            {
                                // Check that the right entity is a metaobject
                                if (businessEntity.idUserProperty.idFact.RightEntity.Id < 10000
                                    && businessEntity.idUserProperty.idFact.RightEntity.ContentType == (int)EntityContentType.Metadata)
                                {
                                    // Worked example: if the right entity is metadata with Source
                                    // "ROLE" and valueLob is 7, Role 7 is loaded and wrapped in a
                                    // RolItem.
                                    var dbResult = ReturnCorrespondentSystemEntity(businessEntity.idUserProperty.idFact.RightEntity, persistenceManager, valueLob, errorList);

                                    // A null here means the helper has already recorded why, so no
                                    // second error is added.
                                    if (dbResult != null)
                                    {
                                        var valueObject = new CBAUserGroupConditionDepIdUserPropertyVO(dbResult);
                                        return valueObject;
                                    }
                                    else
                                        return null;
                                }
                                else
                                {
                                    // Reached when the right entity's Id is 10000 or more, or when
                                    // its ContentType is not metadata; the message receives the
                                    // right entity object itself and the idEnt Id.
                                    errorList.Add(new Error(
                                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_DependenceClassIsNotSystemEntityError, businessEntity.idUserProperty.idFact.RightEntity,
                                            businessEntity.idUserProperty.idEnt.Id)));

                                    return null;
                                }
                            }

                            // Reached only when the fact's left entity Id differs from the idEnt
                            // Id, because every path inside the matching branch returns.
                            errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_LeftEntityAndIdEntNotMatchingError, businessEntity.idUserProperty.idFact.LeftEntity.Id, businessEntity.idUserProperty.idEnt.Id)));
                            return null;
                        }

                        // Reached when the fact's relation type is anything other than
                        // Multiple_Multiple.
                        errorList.Add(new Error(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_RelationTypeError));
                        return null;
                    }
                    // Check attribute
                    else if (businessEntity.idUserProperty.idAttrib != null
                        && businessEntity.idUserProperty.idAttrib.RelatedEntity.ContentType == (int)EntityContentType.Metadata)
                    {
                        // The attribute path is tried only when idFact is null, so a condition
                        // that has a fact never falls back to its attribute.
                        var dbResult = ReturnCorrespondentSystemEntity(businessEntity.idUserProperty.idAttrib.RelatedEntity, persistenceManager, valueLob, errorList);

                        if (dbResult != null)
                        {
                            var valueObject = new CBAUserGroupConditionDepIdUserPropertyVO(dbResult);
                            return valueObject;
                        }
                        else
                            return null;
                    }

                    // Reached when idFact is null and either there is no attribute or the
                    // attribute's related entity is not metadata.
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_NotValidVoError, businessEntity.idBAUserGroupCondition)));
                    return null;
                }

                // Without idEnt, neither the fact path nor the attribute path is evaluated.
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_EntIsEmptyError, businessEntity.idBAUserGroupCondition)));
                return null;
        }

        /// <summary>
        /// Serialize a value object into a lob
        /// </summary>
        /// <param name="valueObject">Value object value</param>
        /// <returns>Lob of value object</returns>
        public int? Serialize(CBAUserGroupConditionDepIdUserPropertyVO valueObject)
        {
            // A null value object serializes to null, which Deserialize turns back into null, so
            // empty values survive a round trip.
            if (valueObject == null)
                return null;

            // Worked example: a value object wrapping RolItem for role 7 is stored as 7, and
            // Deserialize needs the same fact or attribute setup to rebuild it.
            return valueObject.SystemEntity.Id;
        }

        /// <summary>
        /// ReturnCorrespondentSystemEntity
        /// </summary>
        /// <param name="entity">entity</param>
        /// <param name="persistenceManager">persistenceManager</param>
        /// <param name="valueLob">valueLob</param>
        /// <param name="errorList">errorList</param>
        /// <returns>ISystemEntity</returns>
        private static ISystemEntity ReturnCorrespondentSystemEntity(Entity entity, IPersistenceManager persistenceManager, int? valueLob, AdviseDictionary errorList)
        {
            // Repeats the metadata check so the helper enforces it for any caller; the error
            // carries the entity's Source and the id being resolved.
            if (entity.ContentType != (int)EntityContentType.Metadata)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_EntityNotMetadata, entity.Source, valueLob)));
                return null;
            }

            ISystemEntity returnValue;

            // The C# string switch compares exactly and is case-sensitive, so Source must match
            // these spellings exactly. Each case pairs a persisted type with the item class whose
            // constructor takes that type, and formats its not-found message in advance with
            // valueLob.
            switch (entity.Source)
            {
                case "AREA":
                    returnValue = GetSystemEntity<Area, AreaItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_AreaNotFoundError, valueLob));
                    break;
                case "LOCATION":
                    returnValue = GetSystemEntity<Location, LocationItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_LocationNotFoundError, valueLob));
                    break;
                case "ORGPOSITION":
                    returnValue = GetSystemEntity<OrganizationPosition, OrgPositionItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_OrgPositionNotFoundError, valueLob));
                    break;
                case "ROLE":
                    returnValue = GetSystemEntity<Role, RolItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_RoleNotFoundError, valueLob));
                    break;
                case "WFUSER":
                    returnValue = GetSystemEntity<User, WfUserItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_WfUserNotFoundError, valueLob));
                    break;
                case "BATIMEZONE":
                    // The type is qualified because the using System directive also brings
                    // System.TimeZone into scope.
                    returnValue = GetSystemEntity<Organizations.TimeZone, BaTimeZoneItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_TimeZoneNotFoundError, valueLob));
                    break;
                case "LGLANGUAGE":
                    returnValue = GetSystemEntity<LocalizationLanguage, LanguageItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_LanguageNotFoundError, valueLob));
                    break;
                case "ORG":
                    returnValue = GetSystemEntity<Organization, OrgItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_OrganizationNotFoundError, valueLob));
                    break;
                case "WORKINGTIMESCHEMA":
                    returnValue = GetSystemEntity<WorkingTimeSchema, WorkingTimeSchemaItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_WorkingTimeSchemaNotFoundError, valueLob));
                    break;
                case "SKILL":
                    returnValue = GetSystemEntity<Skill, SkillItem>(persistenceManager, valueLob, errorList,
                        string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_SkillNotFoundError, valueLob));
                    break;
                // An unrecognised Source yields null plus an error naming the Source and the id.
                default:
                    returnValue = null;
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.BAUserGroupConditionDepIdUserProperty_ClassTypeNotImplementedError, entity.Source, valueLob)));
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// GetSystemEntity
        /// </summary>
        /// <typeparam name="TEntityType">TEntityType</typeparam>
        /// <typeparam name="TSystemEntity">TSystemEntity</typeparam>
        /// <param name="persistenceManager">persistenceManager</param>
        /// <param name="valueLob">valueLob</param>
        /// <param name="errorList">errorList</param>
        /// <param name="typeOfError">typeOfError</param>
        /// <returns>TSystemEntity</returns>
        private static ISystemEntity GetSystemEntity<TEntityType, TSystemEntity>(IPersistenceManager persistenceManager, int? valueLob, AdviseDictionary errorList, string typeOfError)
            where TEntityType : class
        {
            // Loads the row of TEntityType whose id is valueLob; a null result is reported with
            // the caller's preformatted message.
            var item = persistenceManager.Load<TEntityType>(valueLob, false);
            if (item == null)
            {
                errorList.Add(new Error(typeOfError));
                return null;
            }

            // Activator.CreateInstance looks for a TSystemEntity constructor that accepts the
            // loaded item, so each switch pair must match or construction fails at runtime.
            // TSystemEntity has no constraint, so the cast to ISystemEntity is checked only at
            // runtime.
            var systemEntity = (ISystemEntity)Activator.CreateInstance(typeof(TSystemEntity), item);
            return systemEntity;
        }
    }
}
