/*
 * Turns the integer stored for an assignee rule's user property into a value object that wraps a
 * loaded record, and turns it back again. Deserialize checks the rule's UserProperty, where a fact
 * wins over an attribute, and finds the target entity. That entity's Source picks, in
 * ReturnCorrespondentSystemEntity, which type to load. GetSystemEntity loads the record and wraps
 * it in the matching item class. Serialize returns the wrapped item's Id, and each failure adds an
 * Error to the caller's AdviseDictionary and returns null.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.ManagerVO
{
    public class CAssigneeRuleDepUserPropManagerVO : IValueObjectManager<AssigneeRule, CAssigneeRuleDepUserPropVO, int?>
    {
        /// <summary>
        /// A null stored value gives null without recording an error, so an empty property is not
        /// treated as a failure. Otherwise the value is resolved only when idEnt is set and a
        /// target entity is reached, either through a Multiple_Multiple fact whose left side is
        /// idEnt or through an attribute.
        /// </summary>
        public CAssigneeRuleDepUserPropVO Deserialize(AssigneeRule businessEntity, int? valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            if(valueLob == null)
            {
                return null;
            }

            // Without idEnt the fact's left side has nothing to be compared with, so the rule's Id
            // is reported.
            if(businessEntity.UserProperty.idEnt == null)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_EntIsEmptyError, businessEntity.Id)));
                return null;
            }

            // When idFact is set, idAttrib is never examined, even if it is set too.
            if(businessEntity.UserProperty.idFact != null)
            {
                if(businessEntity.UserProperty.idFact.FactRelationType.ValueObject.FactRelationType == FactRelationType.Multiple_Multiple)
                {
                    // The fact must start from the property's own entity, and its right entity is
                    // the one the stored value is loaded from.
                    if(businessEntity.UserProperty.idFact.LeftEntity.Id == businessEntity.UserProperty.idEnt.Id)
                    {
                        // If the right entity's ContentType is not 1, or its Id is 10000 or more,
                        // the result is null and no error is added.
                        // ReturnCorrespondentSystemEntity tests ContentType again.
                        if(businessEntity.UserProperty.idFact.RightEntity.ContentType == 1)
                        {
                            if(businessEntity.UserProperty.idFact.RightEntity.Id < 10000)
                            {
                                var systemEntity = ReturnCorrespondentSystemEntity(businessEntity.UserProperty.idFact.RightEntity, persistenceManager, valueLob, errorList);

                                // A null here already carries its error from the helpers, so
                                // nothing more is added.
                                if(systemEntity != null)
                                {
                                    var assigneeRuleDepUserPropVo = new CAssigneeRuleDepUserPropVO(systemEntity);
                                    return assigneeRuleDepUserPropVo;
                                }

                                return null;
                            }

                            return null;
                        }

                        return null;
                    }

                    // Reached when the left entity differs from idEnt, for example left 12 against
                    // idEnt 15; both ids go into the message.
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_LeftEntityAndIdEntNotMatchingError, businessEntity.UserProperty.idFact.LeftEntity.Id, businessEntity.UserProperty.idEnt.Id)));
                    return null;
                }

                errorList.Add(new Error(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_RelationTypeError));
                return null;
            }

            // On this path the attribute's RelatedEntity takes the place of the fact's right
            // entity. An Id of 10000 or more gives null with no error, and ContentType is only
            // checked inside the helper.
            if(businessEntity.UserProperty.idAttrib != null)
            {
                if(businessEntity.UserProperty.idAttrib.RelatedEntity.Id < 10000)
                {
                    var systemEntity = ReturnCorrespondentSystemEntity(businessEntity.UserProperty.idAttrib.RelatedEntity, persistenceManager, valueLob, errorList);

                    if(systemEntity != null)
                    {
                        var assigneeRuleDepUserPropVo = new CAssigneeRuleDepUserPropVO(systemEntity);
                        return assigneeRuleDepUserPropVo;
                    }

                    return null;
                }

                return null;
            }

            errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_NotValidVoError, businessEntity.Id)));
            return null;
        }

        /// <summary>
        /// Returns the wrapped item's Id, which each item reads from its entity's key property, and
        /// a null value object gives null. For example, a RolItem over a Role whose idRole is 42
        /// serializes to 42.
        /// </summary>
        public int? Serialize(CAssigneeRuleDepUserPropVO valueObject)
        {
            return valueObject != null ? valueObject.SystemEntity.Id : (int?)null;
        }

        /// <summary>
        /// Matches entity.Source exactly and case-sensitively, so "Role" falls through to the
        /// default branch.
        /// </summary>
        private static ISystemEntity ReturnCorrespondentSystemEntity(Entity entity, IPersistenceManager persistenceManager, int? valueLob, AdviseDictionary errorList)
        {
            // This guard matters for the attribute path, which has not tested ContentType before
            // this call.
            if(entity.ContentType != 1)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_EntityNotMetadata, entity.Source, valueLob)));
                return null;
            }

            switch(entity.Source)
            {
                case ("AREA"):
                    return (GetSystemEntity<Area, AreaItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_AreaNotFoundError, valueLob)));
                case ("LOCATION"):
                    return (GetSystemEntity<Location, LocationItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_LocationNotFoundError, valueLob)));
                case ("ORGPOSITION"):
                    return (GetSystemEntity<OrganizationPosition, OrgPositionItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_OrgPositionNotFoundError, valueLob)));
                case ("ROLE"):
                    return (GetSystemEntity<Role, RolItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_RoleNotFoundError, valueLob)));
                case ("WFUSER"):
                    return (GetSystemEntity<User, WfUserItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_WfUserNotFoundError, valueLob)));
                case ("BATIMEZONE"):
                    return (GetSystemEntity<Organizations.TimeZone, BaTimeZoneItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_TimeZoneNotFoundError, valueLob)));
                case ("LGLANGUAGE"):
                    return (GetSystemEntity<LocalizationLanguage, LanguageItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_LanguageNotFoundError, valueLob)));
                case ("ORG"):
                    return (GetSystemEntity<Organization, OrgItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_OrganizationNotFoundError, valueLob)));
                case ("WORKINGTIMESCHEMA"):
                    return (GetSystemEntity<WorkingTimeSchema, WorkingTimeSchemaItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_WorkingTimeSchemaNotFoundError, valueLob)));
                case ("SKILL"):
                    return (GetSystemEntity<Skill, SkillItem>(persistenceManager, valueLob, errorList, String.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_SkillNotFoundError, valueLob)));
                default:
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.AssigneeRuleDepUserProp_ClassTypeNotImplementedError, entity.Source, valueLob)));
                    return null;
            }
        }

        /// <summary>
        /// Loads TEntityType by the stored value and wraps it in TSystemEntity. The caller formats
        /// the error text before this runs, so it is built even when the load succeeds.
        /// </summary>
        private static ISystemEntity GetSystemEntity<TEntityType, TSystemEntity>(IPersistenceManager persistenceManager, int? valueLob, AdviseDictionary errorList, string typeOfError) where TEntityType : class
        {
            var loadedSystemObject = persistenceManager.Load<TEntityType>(valueLob, false);

            if(loadedSystemObject == null)
            {
                errorList.Add(new Error(typeOfError));
                return null;
            }

            // The one-argument constructor is found by reflection. TSystemEntity needs a public
            // constructor that accepts the loaded object and must implement ISystemEntity, or
            // CreateInstance or the cast throws.
            var correspondentSystemEntity = (ISystemEntity)Activator.CreateInstance(typeof(TSystemEntity), new object[] { loadedSystemObject });
            return correspondentSystemEntity;
        }
    }
}
